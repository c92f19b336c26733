using UnityEngine;
using System;
using System.Collections.Generic;

// REMEMBER DO NOT MOVE THE USER ABOVE SCORE UNLESS ADD IN COMPARE FUNCTIONS SO THEY BOTH ADD THE NAMES

// I debated deriving from IEnumerable<T> but decided against it because it requires its own structure to work and that is easier to edit without IEnumerable. 
// If we want IEnumerable then the problem is that leaders are not a fully static structure. For example someone can be removed while a for each loop is iterating over the list
// causing a bad state, this is solvable but then it also means that the leaderboard view that also iterates may see bad state and crash


// IF score is 0 then in a facebook leaderboard we want it being kept for new visitors or if people dont qualifier (ergo negative scores) then the score is removed from the board
// this method is not presently offered here

// the underlying data structure to this is not fully implemented. It is more implemented to be used in a certain way because I felt the UI might want a full list...

public abstract class UniSocialLeaderboard
{
	public static Action<UniSocialLeaderboard> globalLeaderboardUpdated = null;
	public Func<long, string> formatScoreFunc = null;
	public Action<UniSocialLeaderboard> leaderboardUpdated = null;

	protected float lastPostTime = 0.0f;

	protected UniSocialLeaderboardDef definition = null;
	protected UniSocialLeaderboardDefPlatform definitionPlatform = null;

	private List<EntryProtected> entries = new List<EntryProtected>();
	private Dictionary<string, EntryProtected> idLookup = new Dictionary<string, EntryProtected>();
	private string id;

	protected UniSocialLeaderboard(UniSocialLeaderboardDef def, UniSocialLeaderboardDefPlatform defP)
	{
		id = def.globalLeaderboardID;

		definition = def;
		definitionPlatform = defP;
	}

	public UniSocialLeaderboardDef Definition
	{
		get { return definition; }
	}

	public string FormatScore(long score)
	{ 
		if (formatScoreFunc != null)
		{
			return formatScoreFunc(score);
		}
		else
		{
			return score.ToString();
		}
	}

	public bool IsLargestBest
	{
		get { return definition.best == UniSocialLeaderboardDef.Best.LargestIsBest; }
	}

	/// <summary>
	/// Splits a long into its low 32 bits (a1) and high 32 bits (a2) so it can be stored as two
	/// ints. For example, 0x1_0000_0005 gives a1 = 5 and a2 = 1.
	/// </summary>
	static void LongToDoubleInt(long a, out int a1, out int a2)
	{
		a1 = (int)(a & 0xFFFFFFFF);
		a2 = (int)(a >> 32);
	}

	static long DoubleIntTolong(int a1, int a2)
	{
		// This reverses LongToDoubleInt. a1 is widened through uint so that a negative low half
		// does not sign-extend over the high half. For example, a1 = -1 and a2 = 0 gives
		// 0xFFFFFFFF, not -1.
		long o = (long)a2;
		o <<= 32;
		o |= (long)(uint)a1;

		return o;
	}

	public virtual bool PostUserScore(UniSocialUser user, long score, long metaData)
	{ 
		// only implemented on facebook platform for now by default now
		return false;
	}

