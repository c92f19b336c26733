/*
 * Turns a fixed list of career statistics into localized display text. GetStat reads each
 * statistic's current value as a float from profile, game state, currency and scene managers.
 * GetStatValueString looks up the statistic's unit in statUnits and formats the value with format
 * strings fetched from Language. Callers address statistics by integer index from 0 to
 * GetNumStats() - 1, pairing GetStatName with GetStatValueString. GetGamePercentageComplete and
 * GetTrophyComplete derive the completion figure by averaging ownership and trophy fractions.
 */
using System;
using System.Collections.Generic;

public class EKStats : UnityEngine.MonoBehaviour
{
  /// <summary>
  /// Member order is the public index space: GetStatName and GetStatValueString cast integers to
  /// this enum, so reordering or inserting entries shifts which statistic each index shows.
  /// numStats must stay last because its value is the count that GetNumStats returns.
  /// </summary>
  public enum StatType
  {
    //promotion
    level,
    //profile
    strength,
    charisma,
    agility,
    //profile->career
    totalPlayTime,
    totalGamesPlayed,
    totalJumpsAttempted,
    totalJumpsLanded,
    percentageJumpsLanded,
    totalCrashes,
    //wallet
    coinsCollected,
    coinsSpent,
    //challenge manager
    goalsCompleted,
    ringsFireJumpedThrough,
    ringsFireKnockedOver,
    loopTheLoops,
    //EKPridevelStats
    forwardFlips,
    backwardFlips,
    mostFlipsInOneSuccessfulJump,
    totalDistanceTravelledAfterCrashing,
    furthestDistanceTravelledAfterCrashing,
    longestSuccessfulJump,
    totalDistanceJumped,
    //bikes
    longest250ccScramblerJump,
    longest650ccDeluxeJump,
    longest750ccSpecialJump,
    longestStratocycleJump,
    //jump Objects
    totalCarsJumped,
    totalBusesJumped,
    totalTrucksJumped,
    longestWheelie,
    totalTimeWheelied,
    longestAirtime,
    totalAirtime,
    greatestHeightReached,
    biggestFallSurvived,
    //profile->trophy shelf
    bronzeTrophies,
    silverTrophies,
    goldTrophies,
    personalBestsBeaten,
    //profile->progression
    vehiclesOwned,
    outfitsOwned,
    helmetsCollected,
    gameCompletePercentage,
    numStats,
  }

  /// <summary>
  /// Picks the formatting branch in GetStatValueString; any statistic missing from statUnits falls
  /// back to Number, which includes level and every count.
  /// </summary>
  enum Units
  {
    Number,
    Distance,
    Duration,
    Percentage,
    Stars,
  }

  /// <summary>
  /// Localized composite format strings that take the value as argument {0}. They are set only in
  /// the static constructor, so every later call reuses the strings fetched then.
  /// </summary>
  private static string hours;
  private static string minutes;
  private static string seconds;
  private static string feet;
  private static string miles;

  private static Dictionary<StatType, Units> statUnits;

  /// <summary>
  /// Runs once before any static member is first used, so the unit table and format strings are
  /// ready before GetStatValueString needs them.
  /// </summary>
  static EKStats()
  {
    statUnits = new Dictionary<StatType, Units>()
    {
      { StatType.strength, Units.Stars },
      { StatType.charisma, Units.Stars },
      { StatType.agility, Units.Stars },

      { StatType.totalPlayTime, Units.Duration },

      { StatType.percentageJumpsLanded, Units.Percentage },
      { StatType.totalDistanceTravelledAfterCrashing, Units.Distance },
      { StatType.furthestDistanceTravelledAfterCrashing, Units.Distance },
      { StatType.longestSuccessfulJump, Units.Distance },
      { StatType.totalDistanceJumped, Units.Distance },

      { StatType.longest250ccScramblerJump, Units.Distance },
      { StatType.longest650ccDeluxeJump, Units.Distance },
      { StatType.longest750ccSpecialJump, Units.Distance },
      { StatType.longestStratocycleJump, Units.Distance },

      { StatType.longestWheelie, Units.Duration },
      { StatType.totalTimeWheelied, Units.Duration },

      { StatType.longestAirtime, Units.Duration },
      { StatType.totalAirtime, Units.Duration },

      { StatType.greatestHeightReached, Units.Distance },
      { StatType.biggestFallSurvived, Units.Distance },

      { StatType.gameCompletePercentage, Units.Percentage },
    };

    hours = Language.Get("FormatHours");
    minutes = Language.Get("FormatMinutes");
    seconds = Language.Get("FormatSeconds");
    feet = Language.Get("FormatFeet");
    miles = Language.Get("FormatMiles");
  }

