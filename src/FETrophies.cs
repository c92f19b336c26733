using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class FETrophies : MonoBehaviour
{
	public static Action<LevelDef.Trophies> onAwardTrophy;
	
	[Header("3 trophies on panel")]
	public Transform[] panels;
	public FETrophy[] trophies;
	[Tooltip("Set this to the gameobject the won trophy should be moved after when transitioning")]
	public Transform fadeOut;
	
	[Header("Won Trophy")]
	public FETrophy wonFETrophy;
	
	public static float	startTime;
	public static int	wonTrophy = -1;
	
	public static int wonCoins;
	
	public static bool leaving = false;
	public GameObject	nextButton;
	
	[NonSerialized]
	public UIScreenTransition transition;
	[NonSerialized]
	public UIScreenTransitionCamera gameCamTransition;
	[NonSerialized]
	public Animator	animator;
	
	private int numSkips;
	
	private bool awardedCoins;
	
	public FETrophiesUpdate	trophiesUpdate;
	
	[Header("Timing")]
	[Tooltip("How long to stay visible for before moving to next screen if no trophy was awarded")]
	public float displayNoTrophieDuration = 4;
	[Tooltip("How long to flash the time of the awarded trophy")]
	public float flashTimeDuration = 4;
	[Tooltip("How many times the trophy time should flash in the above duration")]
	public int	numFlashes = 10;
	[Tooltip("How long to morph the ")]
	public float coinsDuration = 2;
	[Tooltip("How long to morph the coins for if skipped")]
	public float coinsDurationSkipped = 0.5f;
	[Tooltip("How long to wait after the coins have been added before leaving the screen")]
	public float durationAfterCoinAward = 2;
	[Tooltip("How long to wait after the coins have been added before leaving the screen and you have skipped")]
	public float durationAfterCoinAwardSkipped = 0.5f;
	
	void  Awake ()
	{
		animator = GetComponent<Animator>();
		transition = GetComponent<UIScreenTransition>();
		
		if(nextButton) nextButton.SetActive(false);
	}
	
	private void  OnEnter ()
	{
		gameCamTransition = EKGame.LevelFollowMan.GetComponent<UIScreenTransitionCamera>();
	
		leaving = false;
		awardedCoins = false;
		numSkips = 0;
		
		animator.SetTrigger("EnterScreen");
		
		if(nextButton) nextButton.SetActive(false);
		
		LevelDef curLevel = LevelMgr.CurrentLevel;
		for (int i = 0; i < 3; i++)
		{
			LevelDef.Trophies t = (LevelDef.Trophies)i;
			if(panels.Length > i)
				panels[i].SetSiblingIndex(fadeOut.GetSiblingIndex() - 1);
			
			int coins;
			float time;
			if(trophies.Length > i)
				trophies[i].Setup(curLevel, t, out coins, out time);
		}
		
		if(wonTrophy >= 0)
		{
			wonFETrophy.Setup(curLevel, (LevelDef.Trophies)wonTrophy);
			if(wonCoins > 0)
				wonFETrophy.Coins = wonCoins;
		}
		
		if(panels.Length > 0)
			startTime = Time.time;
	}
	
	void	OnLeave()
	{
		SoundMgr.StopSoundEffect("CounterLoop1", gameObject);
	}
	
	
	public void Continue()
	{
		if(!leaving)
		{
			OnSkip();
		}
	}
	
	public static void Setup()
	{
		LevelDef curLevel = LevelMgr.CurrentLevel;
	
		wonTrophy = -1;
		wonCoins = 0;
		for(int i=0; i<3; i++)
		{
			LevelDef.Trophies t = (LevelDef.Trophies)i;
			float time = curLevel.GetTrophyTime(t);
			int coins = 0;
			if(curLevel.BestTrophy < t)
			{
				coins = curLevel.GetTrophyCoins(t);
			}
			
			if(FEHUD.Instance.GetTime() <= time)
			{
				wonTrophy = i;
				wonCoins += coins;
				if(coins != 0)
					break;
			}
		}
		
		if(wonCoins == 0)
			wonTrophy = -1;
		
#if !UNITY_WP8
		// post score to leaderboard
		UniSocialLeaderboardCombined leaderboard = UniSocialLeaderboardCombined.GetLeaderboard(curLevel.LeaderboardID);
		if(leaderboard != null)
			leaderboard.Post((long)Mathf.RoundToInt(FEHUD.Instance.GetTime() * 1000.0f), 0);
#endif
	}
	
	public static void NextEndRunScreen()
	{
		VideoReplay.StopRecording(0.75f);
		if(EKGameState.runSuccesfull)
		{
			Setup();
			MetricsSuccess();
			if(wonCoins > 0)
			{
				UtilsHistory.PopUp("Trophies");
			}
			else
			{
				UtilsHistory.PopUp("Success");
			}
		}
		else
		{
			Debug.Log("FETrophies NextEndRunScreen VideoReplay.StopRecording");
			VideoReplay.StopRecording(0.0f);
			AfterThis();
		}
	}
	
	// this has to be called from the transition to success screen
	static void	MetricsSuccess()
	{
		Dictionary<string, object> parms = new Dictionary<string, object>();
		
		parms.Add("trophey_awarded", ((LevelDef.Trophies)wonTrophy).ToString());
		parms.Add("bike_used", EKBikeMgr.GetBikeByID(EKBikeMgr.UsedBikeID).name);
		parms.Add("completion_time", Mathf.Ceil(FEHUD.Instance.GetTime()));
		parms.Add("coins_collected", FEHUD.Instance.coins.CoinTotal);
		parms.Add("total_flips", EKStats.GetStat(EKStats.StatType.backwardFlips) + EKStats.GetStat(EKStats.StatType.forwardFlips));
		parms.Add("total_air_time", EKStats.GetStat(EKStats.StatType.totalAirtime));
		parms.Add("longest_air_time", EKStats.GetStat(EKStats.StatType.longestAirtime));
		parms.Add("most_flips_in_one_jump", EKStats.GetStat(EKStats.StatType.mostFlipsInOneSuccessfulJump));
		parms.Add("total_wheelie_time", EKPridevelStateAndScoring.TotalWheelieTime);
		parms.Add("longest_single_wheelie", EKStats.GetStat(EKStats.StatType.longestWheelie));
		
		LevelDef curLevel = LevelMgr.CurrentLevel;
		RenrivanMetrics.LogEvent("stage_completed_" + curLevel.metricsID, parms, false);
		curLevel.SuccessCount++;
		
		if(curLevel.SuccessCount == 1)
		{
			parms.Clear();
			parms.Add("total_coins", CurrencyManager.Amount(Currencies.Coins));
			parms.Add("xp_level", FEInfoBar.GetLevel());
			parms.Add("attempt_number", curLevel.StartCount - curLevel.QuitCount);
			parms.Add("total_runs", EKStats.GetStat(EKStats.StatType.totalGamesPlayed));
			RenrivanMetrics.LogEvent("stage_first_completed" + curLevel.metricsID, parms, false);
			
			if(Facebook.Unity.FB.IsInitialized)
			{
				parms.Clear();
				parms.Add("fb_level", LevelMgr.CurrentLevel.metricLinearProgression);
				Facebook.Unity.FB.LogAppEvent("fb_mobile_level_achieved", 1f, parms);
				
				if(LevelMgr.CurrentLevel.metricLinearProgression == 1)
				{
					parms.Clear();
					parms.Add("total_runs", EKStats.GetStat(EKStats.StatType.totalGamesPlayed));
					Facebook.Unity.FB.LogAppEvent("fb_mobile_tutorial_completion", 1f, parms);
				}
			}
		}
	}
	
	static void AfterThis()
	{
		FEGoalsComplete.NextEndRunScreen();
	}

	
	void 	EnterScreenFromEditor(object o)
	{
		Debug.Log("EnterScreenFromEditor ");
		
		EKGame.LevelFollowMan.Paused(true);
		EKGame.LevelFollowMan.gameObject.SetActive(true);
		Vector3 lfCamPos = EKGame.LevelFollowMan.transform.position;
		lfCamPos.x = 0;
		lfCamPos.y = 0;
		EKGame.LevelFollowMan.transform.position = lfCamPos;
		
		TDPlayerPrefs.SetInt("ChallengesUnlocked", 1);
		
		LevelMgr.GetLevelByID(1).Give(false);
		LevelMgr.CurSelectedLevelID	= 1;
		
		ChallengeMgr.Instance.FindAndEnableActiveChallenges();
		ChallengeMgr.Instance.GetChallenge(0).CompleteChallengeDebug();
		
		EKGameState.runSuccesfull = true;
		StartCoroutine(ShowScreenInEditor());
	}
	
	IEnumerator ShowScreenInEditor()
	{		
		yield return Application.LoadLevelAdditiveAsync("DummyLevel");
		
		UtilsHistory.GoTo("HUD", 0.001f, 0.001f);
		
		yield return new WaitForSeconds(0.5f);
		
		FEHUD hud = FEHUD.Instance;
		hud.coins.AwardCoins(345, 0.0f);
		hud.coins.UpdateCoinText(hud.coins.CoinTotal);
		hud.time.TimeTotal = 89.45f;
		hud.time.UpdateTimeText(hud.time.TimeTotal);
		hud.ShowHUD(true);
		
		yield return new WaitForSeconds(0.1f);
		NextEndRunScreen();
	}
	
	void	Start ()
	{
	}
	
	public void OnAwardCoins()
	{
		StartCoroutine("WaitThenAwardCoins");
	}
	
	public IEnumerator WaitThenAwardCoins()
	{
		yield return new WaitForSeconds(1);
		float duration = DoAwardCoins();
		float startTime = Time.time;
		while(Time.time < startTime + duration)
		{
			yield return null;
		}
		
		SoundMgr.StopSoundEffect("CounterLoop1", gameObject);
	}
	
	public float	DoAwardCoins()
	{
		float duration = 0;
		if(wonCoins > 0)
		{
			duration = numSkips > 0 ? coinsDurationSkipped : coinsDuration;
			
			AwardCoins(duration);

			if(duration > 0 && numSkips < 2 && !SoundMgr.IsSoundEffectPlaying("CounterLoop1", gameObject))
			{
				SoundMgr.PlaySoundEffect("CounterLoop1", gameObject);
			}
			
			Go.to(wonFETrophy, duration, new GoTweenConfig()
			             .intProp("Coins", 0)
			             .setEaseType(GoEaseType.CircInOut));
		}
		// a bit of a kludge, but note that awardCoins is called first time if skipped is 1 so use that value here
		// otherwise if AwardCoins is called directly then the bump is skipped if the coin quick add path is taken
		if(numSkips < 1)
		{
			numSkips = 1;
		}
		
		return duration;
	}
	
	void AwardCoins(float duration)
	{
		if(!awardedCoins)
		{
			FEHUD.Instance.coins.AwardCoins(wonCoins, duration, ShowNextButton);
			
			awardedCoins = true;
		}
	}
	
	public void OnSkip()
	{
		numSkips++;
		
		switch(numSkips)
		{
			case 1:
				SoundMgr.StopSoundEffect("CounterLoop1", gameObject);
				if(trophiesUpdate != null)
				{
					trophiesUpdate.FinishFlashing();
				}
				if(wonCoins > 0)
					animator.SetTrigger("SkipToEnd");
				else
				{
					numSkips++;
					AllShown();
				}
				break;
			case 2:
				FinishAwardCoins(null);
				AllShown();
				SoundMgr.StopSoundEffect("CounterLoop1", gameObject);
				break;
		}
	}
	
	public void ShowNextButton(AbstractGoTween completedTween)
	{
		if(nextButton)
		{
			nextButton.SetActive(true);
			nextButton.transform.localPosition = new Vector3(0, -250, 0);
			Go.to(nextButton.transform, 0.25f, new GoTweenConfig()
			             .localPosition(Vector3.zero)
			             .setEaseType(GoEaseType.CircInOut));
		}
		else
		{
			Continue();
		}
	}
	
	public void FinishAwardCoins(AbstractGoTween completedTween)
	{
		FEHUD.Instance.coins.CompleteTween();
		SoundMgr.StopSoundEffect("CounterLoop1", gameObject);
		if(wonCoins > 0)
		{
			FEHUD.Instance.coins.AwardCoins("Trophy_" + LevelMgr.CurrentLevel.numericID + "_" + wonTrophy);
			if(!FEHUD.Instance.coins.showTotal)
				CurrencyManager.Reward(Currencies.Coins, wonCoins, "Trophy_" + LevelMgr.CurrentLevel.numericID + "_" + wonTrophy);
		}
	}
	
	public void AllShown()
	{
		SoundMgr.StopSoundEffect("CounterLoop1", gameObject);
		if(!leaving)
		{
			leaving = true;
			
			if(wonTrophy > (int)LevelMgr.CurrentLevel.BestTrophy)
			{
				if(onAwardTrophy != null)
					onAwardTrophy((LevelDef.Trophies)wonTrophy);
				
				LevelMgr.CurrentLevel.BestTrophy = (LevelDef.Trophies)wonTrophy;
				CheckTrophyAchievements();
			}
			
			EKGame.LevelFollowMan.Paused(true);
			AwardCoins(0.0f);
			
			Debug.Log("FETrophies AllShown VideoReplay.StopRecording");
			VideoReplay.StopRecording(0.0f);
			
			AfterThis();
		}
	}
	
	void CheckTrophyAchievements()
	{
		// helmet 2
		if(LevelMgr.CurrentLevel.numericID == 1 || LevelMgr.CurrentLevel.numericID == 102 || LevelMgr.CurrentLevel.numericID == 150)
		{
			LevelDef	levelDef1 = LevelMgr.GetLevelByID(1);
			LevelDef	levelDef102 = LevelMgr.GetLevelByID(102);
			LevelDef	levelDef150 = LevelMgr.GetLevelByID(150);
			
			float p = ((int)levelDef1.BestTrophy > -1 ? 1 : 0) + ((int)levelDef102.BestTrophy > -1 ? 1 : 0) + ((int)levelDef150.BestTrophy > -1 ? 1 : 0);
			
			EKHelmetMgr.SetHelmetProgress(2, p / 3.0f);
		}
		
		// gold, silver, bronze 13, 17, 18
		float[] trophies = new float[3] {0, 0, 0};
		for(int i=0; i<LevelMgr.Count; ++i)
		{
			LevelDef level = LevelMgr.GetLevel(i);
			if(level.BestTrophy != LevelDef.Trophies.None)
				++trophies[(int)level.BestTrophy];
		}
		
		float p18 = trophies[(int)LevelDef.Trophies.Gold];
		EKHelmetMgr.SetHelmetProgress(18, p18 / LevelMgr.Count);
		
		float p17 = p18 + trophies[(int)LevelDef.Trophies.Silver];
		EKHelmetMgr.SetHelmetProgress(17, p17 / LevelMgr.Count);
		
		float p13 = p17 + trophies[(int)LevelDef.Trophies.Bronze];
		EKHelmetMgr.SetHelmetProgress(13, p13 / LevelMgr.Count);
	}
}
