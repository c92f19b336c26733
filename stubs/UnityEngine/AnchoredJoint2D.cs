// Stand-in for UnityEngine.AnchoredJoint2D (Unity engine): a joint with an anchor on each body (local points).
namespace UnityEngine
{
	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor;
		public Vector2 connectedAnchor;

		internal Vector2 WorldAnchor
		{
			get { return transform.TransformPoint(anchor); }
		}

		// The connected anchor is a world point when there is no connected body, as in Unity.
		internal Vector2 WorldConnectedAnchor
		{
			get { return connectedBody ? (Vector2)connectedBody.transform.TransformPoint(connectedAnchor) : connectedAnchor; }
		}
	}
}