  /// <summary>
  /// Casts the sentinel, so the result is the number of enum members declared before numStats.
  /// </summary>
  public static int GetNumStats()
  {
    return (int)StatType.numStats;
  }

  public static string GetStatName(int index)
  {
    // Builds the text key from the enum member's name, so index 1 gives "SN_strength". An index
    // with no named member converts to its digits, so 99 gives "SN_99".
    return Language.Get("SN_" + ((StatType)index).ToString());
  }

  public static string GetStatValueString(int index)
  {
    StatType statType = (StatType)index;
    float stat = GetStat(statType);

    Units units;
    if (!statUnits.TryGetValue(statType, out units))
    {
      units = Units.Number;
    }

    switch (units)
    {
      case Units.Distance:
        //feet or miles
        if (stat < 5280f)
        {
          return String.Format(feet, stat);
        }
        else
        {
          return String.Format(miles, stat / 5280f);
        }
      case Units.Duration:
        // Raw durations are in seconds: below 240 they stay in seconds, below 3600 they become
        // minutes, and otherwise hours. So 90 shows 90 seconds, 300 shows 5 minutes and 7200 shows
        // 2 hours.
        if (stat < 4f * 60f)
        {
          return String.Format(seconds, stat);
        }
        else if (stat < 60f * 60f)
        {
          return String.Format(minutes, stat / 60f);
        }
        else
        {
          return String.Format(hours, stat / (60f * 60f));
        }
      case Units.Percentage:
        // The P format multiplies by 100, so percentage statistics are held as fractions: 0.756
        // shows as 75.6 with a culture-placed percent sign.
        return String.Format("{0:P1}", stat);
      case Units.Stars:
        // Ratings show out of ten with no decimals, so 7 gives "7/10".
        return String.Format("{0:N0}/10", stat);
    }

    // Number rounds to a whole value with group separators, so 12345.6 gives "12,346" under an
    // English culture.
    return String.Format("{0:N0}", stat);
  }

