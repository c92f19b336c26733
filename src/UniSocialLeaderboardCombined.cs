using UnityEngine;
using System;
using System.Collections.Generic;

// Combines multiple leaderboard into one
public class UniSocialLeaderboardCombined : UniSocialLeaderboard
{
	public static string askPermissionTitle = "Leaderboards";
	public static string askPermissionMessage = "Would you like to enable the facebook leaderboard?";

	public static bool mergeOutDuplicates = true;

	static Dictionary<string, UniSocialLeaderboardCombined> combinedLeaderboards = new Dictionary<string, UniSocialLeaderboardCombined>();

	List<UniSocialLeaderboard> leaderboards = new List<UniSocialLeaderboard>();
	List<EntryProtected> mergedOut = new List<EntryProtected>();
	UniSocialLeaderboard.Entry ourEntry;

	static UniSocialLeaderboardCombined()
	{
		UniSocialPlatform.newPlatformRegistered += NewPlatformRegistered;
	}

	/// <summary>
	/// Every existing combined board picks up the new platform's leaderboard. Platforms with ID
	/// "co" are skipped.
	/// </summary>
	static void NewPlatformRegistered(UniSocialPlatform p)
	{
		if (p.ID != "co")
		{
			foreach (UniSocialLeaderboardCombined lc in combinedLeaderboards.Values)
			{
				lc.Add(p.GetLeaderboard(lc.ID));
			}
		}
	}

	public UniSocialLeaderboardCombined(UniSocialLeaderboardDef def) : base(def, null)
	{
		for (int i = UniSocialPlatform.Count - 1; i >= 0; i--)
		{
			UniSocialPlatform p = UniSocialPlatform.Platforms[i];
			if (p != UniSocialCombined.Instance)
			{
				Add(p.GetLeaderboard(def.globalLeaderboardID));
			}
		}
	}

	/// <summary>
	/// A combined board is created once per id, from the first platform definition found. Later
	/// calls return the cached instance. Returns null when no platform knows the id.
	/// </summary>
	public static UniSocialLeaderboardCombined GetLeaderboard(string id = "global")
	{
		if (combinedLeaderboards.ContainsKey(id))
		{
			return combinedLeaderboards[id];
		}

		for (int i = UniSocialPlatform.Count - 1; i >= 0; i--)
		{
			UniSocialPlatform p = UniSocialPlatform.Platforms[i];
		
			if (p != UniSocialCombined.Instance)
			{
				UniSocialLeaderboard l = p.GetLeaderboard(id);
		
				if (l != null)
				{
					combinedLeaderboards[id] = new UniSocialLeaderboardCombined(l.Definition);
					return combinedLeaderboards[id];
				}
			}
		}

		return null;
	}

	public override UniSocialLeaderboard.Entry OurEntry
	{
		get { return ourEntry; }
	}

	/// <summary>
	/// A board is accepted only if its best direction matches this one. The list is kept sorted by
	/// platform priority, and the board's current entries are pulled in at once.
	/// </summary>
	public void Add(UniSocialLeaderboard l)
	{
		if (l != null && l.IsLargestBest == IsLargestBest)
		{
			leaderboards.Add(l);
			leaderboards.Sort(
				delegate(UniSocialLeaderboard a, UniSocialLeaderboard b)
				{
					return UniSocialPlatform.Compare(a.Platform, b.Platform);
				});
			l.leaderboardUpdated += ComponentLeaderboardUpdated;
			ComponentLeaderboardUpdated(l);
		}
	}

	/// <summary>
	/// Entries merged out earlier are restored first, so that dedup in Merge starts again from
	/// every component entry.
	/// </summary>
	void ComponentLeaderboardUpdated(UniSocialLeaderboard l)
	{
		UniSocialPlatform platform = l.Platform;
		
		// We may not need this if since who else updates the leaderboards of these guys
		for (int i = mergedOut.Count - 1; i >= 0; i--)
		{
			AddEntry(mergedOut[i]);
		}

		mergedOut.Clear();

		// Order of this loop is important, very important hence used in above loop for count
		for (int i = Count - 1; i >= 0; i--) 
		{
			EntryProtected e = GetProtectedEntry(i);			
			
			if (e.User.Platform == platform)
			{
				if (!l.Contains(e))
				{ 
					mergedOut.Add(e);
				}
			}
		}

		RemoveMerged();

		mergedOut.Clear();

		// The entry objects are shared with the component boards rather than copied, so score
		// changes on a component board show up here.
		for (int i = l.Count - 1; i >= 0; i--)
		{
			UniSocialLeaderboard.Entry e = l[i];
			if (!Contains(e))
			{
				AddEntry(e as EntryProtected);
			}
		}
		
		Sort(false); // should be sorted already with one exception, if a new entry was placed and the old kept

		Merge();
	}

	void RemoveMerged()
	{
		for (int i = mergedOut.Count - 1; i >= 0; i--)
		{
			Remove(mergedOut[i]);
		}
	}

