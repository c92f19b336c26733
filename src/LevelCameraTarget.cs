/*
 * Camera marker that is always active and uses its current position as its default. It is
 * registered with LevelSetup through AddPickup from Awake until it is destroyed.
 */
using UnityEngine;

public class LevelCameraTarget : LevelCameraMarker
{
	void Awake()
	{
		LevelSetup.AddPickup(this);
	}

	void OnDestroy()
	{
		LevelSetup.RemovePickup(this);
	}

	public override void Reset()
	{
	}

	public override Vector3 GetDefaultPosition()
	{
		return transform.position;
	}

	public override bool IsActive()
	{
		return true;
	}
}
