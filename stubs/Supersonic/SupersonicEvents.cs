// Stand-in for SupersonicEvents (Supersonic ads plug-in): the ad events; no ad is ever available, so none fire.
using System;

public static class SupersonicEvents
{
	public static event Action<bool> onVideoAvailabilityChangedEvent;
	public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
}
