using System;

/// <summary>
/// Holds the rider's stats (one per EKProfileStats value). The stats are content: the scene (the
/// start) fills them.
/// </summary>
public class EKProfileMgr : UtilsMonoSceneSingleton<EKProfileMgr>
{
	public EKProfileStat[] stats = new EKProfileStat[0];

	public static void EnsureExists()
	{
		if (!UtilsMonoSceneSingleton<EKProfileMgr>.Exists())
		{
			throw new Exception("EKProfileMgr not loaded yet");
		}
	}

	public static EKProfileStat GetStat(EKProfileStats type)
	{
		EKProfileStat[] all = Instance.stats;
		for (int i = 0; i < all.Length; ++i)
		{
			if (all[i].type == type)
			{
				return all[i];
			}
		}
		throw new Exception("EKProfileMgr has no stat " + type);
	}
}
