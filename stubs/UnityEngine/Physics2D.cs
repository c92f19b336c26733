// Stand-in for UnityEngine.Physics2D (Unity engine): gravity and the stand-in's step; no contacts are found, so casts hit nothing.
namespace UnityEngine
{
	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);

		// Moves every active, simulated, non-kinematic body by gravity and its velocity.
		public static void Simulate(float step)
		{
			foreach (Object o in EngineLoop.FindObjects(typeof(Rigidbody2D), false))
			{
				if (o)
					((Rigidbody2D)o).Step(step);
			}
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -5)
		{
			return default(RaycastHit2D);
		}
	}
}