  /// <summary>
  /// Reads live values on every call with no caching, converting each source's result to float.
  /// </summary>
  public static float GetStat(StatType statType)
  {
    switch (statType)
    {
      case StatType.level:
        return FEInfoBar.GetLevel();
      case StatType.strength:
        return EKProfileMgr.GetStat(EKProfileStats.Strength).CurValue;
      case StatType.charisma:
        return EKProfileMgr.GetStat(EKProfileStats.Carisma).CurValue;
      case StatType.agility:
        return EKProfileMgr.GetStat(EKProfileStats.Agility).CurValue;
      case StatType.totalPlayTime:
        return EKGameState.PlayTime;
      case StatType.totalGamesPlayed:
        return EKGameState.GamesPlayed;
      case StatType.totalJumpsAttempted:
        return EKGameState.JumpsAttempted;
      case StatType.totalJumpsLanded:
        return EKGameState.SuccessfulJumps;
      case StatType.percentageJumpsLanded:
        // Guards the division so that zero attempts yields 0 instead of NaN. 3 landed out of 4
        // attempts gives 0.75, shown as 75.0 %.
        if (EKGameState.JumpsAttempted > 0)
        {
          return ((float)EKGameState.SuccessfulJumps) / ((float)EKGameState.JumpsAttempted);
        }
        return 0;
      case StatType.totalCrashes:
        return EKGameState.TotalCrashes;
      case StatType.coinsCollected:
        return CurrencyManager.GetCurrency(Currencies.Coins).Received;
      case StatType.coinsSpent:
        return CurrencyManager.GetCurrency(Currencies.Coins).Spent;
				
      //challenges

      case StatType.goalsCompleted:
        return UtilsMonoSceneSingleton<ChallengeMgr>.Instance.GetTotalChallangesCompleted();
      case StatType.ringsFireJumpedThrough:
        return LevelRingOfFire.RingsOfFireJumpedThrough;
      case StatType.ringsFireKnockedOver:
        return LevelRingOfFire.RingsOfFireKnockedOver;
      case StatType.loopTheLoops:
        return LevelLoopTheLoopTrigger.LoopTheLoopsCompleted;

      //EKPridevelStats

      case StatType.forwardFlips:
        return EKPridevelStateAndScoring.ForwardFlips;
      case StatType.backwardFlips:
        return EKPridevelStateAndScoring.BackwardFlips;
      case StatType.mostFlipsInOneSuccessfulJump:
        return EKPridevelStateAndScoring.MostFlipsInOneSuccessfulJump;
      case StatType.totalDistanceTravelledAfterCrashing: 
        return EKPridevelStateAndScoring.TotalCrashedDistance;
      case StatType.furthestDistanceTravelledAfterCrashing:
        return EKPridevelStateAndScoring.LongestCrashedDistance;
      case StatType.longestSuccessfulJump:
        return EKPridevelStateAndScoring.LongestSuccessfulJump;
      case StatType.totalDistanceJumped:
        return EKPridevelStateAndScoring.TotalDistanceJumped;
				
      //bikes
      case StatType.longest250ccScramblerJump:
      {
        // Keeps the highest per-bike record among bikes with numericID % 10 == 0 and skips null
        // entries, so with no match the result stays 0. IDs 0, 10 and 11 with records 50, 80 and
        // 90 give 80.
        float longest = 0;
        for (int bikeIndex = 0; bikeIndex < UtilsMonoSceneSingleton<EKBikeMgr>.Instance.bikes.Count; bikeIndex++)
        {
          EKBikeDef bike = UtilsMonoSceneSingleton<EKBikeMgr>.Instance.bikes[bikeIndex];
          if (bike != null && bike.numericID % 10 == 0)
          {
            longest = UnityEngine.Mathf.Max(longest, bike.LongestSuccessfulJump);
          }
        }
        return longest;
      }
      case StatType.longest650ccDeluxeJump:
      {
        // Same scan as above, for numericID % 10 equal to 1.
        float longest = 0;
        for (int bikeIndex = 0; bikeIndex < UtilsMonoSceneSingleton<EKBikeMgr>.Instance.bikes.Count; bikeIndex++)
        {
          EKBikeDef bike = UtilsMonoSceneSingleton<EKBikeMgr>.Instance.bikes[bikeIndex];
          if (bike != null && bike.numericID % 10 == 1)
          {
            longest = UnityEngine.Mathf.Max(longest, bike.LongestSuccessfulJump);
          }
        }
        return longest;
      }
      case StatType.longest750ccSpecialJump:
      {
        // Same scan, for numericID % 10 equal to 2.
        float longest = 0;
        for (int bikeIndex = 0; bikeIndex < UtilsMonoSceneSingleton<EKBikeMgr>.Instance.bikes.Count; bikeIndex++)
        {
          EKBikeDef bike = UtilsMonoSceneSingleton<EKBikeMgr>.Instance.bikes[bikeIndex];
          if (bike != null && bike.numericID % 10 == 2)
          {
            longest = UnityEngine.Mathf.Max(longest, bike.LongestSuccessfulJump);
          }
        }
        return longest;
      }
      case StatType.longestStratocycleJump:
        // Reads the single bike that GetBikeByID returns for ID 3 instead of scanning the list.
        return EKBikeMgr.GetBikeByID(3).LongestSuccessfulJump;
				
      //Jump Objects

      case StatType.totalCarsJumped:
        return LevelDef.GetObstaclesJumped(JumpObstacles.JumpObstacleType.cars);
      case StatType.totalBusesJumped:
        return LevelDef.GetObstaclesJumped(JumpObstacles.JumpObstacleType.buses);
      case StatType.totalTrucksJumped:
        return LevelDef.GetObstaclesJumped(JumpObstacles.JumpObstacleType.trucks);
      case StatType.longestWheelie:
        return EKPridevelStateAndScoring.LongestSuccessfulWheelie;
      case StatType.totalTimeWheelied:
        return EKPridevelStateAndScoring.TotalWheelieTime;
      case StatType.longestAirtime:
        return EKPridevelStateAndScoring.LongestAirTime;
      case StatType.totalAirtime:
        return EKPridevelStateAndScoring.TotalAirTime;
      case StatType.greatestHeightReached:
        return EKPridevelStateAndScoring.GreatestHeightReached;
      case StatType.biggestFallSurvived:
        return EKPridevelStateAndScoring.BiggestFallSurvived;
				
      //trophy shelf

      case StatType.bronzeTrophies:
        return UtilsMonoSceneSingleton<LevelMgr>.Instance.GetNumTrophiesOfType(LevelDef.Trophies.Bronze);
      case StatType.silverTrophies:
        return UtilsMonoSceneSingleton<LevelMgr>.Instance.GetNumTrophiesOfType(LevelDef.Trophies.Silver);
      case StatType.goldTrophies:
        return UtilsMonoSceneSingleton<LevelMgr>.Instance.GetNumTrophiesOfType(LevelDef.Trophies.Gold);
      case StatType.personalBestsBeaten:
        return LevelMgr.PBsBeat;

      //progression

      case StatType.vehiclesOwned:
        return UtilsMonoSceneSingleton<EKBikeMgr>.Instance.GetNumBikesOwned();
      case StatType.outfitsOwned:
        return UtilsMonoSceneSingleton<EKOutfitMgr>.Instance.GetNumOutfitsOwned();
      case StatType.helmetsCollected:
        return UtilsMonoSceneSingleton<EKHelmetMgr>.Instance.GetNumHelmetsOwned();
      case StatType.gameCompletePercentage:
      {
        return GetGamePercentageComplete();
      }
    }

    // Reached only for numStats or for an integer that names no member, since every other member
    // returns inside the switch.
    return 0;
  }

