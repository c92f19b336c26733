/*
 * Holds camera framing values for a level. RestoreSettings copies only the pickup tracking, in-air
 * centering and ahead ratio onto the follow camera; the other three fields are left for other
 * callers.
 */
using UnityEngine;

public class EKCameraSettings : RenrivanObject<EKCameraSettings>
{
	public float minViewableHeight;

	public float maxViewableHeight;

	public float topMarginAsPercentage;

	public float defaultAheadRatio;

	public bool trackPickups;

	public bool centerInOnPlayerInAir;

	public void RestoreSettings(EKFollowMan followMan)
	{
		followMan.trackPickups = trackPickups;
		followMan.centerInOnPlayerInAir = centerInOnPlayerInAir;
		followMan.defaultAheadRatio = defaultAheadRatio;
	}
}
