/*
 * Links each configured joint to the cape point at its boneIndex; when no cape is given, every
 * joint is disabled instead.
 */
using System;
using UnityEngine;

public class EKCapeAttachments : MonoBehaviour
{
	[Serializable]
	public struct Attacher
	{
		public int boneIndex;

		public Joint2D joint;
	}

	public Attacher[] attachments;

	public void Attach(EKCape cape)
	{
		if (cape == null)
		{
			for (int i = attachments.Length - 1; i >= 0; i--)
			{
				attachments[i].joint.enabled = false;
			}
			return;
		}
		for (int i = attachments.Length - 1; i >= 0; i--)
		{
			Attacher attacher = attachments[i];
			// An index past the last point is skipped, which leaves that joint's existing
			// connected body in place.
			if (cape.points.Length > attacher.boneIndex)
			{
				attacher.joint.connectedBody = ((cape != null) ? cape.points[attacher.boneIndex].GetComponent<Rigidbody2D>() : null);
			}
		}
	}
}