	public virtual void Post(long score, long metaData = 0)
	{
		if (Platform.LocalUser == null)
		{
			Debug.LogWarning("No user logged into leaderboard " + Platform.ID + id);
			return;
		}


		Entry oldEntry = OurEntry as EntryProtected;
		string keyBase = Platform.ID + id + Platform.LocalUser.ID;
		// A cached score under keyBase means an earlier post was never confirmed. It is reposted
		// when it beats the new score, so a better unconfirmed score is not lost; it stays cached
		// until a post of it is confirmed.
		bool repost = false;
		if (TDPlayerPrefs.HasKey(keyBase + "Scr1"))
		{
			int deleteMe1 = TDPlayerPrefs.GetInt(keyBase + "Scr1");
			int deleteMe2 = TDPlayerPrefs.GetInt(keyBase + "Scr2");
			long deleteMeScore = DoubleIntTolong(deleteMe1, deleteMe2);

			if (IsScore1Best(deleteMeScore, score))
			{
				Debug.Log("Repost cached score " + deleteMeScore + " to " + ID + " " + Platform.ID);
				score = deleteMeScore;
				deleteMe1 = TDPlayerPrefs.GetInt(keyBase + "Met1");
				deleteMe2 = TDPlayerPrefs.GetInt(keyBase + "Met2");
				metaData = DoubleIntTolong(deleteMe1, deleteMe2);
				repost = true;
			}
		}			

		// A score of 0 counts as "no score". It is posted only when there is no entry yet and the
		// score is nonzero, or when it beats the current entry under IsScore1Best, or when it is a
		// repost that the entry already holds from the failed try.
		if ((oldEntry == null && score != 0) || (oldEntry != null && (IsScore1Best(score, oldEntry.Score) || (repost && score == oldEntry.Score))))
		{
			lastPostTime = Time.realtimeSinceStartup;
			if (oldEntry == null)
			{
				AddEntry(Platform.LocalUser, score, metaData);
			}
			else
			{
				(oldEntry as EntryProtected).Score = score;
			}

			// LeaderboardUpdated calls Post(0, 0) when lastPostTime is older than 30 seconds.
			// lastPostTime is set just above so that this call does not recurse.
			LeaderboardUpdated();

			// The score and metadata are cached before DoPost. If the post never confirms, the
			// next Post reposts them.
			int deleteMe1;
			int deleteMe2;
			LongToDoubleInt(score, out deleteMe1, out deleteMe2);

			TDPlayerPrefs.SetInt(keyBase + "Scr1", deleteMe1, TDPlayerPrefsSyncType.Local);
			TDPlayerPrefs.SetInt(keyBase + "Scr2", deleteMe2, TDPlayerPrefsSyncType.Local);
			LongToDoubleInt(metaData, out deleteMe1, out deleteMe2);
			TDPlayerPrefs.SetInt(keyBase + "Met1", deleteMe1, TDPlayerPrefsSyncType.Local);
			TDPlayerPrefs.SetInt(keyBase + "Met2", deleteMe2, TDPlayerPrefsSyncType.Local);

			// The entry keeps the local units, and only the value sent is converted. With
			// Milliseconds and a multiplier of 10, 12345 is sent as 1234, so the division
			// truncates.
			long sendScore = ConvertUnitsToPlatform(score);
			Debug.Log("Post " + sendScore + " to " + ID + " " + Platform.Name);
			DoPost(
				Platform.LocalUser.ID, sendScore, metaData,
				delegate(bool completed)
				{
					if (!completed)
					{
						return;
					}
					Debug.Log("Score confirmed as posted to " + ID + " " + Platform.Name);
					TDPlayerPrefs.DeleteKey(keyBase + "Scr1");
					TDPlayerPrefs.DeleteKey(keyBase + "Scr2");
					TDPlayerPrefs.DeleteKey(keyBase + "Met1");
					TDPlayerPrefs.DeleteKey(keyBase + "Met2");
				});
		}
		else
		{
			// A cached score that the entry already beats has nothing left to send.
			if (repost)
			{
				TDPlayerPrefs.DeleteKey(keyBase + "Scr1");
				TDPlayerPrefs.DeleteKey(keyBase + "Scr2");
				TDPlayerPrefs.DeleteKey(keyBase + "Met1");
				TDPlayerPrefs.DeleteKey(keyBase + "Met2");
			}
			Debug.Log("Skip post of " + score + " to " + ID + " " + Platform.Name);
		}
	}

	protected abstract void DoPost(string userID, long score, long metaData, Action<bool> onComplete);

	/// <summary>
	/// This scales by the multiplier only for Milliseconds leaderboards with a nonzero multiplier;
	/// otherwise the score is returned unchanged.
	/// </summary>
	protected long ConvertUnitsFromPlatform(long score)
	{
		if (definition.units == UniSocialLeaderboardDef.Units.Milliseconds &&
			definitionPlatform.millisecondMultiplier != 0)
		{
			return score * definitionPlatform.millisecondMultiplier;
		}

		return score;
	}

