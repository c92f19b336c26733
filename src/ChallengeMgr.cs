using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the active goals: at most one challenge from each ChallengeSubList under this object.
/// Only active challenges are enabled, so only they listen to the run. A completed goal stays in
/// its place until its XP has been awarded; the next FindAndEnableActiveChallenges replaces it.
/// Counts of completions and awards are saved per challenge id, the active list as ids.
/// </summary>
public class ChallengeMgr : UtilsMonoSceneSingleton<ChallengeMgr>
{
	/// <summary>
	/// XP per GoalDifficulty (easy, medium, hard).
	/// </summary>
	public int[] xpRewards = new int[0];

	List<ChallengeBase> active;
	List<bool> awarded;
	List<bool> isNew = new List<bool>();

	void Start()
	{
		EnsureLoaded();
	}

	/// <summary>
	/// Every goal under this object (achievements live with the helmets, not here).
	/// </summary>
	ChallengeBase[] AllChallenges()
	{
		return GetComponentsInChildren<ChallengeBase>(true);
	}

	static ChallengeSubList.ChallengeClass ClassOf(ChallengeBase challenge)
	{
		ChallengeSubList subList = challenge.transform.parent != null ? challenge.transform.parent.GetComponent<ChallengeSubList>() : null;
		return subList != null ? subList.challengeArea : ChallengeSubList.ChallengeClass.max;
	}

