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

	/// <summary>
	/// A null cape disables every attachment joint instead of reconnecting them.
	/// </summary>
	public void Attach(EKCape cape)
	{
		if (cape == null)
		{
			for (int num = attachments.Length - 1; num >= 0; num--)
			{
				Attacher attacher = attachments[num];
				attacher.joint.enabled = false;
			}
			return;
		}
		for (int num2 = attachments.Length - 1; num2 >= 0; num2--)
		{
			Attacher attacher2 = attachments[num2];
			// Indices beyond the cape's point count are skipped, leaving that joint's previous
			// body.
			if (cape.points.Length > attacher2.boneIndex)
			{
				attacher2.joint.connectedBody = ((cape != null) ? cape.points[attacher2.boneIndex].GetComponent<Rigidbody2D>() : null);
			}
		}
	}
}
