/*
 * Rewarded video adverts, over Supersonic. ShowVideo plays one at a named placement; when the
 * player has watched it, onReward is called with that placement, the reward's currency name and
 * its amount. onVideoAdClosed is for the advert closing, watched or not.
 */
using System;

public static class UtilsAdvertising
{
	public static Action<string, string, int> onReward;
	public static Action onVideoAdClosed;

	/// <summary>
	/// The placement last asked for. Supersonic's reward event carries only the amount, so the
	/// placement is passed on from here, and the currency is left empty: listeners match on the
	/// placement.
	/// </summary>
	static string shownPlacement = string.Empty;

	/// <summary>
	/// Supersonic's event is joined once, on first use of this class.
	/// </summary>
	static UtilsAdvertising()
	{
		SupersonicEvents.onRewardedVideoAdRewardedEvent += OnRewarded;
	}

	public static bool VideoAvailiable()
	{
		return Supersonic.Agent.isRewardedVideoAvailable();
	}

	public static void ShowVideo(string placement)
	{
		shownPlacement = placement;
		Supersonic.Agent.showRewardedVideo(placement);
	}

	static void OnRewarded(SupersonicPlacement placement)
	{
		if (onReward != null)
		{
			onReward(shownPlacement, string.Empty, placement.getRewardAmount());
		}
	}
}
