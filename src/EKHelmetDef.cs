/*
 * Describes one unlockable helmet as a component, with its sprites, a serialized id and an
 * achievement whose progress decides whether it is locked. Ordering follows the transform's
 * sibling index, and the localized name comes from a key built from the id. Progress is read from
 * and written to UniSocialAchievements, and it is never lowered through SetProgress.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class EKHelmetDef : MonoBehaviour, IComparable
{
    public Sprite gallerySprite;

    public Sprite ingameSprite;

    public bool startUnlocked;

    [SerializeField]
    int id;

    public string achievementID;

    /// <summary>
    /// Sorting by sibling index keeps hierarchy order; a non-helmet argument makes this helmet
    /// compare as larger.
    /// </summary>
    int IComparable.CompareTo(object obj)
    {
        EKHelmetDef other = obj as EKHelmetDef;
        if (other != null)
        {
            return transform.GetSiblingIndex().CompareTo(other.transform.GetSiblingIndex());
        }
        else
        {
            return 1;
        }
    }
    
    public int Id
    {
        get { return id; }
    }

    string Key
    {
        // For id 3 the key is "Helmet3".
        get { return "Helmet" + Id; }
    }

    public string Name
    {
        get { return Language.Get(Key); }
    }

    void Awake()
    {
    }

    public bool IsLocked
    {
        get
        {
            if (EKHelmetMgr.UnlockedAllHelmetsDebug)
            {
                return false;
            }
            else
            {
                // The helmet is locked unless it is marked start-unlocked or its achievement
                // progress has reached 1.
                return (!startUnlocked && UniSocialAchievements.GetProgress(achievementID) < 1f);
            }
        }
    }

    public float GetProgress()
    {
        // The result is clamped to 0..1.
        return Mathf.Clamp(UniSocialAchievements.GetProgress(achievementID), 0f, 1f);
    }

    public void SetProgress(float progress)
    {
        // DONT CHANGE IF ALREADY LARGER
        if (GetProgress() > progress)
        {
            return;
        }

        // log
        if (progress >= 1 && GetProgress() < 1f)
        {
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            paramList.Add("best_stage_completed", LevelMgr.Instance.GetBestLevelCompletedMetricString());
            paramList.Add("total_runs", EKStats.GetStat(EKStats.StatType.totalGamesPlayed));
            RenrivanMetrics.LogEvent("ach_" + achievementID, paramList, false);
        }

        UniSocialAchievements.SetProgress(achievementID, progress);
    }

    public string Desc
    {
        get
        {
            UniSocialAchievement achievement = UniSocialAchievements.GetAchievement(achievementID);
            if (achievement != null)
            {
                return achievement.Desc;
            }
            else
            {
                // Fallback just in case
                return Language.Get(this.name + "Desc");
            }
        }
    }
}