	protected long ConvertUnitsToPlatform(long score)
	{
		if (definition.units == UniSocialLeaderboardDef.Units.Milliseconds &&
			definitionPlatform.millisecondMultiplier != 0)
		{
			return score / definitionPlatform.millisecondMultiplier;
		}

		return score;
	}

	/// <summary>
	/// Returns 0 when the local user has no entry. Ranks otherwise start at 1.
	/// </summary>
	public int GetOurRank()
	{
		Entry o = OurEntry;
		if (o != null)
		{
			return o.Rank;
		}

		return 0;
	}

	public long GetOurScore()
	{
		Entry o = OurEntry;
		if (o != null)
		{
			return o.Score;
		}
		return 0;
	}

	public abstract void UpdateFromServer();

	public abstract UniSocialPlatform Platform { get; }

	public virtual Entry OurEntry { get { return GetEntry(Platform.LocalUser); } }

	public int Count { get { return entries.Count; } }

	public bool Contains(Entry e)
	{
		return entries.Contains(e as EntryProtected);
	}

	/// <summary>
	/// An out-of-range index returns null instead of throwing.
	/// </summary>
	public Entry this[int index]
	{
		get
		{
			if (index >= 0 && index < entries.Count)
			{
				return entries[index];
			}
			return null;
		}
	}

	/// <summary>
	/// Unlike the indexer, this does no bounds check.
	/// </summary>
	protected EntryProtected GetProtectedEntry(int index)
	{
		return entries[index];
	}

	public abstract class Entry : IComparable<Entry>
	{
		protected UniSocialUser user;
		protected long score;
		protected long metaData;
		protected int index = 0;
		// to make better code, we should not do this at compare time but at creation time
		protected int largerIsBetter = 1;

		protected Entry()
		{ 
		
		}

		public long Score { get { return score; } }

		public long MetaData { get { return metaData; } }

		// if a is first i.e. better they return -1, if b is first they return 1, if a and b are equal they return 0

		// a score that is better is first
		// if a score is missing entirely (0) then the other player is considered better
		// if we still have a tie then the local user goes first, otherwise we alphabetize by username

		public int CompareTo(Entry other)
		{
			if (other == this)
			{
				return 0;
			}

			if (other == null)
			{
				// A null other sorts by largerIsBetter: it comes first on smallest-is-best boards
				// and last on largest-is-best boards.
				return largerIsBetter;
			}

			if (score == 0 || other.score == 0)
			{
				if (score != other.score)
				{
					if (score == 0)
					{
						return 1;
					}
					else
					{
						return -1;
					}
				}
			}
			else
			{
				if (score > other.score)
				{
					return -largerIsBetter;
				}
				else if (score < other.score)
				{
					return largerIsBetter;
				}
			}

			if (user.IsLocalUser)
			{
				return -1;
			}
			else if (other.user.IsLocalUser)
			{
				return 1;
			}
			int nameSort = user.name.CompareTo(other.user.name);
			return nameSort;
		}

		public int Index { get { return index; } }

		public int Rank { get { return index + 1; } }

		public UniSocialUser User { get { return user; } }

		public override string ToString()
		{
			return Rank + ") " + user.name + ", " + score + ", " + metaData + ", " + largerIsBetter;
		}
	}

	protected class EntryProtected : Entry, IComparable<EntryProtected>
	{
		public EntryProtected(UniSocialLeaderboard leaderboard, UniSocialUser user, long score, long metaData = 0)
		{
			this.user = user;
			this.score = score;
			this.metaData = metaData;

			largerIsBetter = leaderboard.IsLargestBest ? 1 : -1;
		}

		/// <summary>
		/// The dirty set is shared by every entry on every leaderboard, and Dirty is a linear
		/// search of it.
		/// </summary>
		static List<EntryProtected> dirty = new List<EntryProtected>();

		public new long Score
		{
			get { return score; }
			set { score = value; }
		}

		public new long MetaData
		{
			get { return metaData; }
			set { metaData = value; }
		}

		public new int Index
		{
			get { return index; }
			set { index = value; }
		}

