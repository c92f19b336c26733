// Stand-in for UnityEngine.Joint2D (Unity engine): a joint holder; nothing is solved.
namespace UnityEngine
{
	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
	}
}
