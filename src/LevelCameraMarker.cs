/*
 * Base for camera markers. Subclasses supply a reset, a default position and an active check, and
 * may override the checkpoint hooks, which do nothing here.
 */
using UnityEngine;

public abstract class LevelCameraMarker : MonoBehaviour
{
	public abstract void Reset();
	public abstract Vector3 GetDefaultPosition();
	public abstract bool IsActive();

	public virtual void ChekpointReached() { }
	public virtual void RestartCheckpoint() { }
}
