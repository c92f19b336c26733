using System;
using UnityEngine;

/// <summary>
/// The base platform has no achievement support: no toast, progress -1, no description, and it
/// cannot show. Subclasses override what they support.
/// </summary>
public class UniSocialAchievementsPlatform {
	protected UniSocialPlatform parentPlatform;
	public UniSocialAchievementsPlatform(UniSocialPlatform parentPlatform)
    {
        this.parentPlatform = parentPlatform;
    }
    /// <summary>
    /// This comes from the parent platform. Lower values are preferred when choosing descriptions.
    /// </summary>
    public float Priority { get { return parentPlatform.Priority; } }

    /// <summary>
    /// Override to store the current progress of the achievement in the platform, use toast shown to pop up a progress of the achievement
    /// </summary>
    /// <returns><c>true</c> if toast shown</returns>
    /// <param name="id">Identifier localised for this platform</param>
    /// <param name="progress">Progress and 0-1</param>
    /// <param name="toastShown">If set to <c>true</c> toast shown in previous platform.</param>
	public virtual bool AchievementSetProgress(string id,float progress,bool toastShown) {
		return false;
	}
    /// <summary>
    /// Override to get the current stored progress of the achievement in the platform
    /// </summary>
    /// <returns>stored progress</returns>
    /// <param name="id">Identifier</param>
    /// <param name="curProgress">last read stored progress</param>
    public virtual float AchievementGetProgress(string id, float curProgress)
    {
		return -1;
	}
    /// <summary>
    /// Override to display the task description of an achievement
    /// </summary>
    /// <returns>The achievement get description.</returns>
    /// <param name="id">Identifier.</param>
    /// <param name="completed">If set to <c>true</c> completed.</param>
    public virtual string AchievementGetDescription(string id, bool completed)
    {
        return null;
    }
	/// <summary>
	/// Override to display the platform's achievement list
	/// </summary>
	/// <returns><c>true</c>, if show was visible for the platform, <c>false</c> otherwise.</returns>
	public virtual bool Show() {
        return false;
    }

    /// <summary>
    /// Override to determine if the platform can show the achievements
    /// </summary>
    /// <returns><c>true</c>, if show was visible for the platform, <c>false</c> otherwise.</returns>
    public virtual bool CanShow()
    {
        return false;
    }
}
