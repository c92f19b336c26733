/*
 * Connects the shared achievement system to Google Play through the GooglePlayManager singleton.
 * The constructor subscribes to the achievements-loaded event. A successful load calls
 * UniSocialAchievements.UpdateAchievements with this platform's ID, which reads progress back
 * through AchievementGetProgress. Progress from 0 to 1 becomes a step increment for incremental
 * achievements, or an unlock at 1 for the others. CanShow reports the parent platform's login
 * state.
 */
using UnityEngine;

public class UniSocialAchievementsGP : UniSocialAchievementsPlatform {
    public UniSocialAchievementsGP(UniSocialGooglePlay parentPlatform) : base(parentPlatform)
    {
        GooglePlayManager.ActionAchievementsLoaded += OnAchievementsLoaded;
    }

    private void OnAchievementsLoaded(GooglePlayResult result)
    {
		
        if (result.isSuccess)
        {
            UniSocialAchievements.UpdateAchievements(parentPlatform.ID);
        }
    }




    /// <summary>
    /// Signal progress 
    /// </summary>
    /// <param name="id">Google play Achievement ID</param>
    /// <param name="progress">progress from 0-1</param>
    /// <returns>true to indicate the toast message popped up</returns>
    public override bool AchievementSetProgress(string id, float progress,bool toastShown)
    {
        GPAchievement ach=SA_Singleton<GooglePlayManager>.instance.GetAchievement(id);
        bool sent=false;
        if (ach!=null)
        {
            if(ach.type == GPAchievementType.TYPE_INCREMENTAL) {
				// The target step count is rounded from the fraction and only the difference is
				// sent. For example, totalSteps 20 and progress 0.5 give 10 steps: with 7 current
				// steps an increment of 3 is sent, and with 10 or more nothing is sent and false
				// is returned.
				int steps=Mathf.RoundToInt(ach.totalSteps*progress);
				if(steps-ach.currentSteps>0) {
				SA_Singleton<GooglePlayManager>.instance.IncrementAchievementById(id,steps-ach.currentSteps);
				sent=true;
				}
			} else {
				if(progress>= 1) {
                	SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(id);
                	sent=true;
				}
			}
			// a toast is assumed to be shown whenever an update was sent and a user is signed in
			
            return sent && UniSocialGooglePlay.Instance.LocalUser != null;
        } else
        {
            Debug.Log("GP Achievement not found " + id);
        }
        return false;
    }
    public override float AchievementGetProgress(string id, float curProgress)
    {
        float retProgress = -1;
        GPAchievement ach = SA_Singleton<GooglePlayManager>.instance.GetAchievement(id);
        if (ach!=null)
        {
			if(ach.type == GPAchievementType.TYPE_INCREMENTAL) {
				// Incremental progress is the fraction of steps done, so 7 of 20 steps gives 0.35.
				retProgress=(ach.currentSteps)/(float)ach.totalSteps;
			} else {
				if(ach.state==GPAchievementState.STATE_UNLOCKED) {
					retProgress=1;
				} else {
					retProgress=0;
				}
            }
        } else {
            Debug.Log("GP Achievement not found " + id);
        }
        // When local progress is ahead of Google Play, the local value wins and is pushed back so
        // the platform catches up.
        if (curProgress > retProgress)
        {
            retProgress = curProgress;
            // resend - shouldn't be necessary
            AchievementSetProgress(id, curProgress,false);
        }
        else
        {
            curProgress = retProgress;
        }

        return retProgress;
    }
    public override string AchievementGetDescription(string id, bool completed)
    {
        GPAchievement ach = SA_Singleton<GooglePlayManager>.instance.GetAchievement(id);
        if (ach!=null)
        {
            return ach.description;
        }
        return null;
    }
    public override bool CanShow()
    {
        return parentPlatform.IsLoggedIn;
    }


    public override bool Show()
    {
        SA_Singleton<GooglePlayManager>.instance.ShowAchievementsUI();
        // Returning true makes UniSocialAchievements.Show stop at this platform.
        return true;
    }
}
