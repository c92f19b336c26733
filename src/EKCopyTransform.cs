/*
 * Mirrors another transform's local pose onto this one. When both objects have Rigidbody2D or
 * EKLeanValues, their velocities and lean values are copied too.
 */
using UnityEngine;

public class EKCopyTransform : MonoBehaviour
{
	public Transform copyThis;

	private Rigidbody2D ourBody;

	private Rigidbody2D copyBody;

	private EKLeanValues ourLean;

	private EKLeanValues copyLean;

	/// <summary>
	/// Until Start has run these stay null, so Copy before then copies only the pose.
	/// </summary>
	private void Start()
	{
		ourBody = GetComponent<Rigidbody2D>();
		copyBody = copyThis.GetComponent<Rigidbody2D>();
		ourLean = GetComponent<EKLeanValues>();
		copyLean = copyThis.GetComponent<EKLeanValues>();
	}

	public void Copy()
	{
		base.transform.localPosition = copyThis.localPosition;
		base.transform.localRotation = copyThis.localRotation;
		if (ourBody != null && copyBody != null)
		{
			ourBody.angularVelocity = copyBody.angularVelocity;
			ourBody.velocity = copyBody.velocity;
		}
		if (ourLean != null && copyLean != null)
		{
			ourLean.Copy(copyLean);
		}
		// The rotation is finally run through RigidBodyMover.SetRotation against the source
		// rotation and the result is stored back.
		Quaternion localRotation = base.transform.localRotation;
		RigidBodyMover.SetRotation(ref localRotation, copyThis.localRotation);
		base.transform.localRotation = localRotation;
	}
}