	/// <summary>
	/// Among the local users across platforms, only the best one is kept as ourEntry. The others go
	/// to mergedOut and are removed until the next ComponentLeaderboardUpdated.
	/// </summary>
	void Merge()
	{
		// This starts at the worst possible value, so the first local entry with a nonzero score
		// always wins through IsScore1Best.
		long bestScore = IsLargestBest ? long.MinValue : long.MaxValue;
		ourEntry = null;

		// save ourself till the end because we want it to override "merges" i wish to make it clearer but not sure how
		for (int i = UniSocialPlatform.Count - 1; i >= 0; i--)
		{
			UniSocialPlatform p = UniSocialPlatform.Platforms[i];

			if (p != UniSocialCombined.Instance)
			{
				UniSocialLeaderboard.Entry e = GetEntry(p.LocalUser);
				
				if (e != null)
				{
					if (e.Score == bestScore)
					{
						// might we get the same user here twice if merge twice, remove from list before merge
						if (ourEntry == null)
						{
							ourEntry = e;
						}
						else
						{
							UniSocialLeaderboard.Entry bestE = GetBest(e, ourEntry);
							if (bestE != ourEntry)
							{
								mergedOut.Add(ourEntry as EntryProtected);
								ourEntry = bestE;
							}
							else
							{
								mergedOut.Add(e as EntryProtected);
							}
						}
					}
					else if (IsScore1Best(e.Score, bestScore))
					{
						bestScore = e.Score;
						if (ourEntry != null)
						{
							mergedOut.Add(ourEntry as EntryProtected);
						}

						ourEntry = e;
					}
					else
					{
						mergedOut.Add(e as EntryProtected);
					}
				}
			}
		}

		// This algorithm assume for clarity that you dont have 2 users with the same id that will not merge
		// in other words an instagram user on a combined leaderboard wont get their facebook and instagram users merged for example we could do this
		// by assessment number of friends or most recent score time or just overiding with the platform priority
		if (mergeOutDuplicates)
		{
			// Adjacent non-local entries with equal scores are treated as the same person, and
			// only GetBest's choice is kept. This relies on the list being sorted.
			long bestNonMergedScore = long.MinValue;
			Entry bestNonMerged = null;
			for (int i = Count - 1; i >= 0; i--)
			{
				Entry e = this[i];
				if (!e.User.IsLocalUser)
				{
					if (e.Score == bestNonMergedScore)
					{
						Entry bestE = GetBest(e, bestNonMerged);
						if (bestE == bestNonMerged)
						{
							mergedOut.Add(e as EntryProtected);
						}
						else
						{
							mergedOut.Add(bestNonMerged as EntryProtected);
							bestNonMerged = e;
						}
					}
					else
					{
						bestNonMerged = e;
						bestNonMergedScore = bestNonMerged.Score;
					}
				}
			}
		}

		RemoveMerged();
		Index();
		LeaderboardUpdated();
	}

	/// <summary>
	/// Moves the local user toward the end of the list one swap at a time, so a view can animate
	/// each step. It needs the entry's Index to be current.
	/// </summary>
	public void Animate(UniSocialLeaderboard.Entry e, long newScore)
	{
		if (!Contains(e))
		{
			Debug.LogError("You should not call Animate with an entry that is not currently in the leaderboard, call ignored!");
			return;
		}
		
		if (newScore < e.Score)
		{
			Debug.LogError("You should not call Animate with an entry that has a score higher than the passed score, call ignored!");
			return;
		}

		if (newScore == e.Score)
		{ 
			// we have no work todo
			return;
		}

		(e as EntryProtected).Dirty = true;
		
		if (e.User.IsLocalUser)
		{
			int pos = e.Index;

			if (this[pos] != e)
			{
				Debug.LogError("Bug!, index is not up to date!");
				return;
			}

			(e as EntryProtected).Score = newScore;
			// The loop moves toward higher indices while the next entry compares as better than e.
			for (; pos < Count - 1; ++pos)
			{
				if (this[pos + 1].CompareTo(e) < 0)
				{
					Swap(pos, pos + 1);
				}
				else
				{
					break;
				}
			}
		}
		else
		{
			Debug.LogError("We only support animating the local user for the time being, please request animating other users with a description of your use case.");
		}
	}

	/// <summary>
	/// An entry with nonzero MetaData is preferred. When both have it, a real picture beats the
	/// default one, and after that the lower Platform.Priority wins. When neither has it, b is
	/// returned.
	/// </summary>
	UniSocialLeaderboard.Entry GetBest(UniSocialLeaderboard.Entry a, UniSocialLeaderboard.Entry b)
	{
		if (a.MetaData != 0 && b.MetaData != 0) // default picture could be non zero really i mean both have pictures so give priority elsewhere
		{
			if (a.User.IsDefaultPicture == b.User.IsDefaultPicture)
			{
				if (a.User.Platform.Priority < b.User.Platform.Priority)
				{
					return a;
				}
				else
				{
					return b;
				}
			}
			else if (a.User.IsDefaultPicture)
			{
				return b;
			}
			else
			{
				return a;
			}
		}
		else if (a.MetaData != 0)
		{
			return a;
		}
		else
		{
			return b;
		}
	}

	/// <summary>
	/// The post goes to every component board. The combined board never stores or posts a score
	/// itself. Its post time is kept, so the updates its boards report while posting do not post
	/// again.
	/// </summary>
	public override void Post(long score, long metaData = 0)
	{
		lastPostTime = Time.realtimeSinceStartup;
		for (int i = leaderboards.Count - 1; i >= 0; i--)
		{
			leaderboards[i].Post(score, metaData);
		}
	}	

	protected override void DoPost(string userID, long score, long metaData, Action<bool> onComplete)
	{
	
	}

	public override void UpdateFromServer()
	{
		for (int i = leaderboards.Count - 1; i >= 0; i--)
		{
			leaderboards[i].UpdateFromServer();
		}
		
	}

	/// <summary>
	/// Returns true as soon as one component board shows, so boards later in the loop are not
	/// tried.
	/// </summary>
	public override bool Show()
	{
		Debug.Log("LeaderboardCombined Show " + leaderboards.Count);
		for (int i = leaderboards.Count - 1; i >= 0; i--)
		{
			Debug.Log(leaderboards[i].ID + "Show");
			if (leaderboards[i].Show())
			{
				return true;
			}
		}
		return false;
	}

	public override UniSocialPlatform Platform
	{
		get { return UniSocialCombined.Instance; }
	}
}
