// Stand-in for UnityEngine.Physics (Unity engine): 3D casts against the enabled box colliders of active objects; nothing is simulated.
namespace UnityEngine
{
	public static class Physics
	{
		// The nearest box on a layer of the mask that the ray enters within maxDistance.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -5)
		{
			hitInfo = default(RaycastHit);
			float nearest = maxDistance;
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0)
					continue;
				// In the box's own space the ray is still a line with the same parameter, so the
				// distance found there is the distance along the world ray.
				Vector3 origin = box.transform.InverseTransformPoint(ray.origin) - box.center;
				Vector3 direction = box.transform.InverseTransformPoint(ray.origin + ray.direction) - box.transform.InverseTransformPoint(ray.origin);
				float enter = 0f, exit = nearest;
				for (int axis = 0; axis < 3 && enter <= exit; axis++)
				{
					float half = Mathf.Abs(box.size[axis]) * 0.5f;
					if (direction[axis] == 0f)
					{
						if (Mathf.Abs(origin[axis]) > half)
							exit = -1f;
						continue;
					}
					float a = (-half - origin[axis]) / direction[axis];
					float b = (half - origin[axis]) / direction[axis];
					enter = Mathf.Max(enter, Mathf.Min(a, b));
					exit = Mathf.Min(exit, Mathf.Max(a, b));
				}
				if (enter <= exit && enter < nearest)
				{
					nearest = enter;
					hitInfo.collider = box;
					hitInfo.point = ray.origin + ray.direction * enter;
				}
			}
			return hitInfo.collider != null;
		}
	}
}
