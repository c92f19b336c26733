/*
 * Turns its inspector settings into a LevelEventTrigger plus a LevelEventJoints on the same
 * object, then removes itself. ExecuteInEditMode makes the conversion also run in the editor,
 * where DestroyImmediate is used because Destroy is meant for play mode.
 */
using UnityEngine;

//toggling joints is handy for platforms that you cant destroy but may want to change on a collision
[ExecuteInEditMode]
public class LevelCollapsablePlatform : MonoBehaviour
{
	public enum PlatformTrigger { onCollision, onTrigger, onCollisionExit, onTriggerExit }
	public enum CollidingObject { pridevel, platform }
	public PlatformTrigger platformTrigger = PlatformTrigger.onCollision;
	public CollidingObject collidingObject = CollidingObject.pridevel;
	public Joint2D[] joints;
	public HingeJoint2D toggleJoint;

	void Start()
	{
		if(toggleJoint != null || (joints != null && joints.Length > 0))
		{
			
			var triggerEvent = GetComponent<LevelEventTrigger>();
			if(triggerEvent == null)
			{
				triggerEvent = gameObject.AddComponent<LevelEventTrigger>();
				// The casts go by underlying value, so the LevelEventTrigger enums must list the
				// same values in the same order. A trigger that already exists keeps its own
				// settings.
				triggerEvent.platformTrigger = (LevelEventTrigger.PlatformTrigger)platformTrigger;
				triggerEvent.collidingObject = (LevelEventTrigger.CollidingObject)collidingObject;
			}
			var eventJoint = gameObject.AddComponent<LevelEventJoints>();

			// The joints array wins over toggleJoint when both are set.
			if(joints != null && joints.Length > 0)
			{
				eventJoint.joints = joints;
			}
			else
			{
				eventJoint.joints = new Joint2D[]{ toggleJoint };
			}
			triggerEvent.EnsureContainsEvent(eventJoint);

		}
		if(Application.isPlaying)
			Destroy(this);
		else
			DestroyImmediate(this);
}
}