		public int CompareTo(EntryProtected other)
		{
			return base.CompareTo(other);
		}

		public bool Dirty
		{
			get { return dirty.Contains(this); }
			set
			{
				if (dirty.Contains(this))
				{
					if (!value) dirty.Remove(this);
				}
				else
				{
					if (value) dirty.Add(this);
				}
			}
		}

		/// <summary>
		/// The finalizer runs on the GC thread and changes the shared static list.
		/// </summary>
		~ EntryProtected()
		{
			 Dirty = false;
		}
	}

	public Entry GetEntry(UniSocialUser user)
	{
		if (user == null)
		{
			return null;
		}

		EntryProtected e = null;
		if (idLookup.TryGetValue(user.ID, out e))
		{
			return e;
		}

		return null;
	}

	/// <summary>
	/// AddEntry throws if the user ID is already in idLookup. Callers must check GetEntry first.
	/// </summary>
	protected Entry AddEntry(UniSocialUser user, long score, long metaData = 0)
	{
		EntryProtected e = new EntryProtected(this, user, score, metaData);
		AddEntry(e);
		return e;
	}

	/// <summary>
	/// The new entry is given the last index, so the list needs Sort or Index before ranks are
	/// correct again.
	/// </summary>
	protected void AddEntry(EntryProtected e)
	{
		idLookup.Add(e.User.ID, e);
		e.Index = entries.Count;
		entries.Add(e);
	}

	protected void ClearEntries()
	{
		entries.Clear();
		idLookup.Clear();
	}

	/// <summary>
	/// This throws KeyNotFoundException if the user has no entry.
	/// </summary>
	protected void Remove(UniSocialUser user)
	{
		Remove(idLookup[user.ID]);
	}

	/// <summary>
	/// Indices of later entries are not updated here; call Index or Sort afterwards.
	/// </summary>
	protected void Remove(EntryProtected e)
	{
		entries.Remove(e);
		idLookup.Remove(e.User.ID);
	}

	/// <summary>
	/// Swaps both the list slots and their Index values, so Rank stays consistent without a full
	/// reindex.
	/// </summary>
	protected void Swap(int i, int j)
	{
		entries[i].Index = j;
		entries[j].Index = i;
		EntryProtected a = entries[j];
		entries[j] = entries[i];
		entries[i] = a;
	}

	protected List<EntryProtected> GetCopyOfEntryList()
	{
		return new List<EntryProtected>(entries);
	}

	/// <summary>
	/// The sort uses EntryProtected.CompareTo, which is the comparison defined on Entry.
	/// </summary>
	protected void Sort(bool index = true)
	{
		entries.Sort();
		if (index)
		{
			Index();
		}
	}

	// we could check if we are sorted by using some type of Dirty flag per item?
	protected void Index()
	{
		for (int i = 0; i < entries.Count; ++i)
		{
			entries[i].Index = i;
		}
	}

	/// <summary>
	/// Listeners always see a sorted, reindexed list.
	/// </summary>
	protected void LeaderboardUpdated()
	{
		Sort();
		if (leaderboardUpdated != null)
		{
			leaderboardUpdated(this);
		}

		if (globalLeaderboardUpdated != null)
		{
			globalLeaderboardUpdated(this);
		}

		// Make sure that we send an updated score after 30 seconds of nothing
		if (Time.realtimeSinceStartup - lastPostTime > 30.0f)
		{
			Post(0, 0);
		}
	}

	public string ID { get { return id; } }

	/// <summary>
	/// A zero score1 is never best, and any nonzero score beats a zero score2. For example, on a
	/// smallest-is-best board IsScore1Best(5, 0) is true and IsScore1Best(0, 5) is false.
	/// </summary>
	public bool IsScore1Best(long score1, long score2)
	{
		if (score1 == 0)
		{
			return false;
		}
		else if (score2 == 0)
		{
			return true;
		}
		else
		{
			if (IsLargestBest)
			{
				return score1 > score2;
			}
			else
			{
				return score1 < score2;
			}
		}
	}

	public virtual bool Show()
	{
		return false;
	}
}