  /// <summary>
  /// Averages five equally weighted terms: helmets owned over helmets listed, the trophy fraction,
  /// outfits owned over outfits listed, bikes owned over bikes listed, and level divided by 30. For
  /// example, 5 of 10 helmets, trophies 0.5, 2 of 8 outfits, 3 of 6 bikes and level 15 give (0.5 +
  /// 0.5 + 0.25 + 0.5 + 0.5) / 5 = 0.45. Nothing clamps the terms, so a level above 30 pushes its
  /// term past 1.
  /// </summary>
  private static float GetGamePercentageComplete()
  {
    float[] perObjectiveComplete = new float[4];

    // Helmet bucket
    perObjectiveComplete[0] = (float)UtilsMonoSceneSingleton<EKHelmetMgr>.Instance.GetNumHelmetsOwned() / (float)UtilsMonoSceneSingleton<EKHelmetMgr>.Instance.helmets.Count;
    // the trophies bucket
    perObjectiveComplete[1] = GetTrophyComplete();
    // Outfit bucket
    perObjectiveComplete[2] = (float)UtilsMonoSceneSingleton<EKOutfitMgr>.Instance.GetNumOutfitsOwned() / (float)UtilsMonoSceneSingleton<EKOutfitMgr>.Instance.outfits.Count;
    // Bike Bucket
    perObjectiveComplete[3] = (float)UtilsMonoSceneSingleton<EKBikeMgr>.Instance.GetNumBikesOwned() / (float)UtilsMonoSceneSingleton<EKBikeMgr>.Instance.bikes.Count;

    float placementInLevelRequirments = FEInfoBar.GetLevel() / 30f;
    float gamePercentageComplete = perObjectiveComplete[0] + perObjectiveComplete[1] + perObjectiveComplete[2] + perObjectiveComplete[3] + placementInLevelRequirments;

    // Must match the number of terms summed above: four buckets plus the level term.
    gamePercentageComplete /= 5f; //objectives list count

    return gamePercentageComplete;
  }

  /// <summary>
  /// Scores each level's best trophy as bronze 1, silver 2, gold 3 and anything else 0, then
  /// divides by three points per level. Four levels with gold, silver, none and bronze give 6 / 12
  /// = 0.5.
  /// </summary>
  private static float GetTrophyComplete()
  {
    float numTrophiesTotal = UtilsMonoSceneSingleton<LevelMgr>.Instance.Levels.Count * 3;
    float numTrophiesNow = 0;
    for (int levelIndex = 0; levelIndex < UtilsMonoSceneSingleton<LevelMgr>.Instance.Levels.Count; levelIndex++)
    {
      switch (UtilsMonoSceneSingleton<LevelMgr>.Instance.Levels[levelIndex].BestTrophy)
      {
        case LevelDef.Trophies.Bronze:
          numTrophiesNow += 1;
          break;
        case LevelDef.Trophies.Silver:
          numTrophiesNow += 2;
          break;
        case LevelDef.Trophies.Gold:
          numTrophiesNow += 3;
          break;
      }
    }

    return numTrophiesNow / numTrophiesTotal;
  }
}
