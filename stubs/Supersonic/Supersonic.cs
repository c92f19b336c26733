// Stand-in for Supersonic (Supersonic ads plug-in): Supersonic.Agent answers that no rewarded video is
// available, and showing one does nothing and rewards nothing.
using UnityEngine;

public class Supersonic
{
	public static readonly Supersonic Agent = new Supersonic();

	public bool isRewardedVideoAvailable()
	{
		return false;
	}

	public void showRewardedVideo(string placementName)
	{
		Debug.Log("Supersonic: showRewardedVideo " + placementName + " (no ad available)");
	}
}
