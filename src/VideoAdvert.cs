/*
 * Keeps an optional GameObject's active state matched to Supersonic rewarded-video availability
 * and logs rewards. ShowVideo lets UI buttons play a rewarded video at a named placement. It
 * subscribes in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class VideoAdvert : MonoBehaviour
{
	[SerializeField]
	private GameObject showHideThis;

	void Start ()
	{
		SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailibilityChange;
        SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardUser;
		
		// Availability is read once here, and the event handler keeps it current after that.
		if (showHideThis)
			showHideThis.SetActive(Supersonic.Agent.isRewardedVideoAvailable());
	}
	
	void OnDestroy()
	{
		SupersonicEvents.onVideoAvailabilityChangedEvent -= VideoAvailibilityChange;
        SupersonicEvents.onRewardedVideoAdRewardedEvent -= RewardUser;
	}
	
	private void VideoAvailibilityChange(bool avail)
	{
		if (showHideThis)
			showHideThis.SetActive(avail);
	}

    void RewardUser( SupersonicPlacement ssp )
    {              
        Debug.Log("Allow user to retry " + ssp.getRewardAmount() + " " + ssp.getRewardAmount());
    }

	public void ShowVideo(string placement)
	{
		Supersonic.Agent.showRewardedVideo(placement);
	}

}