	/// <summary>
	/// Reads the saved active list once, then enables exactly the active challenges.
	/// </summary>
	void EnsureLoaded()
	{
		if (active != null)
		{
			return;
		}
		active = new List<ChallengeBase>();
		awarded = new List<bool>();
		isNew.Clear();

		string[] ids = TDPlayerPrefs.GetString("ActiveChallenges", string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		string[] awards = TDPlayerPrefs.GetString("ActiveChallengesAwarded", string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < ids.Length; i++)
		{
			int id;
			ChallengeBase challenge = int.TryParse(ids[i], out id) ? GetChallengeFromID(id) : null;
			if (challenge != null)
			{
				active.Add(challenge);
				awarded.Add(i < awards.Length && awards[i] == "1");
				isNew.Add(false);
				// The completed flag is not saved on the challenge itself; it comes from the counts.
				challenge.UpdateCompletedState();
			}
		}
		ApplyEnabled();
	}

	void Save()
	{
		string[] ids = new string[active.Count];
		string[] awards = new string[active.Count];
		for (int i = 0; i < active.Count; i++)
		{
			ids[i] = active[i].GetID().ToString();
			awards[i] = awarded[i] ? "1" : "0";
		}
		TDPlayerPrefs.SetString("ActiveChallenges", string.Join(",", ids), TDPlayerPrefsSyncType.MostRecent);
		TDPlayerPrefs.SetString("ActiveChallengesAwarded", string.Join(",", awards), TDPlayerPrefsSyncType.MostRecent);
	}

	/// <summary>
	/// A goal listens to the run only while its component is enabled.
	/// </summary>
	void ApplyEnabled()
	{
		foreach (ChallengeBase challenge in AllChallenges())
		{
			challenge.enabled = active.Contains(challenge);
		}
	}

	/// <summary>
	/// The challenge that would fill the free place of a class: an assign-ASAP one first, else the
	/// first available in hierarchy order.
	/// </summary>
	ChallengeBase FindCandidate(ChallengeSubList.ChallengeClass challengeClass)
	{
		ChallengeBase found = null;
		foreach (ChallengeBase challenge in AllChallenges())
		{
			if (ClassOf(challenge) != challengeClass || active.Contains(challenge) || !challenge.IsChallengeAvilable())
			{
				continue;
			}
			if (challenge.AssignASAP())
			{
				return challenge;
			}
			if (found == null)
			{
				found = challenge;
			}
		}
		return found;
	}

	/// <summary>
	/// Classes without an active goal once awarded goals are dropped.
	/// </summary>
	List<ChallengeSubList.ChallengeClass> FreeClasses()
	{
		List<ChallengeSubList.ChallengeClass> free = new List<ChallengeSubList.ChallengeClass>();
		for (int c = 0; c < (int)ChallengeSubList.ChallengeClass.max; c++)
		{
			ChallengeSubList.ChallengeClass challengeClass = (ChallengeSubList.ChallengeClass)c;
			bool taken = false;
			for (int i = 0; i < active.Count; i++)
			{
				if (!awarded[i] && ClassOf(active[i]) == challengeClass)
				{
					taken = true;
				}
			}
			if (!taken)
			{
				free.Add(challengeClass);
			}
		}
		return free;
	}

	/// <summary>
	/// Drops goals whose XP was awarded and fills each free class with a new goal, which is marked
	/// new until the next call. Showing goals counts as unlocking them.
	/// </summary>
	public void FindAndEnableActiveChallenges()
	{
		EnsureLoaded();

		for (int i = active.Count - 1; i >= 0; i--)
		{
			if (awarded[i])
			{
				active.RemoveAt(i);
				awarded.RemoveAt(i);
			}
		}
		isNew.Clear();
		for (int i = 0; i < active.Count; i++)
		{
			isNew.Add(false);
		}

		foreach (ChallengeSubList.ChallengeClass challengeClass in FreeClasses())
		{
			ChallengeBase challenge = FindCandidate(challengeClass);
			if (challenge != null)
			{
				// A repeated goal starts again from nothing.
				challenge.ClearProgress();
				challenge.UpdateCompletedState();
				active.Add(challenge);
				awarded.Add(false);
				isNew.Add(true);
			}
		}

		ApplyEnabled();
		Save();
		TDPlayerPrefs.SetInt("ChallengesUnlocked", 1, TDPlayerPrefsSyncType.Largest);
	}

	/// <summary>
	/// True when FindAndEnableActiveChallenges would hand out a new goal.
	/// </summary>
	public bool AreNewChallangesAvailable()
	{
		EnsureLoaded();
		foreach (ChallengeSubList.ChallengeClass challengeClass in FreeClasses())
		{
			if (FindCandidate(challengeClass) != null)
			{
				return true;
			}
		}
		return false;
	}

	public bool AreChallengesUnlocked()
	{
		return TDPlayerPrefs.GetInt("ChallengesUnlocked", 0) == 1;
	}

	/// <summary>
	/// Whether the goals screen has explained goals once.
	/// </summary>
	public bool ChallengesIntroduced
	{
		get { return TDPlayerPrefs.GetInt("ChallengesIntroduced", 0) == 1; }
		set { TDPlayerPrefs.SetInt("ChallengesIntroduced", value ? 1 : 0, TDPlayerPrefsSyncType.Largest); }
	}

	public int GetNumActiveChallenges()
	{
		EnsureLoaded();
		return active.Count;
	}

	/// <summary>
	/// The active goal at index, or null.
	/// </summary>
	public ChallengeBase GetChallenge(int index)
	{
		EnsureLoaded();
		if (index < 0 || index >= active.Count)
		{
			return null;
		}
		return active[index];
	}

	/// <summary>
	/// Any goal by id, active or not; null for an unknown id.
	/// </summary>
	public ChallengeBase GetChallengeFromID(int id)
	{
		foreach (ChallengeBase challenge in AllChallenges())
		{
			if (challenge.GetID() == id)
			{
				return challenge;
			}
		}
		return null;
	}

	public bool IsNewChallenge(int index)
	{
		EnsureLoaded();
		return index >= 0 && index < isNew.Count && isNew[index];
	}

	/// <summary>
	/// An awarded goal still counts as completed until it is replaced.
	/// </summary>
	public bool IsActiveChallengeCompleted(int index)
	{
		EnsureLoaded();
		if (index < 0 || index >= active.Count)
		{
			return false;
		}
		return awarded[index] || active[index].HasBeenCompleted();
	}

	public bool IsActiveChallengeAwarded(int index)
	{
		EnsureLoaded();
		return index >= 0 && index < awarded.Count && awarded[index];
	}

	/// <summary>
	/// The goal's XP has been given: counted and saved.
	/// </summary>
	public void SetActiveChallengeAwarded(int index)
	{
		EnsureLoaded();
		if (index < 0 || index >= active.Count || awarded[index])
		{
			return;
		}
		int id = active[index].GetID();
		TDPlayerPrefs.SetInt("ChallengeAwarded" + id, GetTimesChallengeAwarded(id) + 1, TDPlayerPrefsSyncType.Largest);
		awarded[index] = true;
		Save();
	}

	/// <summary>
	/// Completed goals waiting for their XP.
	/// </summary>
	public int GetNumCompletedGoals()
	{
		EnsureLoaded();
		int completed = 0;
		for (int i = 0; i < active.Count; i++)
		{
			if (!awarded[i] && active[i].HasBeenCompleted())
			{
				completed++;
			}
		}
		return completed;
	}

	public int GetTotalChallangesCompleted()
	{
		return TDPlayerPrefs.GetInt("ChallengesCompletedTotal", 0);
	}

	public static int GetTimesChallengeCompleted(int id)
	{
		return TDPlayerPrefs.GetInt("ChallengeCompleted" + id, 0);
	}

	public static int GetTimesChallengeAwarded(int id)
	{
		return TDPlayerPrefs.GetInt("ChallengeAwarded" + id, 0);
	}

	/// <summary>
	/// Called once per completion by the challenge; the count also versions its saved progress.
	/// </summary>
	public static void SetChallengeCompleted(int id)
	{
		TDPlayerPrefs.SetInt("ChallengeCompleted" + id, GetTimesChallengeCompleted(id) + 1, TDPlayerPrefsSyncType.Largest);
		TDPlayerPrefs.SetInt("ChallengesCompletedTotal", TDPlayerPrefs.GetInt("ChallengesCompletedTotal", 0) + 1, TDPlayerPrefsSyncType.Largest);
		// The manager is where a goal's completion arrives, so it tells the listeners (the goal
		// effect on the rider); like progress, no effect outside a run.
		if (ChallengeBase.onChallengeCompleted != null)
		{
			ChallengeBase.onChallengeCompleted(ChallengeBase.effectsAvailable);
		}
	}

	public static void SetChallengeCompletedDebug(int id)
	{
		Debug.Log("SetChallengeCompletedDebug " + id);
		SetChallengeCompleted(id);
	}

	public static int GetXPReward(ChallengeBase.GoalDifficulty difficulty)
	{
		int[] rewards = Instance.xpRewards;
		int index = (int)difficulty;
		return index < rewards.Length ? rewards[index] : 0;
	}
}
