/*
 * Scene singleton that gathers every EKHelmetDef under its object, indexes them by id, and offers
 * static lookups, unlock helpers, counts and the saved current selection. Static members reach the
 * instance through UtilsMonoSceneSingleton, so Init must have run before GetHelmet or anything
 * built on it is used. EnsureExists throws if no instance exists. Init also subscribes to
 * achievement completion so that a toast with the matching helmet's gallery sprite appears when no
 * toast was already shown.
 */
using System;
using System.Collections.Generic;

public class EKHelmetMgr : UtilsMonoSceneSingleton<EKHelmetMgr>
{
    // Helmets the code names; ints, because SetHelmetProgress takes the helmet id.
    public static class ID
    {
        public const int Skulls = 3;
    }

    public enum SpecialHelmets
    {
        Vampire = 5
    }

    [NonSerialized]
    public List<EKHelmetDef> helmets;
    public Dictionary<int, EKHelmetDef> helmetsByID;

    private static int curSelectedHelmetID = -1;

    public override void Init()
    {
        helmets = new List<EKHelmetDef>(GetComponentsInChildren<EKHelmetDef>());
        helmetsByID = new Dictionary<int, EKHelmetDef>();
        foreach (var helmet in helmets)
        {
            // Dictionary.Add throws on a duplicate id, so two helmets sharing an id stop Init
            // here, before the completion handler is subscribed.
            helmetsByID.Add(helmet.Id, helmet);
        }
        UniSocialAchievements.OnCompleted += AchievementUnlocked;
    }

    void AchievementUnlocked(UniSocialAchievement achievement, bool toastShown)
    {
        if (toastShown)
        {
            return;        
        }
        UnityEngine.Sprite spr = null;
        // The search runs from the end, so if several helmets share an achievement the last child
        // wins. With no match the toast shows without a sprite.
        for (int i = helmets.Count - 1; i >= 0; i--)
        {
            var helmet = helmets[i];
            if (helmet.achievementID == achievement.gameID)
            {
                spr = helmet.gallerySprite;
                break;
            }
        }
        if (UIToast.Exists())
        {
            // The achievement name is wrapped in double quotes.
            UIToast.Instance.Display("\"" + achievement.Name + "\"", achievement.Desc, spr);
        }
    }

    // Gets the currently selected helmet ID and guarantees an unlocked one
    public static int CurSelectedHelmetID
    {
        get
        {
            // The first read loads the saved choice, defaulting to helmet 1; every read then
            // checks that the helmet exists and is unlocked.
            if (curSelectedHelmetID == -1)
            {
                curSelectedHelmetID = TDPlayerPrefs.GetInt("CurSelectedHelmet", 1);
            }
            EKHelmetDef selected = GetHelmet(curSelectedHelmetID);
            if (selected == null || selected.IsLocked)
            {
                // This goes through the setter, so the fallback to helmet 1 is also saved. Helmet
                // 1 itself is not checked, so 1 is returned even if it is missing or locked.
                CurSelectedHelmetID = 1;
            }
            return curSelectedHelmetID;
        }
        set
        {
            curSelectedHelmetID = value;
            TDPlayerPrefs.SetInt("CurSelectedHelmet", curSelectedHelmetID);
        }
    }

    public static EKHelmetDef CurSelectedHelmet
    {
        get
        {
            // This is null if the resolved id, including the fallback 1, has no helmet.
            return GetHelmet(CurSelectedHelmetID);
        }
    }


    public static void EnsureExists()
    {
        if (!UtilsMonoSceneSingleton<EKHelmetMgr>.Exists())
        {
            throw new Exception("EKHelmetMgr not loaded yet");
        }
    }


    public static EKHelmetDef GetHelmet(int id)
    {
        Dictionary<int, EKHelmetDef> dict = UtilsMonoSceneSingleton<EKHelmetMgr>.Instance.helmetsByID;
        // Unknown ids give null instead of throwing, which lets SetHelmetProgress and UnlockHelmet
        // ignore them.
        if (dict.ContainsKey(id))
        {
            return dict[id];
        }
        else
        {
            return null;
        }
    }

    public static void SetHelmetProgress(int id, float ratio)
    {
        EKHelmetDef helm = GetHelmet(id);
        if (helm != null)
        {
            helm.SetProgress(ratio);
        }
    }

    public static void UnlockHelmet(int id)
    {
        EKHelmetDef helm = GetHelmet(id);
        if (helm != null)
        {
            // Progress of 1 completes the achievement, which IsLocked treats as unlocked.
            helm.SetProgress(1f);
        }
    }

    /// <summary>
    /// GetNumHelmetsLocked counts with IsLocked, like GetNumHelmetsOwned below, so the two counts
    /// are complements over the same list.
    /// </summary>
    public static int GetNumHelmetsLocked()
    {
        int locked = 0;
        for (int i = 0; i < UtilsMonoSceneSingleton<EKHelmetMgr>.Instance.helmets.Count; ++i)
        {
            if (UtilsMonoSceneSingleton<EKHelmetMgr>.Instance.helmets[i].IsLocked)
            {
                ++locked;
            }
        }
        return locked;
    }

    public int GetNumHelmetsOwned()
    {
        int owned = 0;
        for (int i = 0; i < helmets.Count; ++i)
        {
            if (!helmets[i].IsLocked)
            {
                ++owned;
            }
        }
        return owned;
    }

    public static bool UnlockedAllHelmetsDebug
    {
        get
        {
            // This is read on every call, and IsLocked checks it before any achievement progress.
            return TDPlayerPrefs.GetInt("UnlockedAllHelmetsDebug") == 1;
        }

        set
        {
            // Assigning false writes nothing, so a stored 1 stays in place.
            if (value)
            {
                TDPlayerPrefs.SetInt("UnlockedAllHelmetsDebug", 1);
            }
        }
    }
}
