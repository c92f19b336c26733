/*
 * Runs the level selection screen, where each page is either a top-level level or a parent level's
 * sub-levels plus the parent itself. OnEnter builds the sorted page list, picks a start page and
 * then runs one of three paths: the one-off intro unlock, a chain of new-level unlock animations,
 * or plain browsing. As the pager scrolls, SetScrollPosDelegate blends the current and
 * neighbouring level, and UpdateNextStatus fades the Play, Next and Upgrade buttons and decides
 * what OnPlay will do. The shared fields level, canPlay, upgradeRequired and forceUnlockID carry
 * that state between scrolling, the coroutines and the button handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class FELevels : MonoBehaviour {

	public Sprite LevelUnloaded;
	public Sprite LevelLoading;
	public UIPages pages;
	public GameObject disableInput;
	public GameObject disableInput2;
	LevelDef level;
	List<LevelDef> levels;
	public GameObject showHidePlayButton;
	public GameObject showBestTime;
	public UIText textBestTime;
	public UIPulsateColor pulseSelect;
	public UIText nextButtonText;
	public UIPulsateColor playCol;
	public UIPulsateColor nextCol;
	public UIPulsateColor purchaseCol;
	public UIText purchasePriceText;
	public UIText purchaseActionText;
	public UIText purchaseGenericText;
	public UIImagePro purchaseIcon;
	public UIText purchaseIconText;
	public Sprite spannerIcon;
	public UIColor unlockCol;
	/// <summary>
	/// Unlock animation progress; the ForceUnlock property forwards it to the pages as 1 minus this
	/// value, so 1 shows the level fully unlocked.
	/// </summary>
	[System.NonSerialized]
	public float forceUnlock = 0;
	[System.NonSerialized]
    public int forceUnlockID = -1;
	
	/// <summary>
	/// Action the main button offers for a level, worked out by GetContinue.
	/// </summary>
	enum Continues {
		None,
		Next,
		Play,
		Upgrade
	}
	
	public LevelDef ParentLevel {
		get {
			return parentLevel;
		}
	}
	
	bool canPlay;
	Animator anim;
	Button startBtn;
	CurrencyItem upgradeRequired;

	public Color tintCol;
	public AnimationCurve tintGradient;

	
	[TooltipAttribute("The sprites to use on the posters for bronze, silver and gold")]
	public Sprite[] trophySprites;
	public Image poster;
	public GameObject[] debugPlayBtns;
	
	/// <summary>
	/// Tint alpha comes from the curve at the absolute offset, so pages on either side of the
	/// centre fade the same way.
	/// </summary>
	public Color GetTint(float pos)
	{
		pos = Mathf.Abs(pos);
		tintGradient.Evaluate(pos);
		tintCol.a = tintGradient.Evaluate(pos);
		return tintCol;
	}
	
	void Awake()
	{
		anim = GetComponent<Animator>();
		startBtn = pulseSelect.GetComponent<Button>();
	}
	
	/// <summary>
	/// At top level, a sub-level's ID is swapped for its parent's, so selecting a sub-level lands
	/// on the parent's page. An ID with no page gives page 0.
	/// </summary>
	int FindPage(int id)
	{
		if (parentLevel == null)
		{
			LevelDef level = LevelMgr.GetLevelByID(id);
			if (level != null)
			{
				level = level.Parent;
				if (level != null)
					id = level.numericID;
			}
		}
		
		for (int i = 0; i < levels.Count; i++)
		{
			if (levels[i].numericID == id)
				return i;
		}
		return 0;
	}
	
	bool showingNewLevels;
	int levelUnlockNum;
	LevelDef parentLevel;

	void OnEnter(object parentLevelO)
	{
		// Debug play buttons are shown only when the all-helmets-unlocked debug flag is set.
		if (debugPlayBtns != null && debugPlayBtns.Length > 0)
		{
			bool show = EKHelmetMgr.UnlockedAllHelmetsDebug;
			for (int i = 0; i < debugPlayBtns.Length; i++)
				debugPlayBtns[i].SetActive(show);
		}

		parentLevel = parentLevelO as LevelDef;
		
		levels = new List<LevelDef>();
		
		if (SoundMgr.currentMusicPiece != "Menu3Loop")
			SoundMgr.MusicPlayer("Menu3Loop", false);

		// Go through all levels, finding leafs which match parent level
		for (int i = 0; i < UtilsMonoSceneSingleton<LevelMgr>.Instance.Levels.Count; i++)
		{
			LevelDef l = UtilsMonoSceneSingleton<LevelMgr>.Instance.Levels[i];

			// At top level parentLevel is null, so this keeps levels whose transform parent has no
			// LevelDef.
			LevelDef par = l.transform.parent.GetComponent<LevelDef>();
			if (par == parentLevel)
				levels.Add(l);
		}
		
		AnimatedBtn(pulseSelect, false);
		
		if (parentLevel != null)
		{
			// In sub-level mode the parent is also a page. GetContinue and OnPlay treat it as
			// playable rather than as a way into its children.
			levels.Add(parentLevel);
			if (poster != null)
				poster.sprite = parentLevel.poster;
			// The select button pulses until a level has been loaded from the sub-level screen
			// once (set in OnPlay).
			if (TDPlayerPrefs.GetInt("UsedSubLevelSelect", 0) == 0)
			{
				AnimatedBtn(pulseSelect, true);
			}
		}
		
		// Page order comes from LevelDef's own comparison.
		levels.Sort();
		
		pages.userData = this;
		pages.numPages = levels.Count;
		
		int startPage = FindPage(LevelMgr.CurSelectedLevelID);

		// Gives 1 when the stored count is even and 0 when it is odd, and the count is then
		// bumped. Example: 0 gives (1+0)&1 = 1, so the intro runs and 1 is stored; next time
		// (1+1)&1 = 0.
		forceUnlock = (1 + TDPlayerPrefs.GetInt("ShowIntroLevel", 0)) & 0x01;
		if (forceUnlock == 1) {
			TDPlayerPrefs.SetInt("ShowIntroLevel", TDPlayerPrefs.GetInt("ShowIntroLevel", 0) + 1);
			AnimatedBtn(pulseSelect, true);
		}

		forceUnlockID = -1;
		// Input blockers stay up for the whole intro and are cleared by ShowIntroLevel.
		disableInput.SetActive(forceUnlock > 0);
		disableInput2.SetActive(forceUnlock > 0);
		showingNewLevels = false;
		if (forceUnlock > 0) {
			forceUnlockID = 9;
			startPage = FindPage(forceUnlockID);
			StartCoroutine(ShowIntroLevel());
			anim.SetBool("IntroShow", false);
			anim.SetBool("IntroShown", false);
			// With a joystick, the start button stays disabled until Update sees canPlay.
			if (UIDefaultButton.haveJoystick)
				startBtn.interactable = false;
		} else {
			// Levels given but not yet rewarded are animated one after another by ShowNewLevel.
			forceUnlockID = GetNextUnAwardedLevel();
			if (forceUnlockID != -1) {
				ForceUnlock = 0;
				showingNewLevels = true;
				levelUnlockNum = 0;
				StartCoroutine(ShowNewLevel());
			} else {
				LevelDef def = LevelMgr.GetLevelByID(LevelMgr.CurSelectedLevelID);
				// A selected ID from outside this sub-level list is ignored. If there is no usable
				// selection, the last unlocked page is chosen by scanning from the end.
				if (parentLevel != null && !levels.Contains(def))
					def = null;
				if (def == null || !def.Owned) {
					for (int i = levels.Count - 1; i >= 0; --i) {
						if (!levels[i].Locked) {
							LevelMgr.CurSelectedLevelID = levels[i].numericID;
							break;
						}
					}
					startPage = FindPage(LevelMgr.CurSelectedLevelID);
				}
			}
			anim.SetBool("IntroShow", false);
			anim.SetBool("IntroShown", true);
		}
		
		level = GetLevel(startPage);
		pages.SetScrollPos(startPage, true);
		// OnLeave removes this handler, which keeps it from being added twice on re-entry.
		pages.onSetScrollPos += SetScrollPosDelegate;
		pages.ResendOnSetUpPage();
		// Runs the scroll handler once by hand so buttons and best time match the start page
		// before any scrolling.
		SetScrollPosDelegate(pages, pages.curPage);
		
		UpdateNextStatus(level, 0);
	}

	void OnLeave()
	{
		showingNewLevels = false;
		pages.onSetScrollPos -= SetScrollPosDelegate;
	}
	
	Continues GetContinue(LevelDef level)
	{
		if (level.Owned)
		{
			// A parent level offers Next into its children, except on its own sub-level screen.
			if (level.HasChildLevels && level != parentLevel)
				return Continues.Next;
				
			if (level.Locked)
			{
				// Without an upgrade button, a locked level offers nothing.
				if (purchaseCol != null)
					return Continues.Upgrade;
				else
					return Continues.None;
			}
			else
			{
				return Continues.Play;
			}
		}
		return Continues.None;
	}
	
	void Update()
	{
		// During the new-level chain the ForceUnlock tween moves the play button, so it is
		// repositioned every frame.
		if (showingNewLevels && level.numericID == forceUnlockID) {
			UpdateNextStatus(level, 0);
		}

		if (!startBtn.interactable && canPlay) {
			startBtn.interactable = true;
		}
	}

	public void UpdateBestTime(LevelDef nextLevel, float ratio)
	{
		if (showBestTime == null)
			return;

		float cur = level.BestTime;
		float next = nextLevel.BestTime;
		float showTime = cur;

		// Past halfway the neighbour's time is shown when it has one. Before halfway the
		// neighbour's time is shown only if the current level has none.
		if (ratio > 0.5f)
		{
			if (next != 0)
				showTime = next;
		}
		else
		{
			if (cur == 0 && next != 0)
				showTime = next;
		}

		// 0 keeps the panel in place and 1 hides it 250 units down; the value blends between the
		// two levels' states by scroll ratio.
		float yPos = Mathf.Lerp((cur == 0) ? 1 : 0, (next == 0) ? 1 : 0, ratio);

		textBestTime.Text = Formatter.FormatTime(showTime);
		
		if (showingNewLevels)
			yPos = 1;

		RectTransform rect = showBestTime.transform as RectTransform;
		Vector2 pos = rect.anchoredPosition;
		pos.y = yPos * -250;
		rect.anchoredPosition = pos;
	}

	/// <summary>
	/// Fades the buttons between the current level (ratio 0) and nextLevel (ratio 1), and sets
	/// canPlay and upgradeRequired for OnPlay.
	/// </summary>
	public void UpdateNextStatus(LevelDef nextLevel, float ratio)
	{
		UpdateBestTime(nextLevel, ratio);

		Continues continueCur = GetContinue(level);
		Continues continueNext = GetContinue(nextLevel);
		
		Continues continueActual = continueCur;
		float col = 0;

		if (ratio > 0.5f)
		{
			if (continueNext != Continues.None)
			{
				col = Extensions.Clamp((ratio) * 2 - 1, 0, 1);
				continueActual = continueNext;
			}
		}
		else
		{
			if (continueCur == Continues.None && continueNext != Continues.None)
			{
				continueActual = continueNext;
			}
			else
			{
				col = Extensions.Clamp(1 - ratio * 2, 0, 1);
			}
		}

		// The button stays at full strength when both levels offer the same action, when either
		// offers none, or when there is no real neighbour.
		if (continueCur == continueNext || continueCur == Continues.None || continueNext == Continues.None || level == nextLevel) {
			col = 1;
		}
		
		if (playCol)
		{
			float colCalc = (continueActual == Continues.Play) ? col : 0.0f;
			playCol.color1 = UtilsColor.ReplaceAlpha(playCol.color1, colCalc);
			playCol.color0 = UtilsColor.ReplaceAlpha(playCol.color0, 0.5f * colCalc);
			playCol.SetColors();
		}

		if (nextCol)
		{
			float colCalc = (continueActual == Continues.Next) ? col : 0.0f;
			nextCol.color1 = UtilsColor.ReplaceAlpha(nextCol.color1, colCalc);
			nextCol.color0 = UtilsColor.ReplaceAlpha(nextCol.color0, 0.5f * colCalc);
			nextCol.SetColors();
		}

		// Cleared each time, so OnPlay only sees the requirement for the level currently shown.
		upgradeRequired = null;
		if (purchaseCol)
		{
			float colCalc = (continueActual == Continues.Upgrade) ? col : 0.0f;
			purchaseCol.color1 = UtilsColor.ReplaceAlpha(purchaseCol.color1, colCalc);
			purchaseCol.color0 = UtilsColor.ReplaceAlpha(purchaseCol.color0, 0.5f * colCalc);
			purchaseCol.SetColors();

			if (continueActual == Continues.Upgrade)
			{
				EKBikeDef checkBike = EKBikeMgr.SelectedBike;

				// Walks the bike chain from the selected bike. An owned next bike that reaches the
				// level is used. An unowned next bike is used next unless its first stats already
				// go past the level; then the current bike's upgrade is used if that bike can unlock
				// the level, or the walk moves on. At the end of the chain the last bike's upgrade
				// is used.
				while (upgradeRequired == null)
				{
					EKBikeUpgrade thisLevelUpgrade = checkBike.UpgradeItem() as EKBikeUpgrade;
					EKBikeDef nextBike = checkBike.Next;

					if (nextBike != null)
					{
						if (nextBike.Owned)
						{
							if (level.unlockLevel <= nextBike.curStats.unlocksLevel)
							{
								upgradeRequired = nextBike;
							}
							else
							{
								checkBike = nextBike;
								upgradeRequired = null;
							}
						}
						else
						{
							if (nextBike.levelStats[0].unlocksLevel <= level.unlockLevel)
							{
								upgradeRequired = nextBike;
							}
							else if (checkBike.CanBikeUnlockLevel(level))
							{
								upgradeRequired = thisLevelUpgrade;
							}
							else
							{
								checkBike = nextBike;
								upgradeRequired = null;
							}
						}
					}
					else
					{
						// No more bikes, use the last one with the available upgrades
						upgradeRequired = thisLevelUpgrade;
					}
				}

				if (upgradeRequired != null)
				{
					bool showTextBox = false;
					
					purchaseGenericText.gameObject.SetActive(false);
					purchasePriceText.gameObject.SetActive(showTextBox);
					purchaseIcon.gameObject.SetActive(false);
					if (showTextBox == false)
					{
						purchaseIcon.gameObject.SetActive(true);
						// Owned means the answer is to switch bikes, so the icon is that bike's
						// info bar icon.
						if (upgradeRequired.Owned)
						{
							purchaseIconText.Text = string.Format(Language.Get("ButtonUseBike"), upgradeRequired.Name);
							EKBikeDef bike = upgradeRequired as EKBikeDef;
							purchaseIcon.sprite = bike.infoBarIcon;
						}
						else
						{
							purchaseIcon.sprite = spannerIcon;
							if (upgradeRequired is EKBikeUpgrade)
							{
								purchaseIconText.Text = Language.Get("ButtonRequired");
							}
							else
							{
								EKBikeDef bike = upgradeRequired as EKBikeDef;
								if (bike != null)
									purchaseIcon.sprite = bike.tilteBarSprite;
								purchaseIconText.Text = Language.Get("ButtonRequired");
							}
						}
					
					} else {
					
						purchasePriceText.Text = upgradeRequired.Formatted(null);
							
						if (upgradeRequired is EKBikeUpgrade) {
							purchaseActionText.Text = Language.Get("ButtonPowerUp");
						} else {
							purchaseActionText.Text = Language.Get("ButtonNewBike");
						}

					}
				}
			}
		}

		// During new-level unlocks the button slides in as ForceUnlock nears 1: (1-F)^8 falls fast
		// near the end.
		float yPos;
		if (showingNewLevels) {
			yPos = Mathf.Pow(1-ForceUnlock, 8);
		} else {
			yPos = Mathf.Lerp((continueCur == Continues.None) ? 1 : 0, (continueNext == Continues.None) ? 1 : 0, ratio);
		}
		Vector2 v2Pos = Vector2.zero;
		v2Pos.y = yPos * -250;
		(showHidePlayButton.transform as RectTransform).anchoredPosition = v2Pos;

		// At top level owning a parent level is enough, so locked parents can still be opened.
		// Other levels, and levels inside a parent, must also be unlocked.
		if (parentLevel == null)
		{
			canPlay = level.Owned && (!level.Locked || level.HasChildLevels);
		}
		else
		{
			canPlay = !level.Locked;
		}
	}

	/// <summary>
	/// Splits a fractional page into the nearest page and the neighbour in the scroll direction.
	/// Example: 2.3 gives 2 and 3 with ratio 0.3. 2.7 rounds to 3, and since 3 &gt; 2.7 the
	/// neighbour is 2, again with ratio 0.3.
	/// </summary>
	void SetScrollPosDelegate(UIPages pages, float page)
	{
		int pageLeft = Extensions.Clamp(Mathf.RoundToInt(page), 0, pages.numPages - 1);
		int pageRight = pageLeft - 1;
		if (pageLeft <= page)
			pageRight = pageLeft + 1;

		pageRight = Extensions.Clamp(pageRight, 0, pages.numPages - 1);
		
		
		level = GetLevel(pageLeft);
		LevelDef nextLevel = GetLevel(pageRight);
		
		float ratio = Mathf.Abs(page - pageLeft);
		
		// Only inside a parent does scrolling change the selection; at top level it is changed on
		// play or entry.
		if (parentLevel != null)
			LevelMgr.CurSelectedLevelID = level.numericID;
				
		UpdateNextStatus(nextLevel, ratio);
		
		for (int i = 0; i < pages.pages.Count; ++i)
		{
			if (pages.pages[i].activeSelf) {
				FELevelPage cur = pages.pages[i].GetComponent<FELevelPage>();
				cur.UpdateColor(ratio);
			}
		}
	}
	
	public LevelDef GetLevel(int pageNum)
	{
		return levels[pageNum];
	}
	
	/// <summary>
	/// The three bike buttons set the level's default bike for a trophy tier and force canPlay, so
	/// the lock check is skipped.
	/// </summary>
	public void OnPlayGoldBike()
	{
		UtilsMonoSceneSingleton<EKBikeMgr>.Instance.SetDefaultBikeForLevel(level, LevelDef.Trophies.Gold);
		canPlay = true;
		OnPlay();
	}
	
	public void OnPlaySilverBike()
	{
		UtilsMonoSceneSingleton<EKBikeMgr>.Instance.SetDefaultBikeForLevel(level, LevelDef.Trophies.Silver);
		canPlay = true;
		OnPlay();
	}
	
	public void OnPlayDefaultBike()
	{
		UtilsMonoSceneSingleton<EKBikeMgr>.Instance.SetDefaultBikeForLevel(level, LevelDef.Trophies.Bronze);
		canPlay = true;
		OnPlay();
	}

	/// <summary>
	/// When playable, a parent opens its sub-level screen and any other level loads, recording the
	/// selected bike. Otherwise a dialog offers an upgrade, a bike change or the lock reason,
	/// depending on upgradeRequired.
	/// </summary>
	public void OnPlay()
	{
		EKBikeDef bikeUnlockLevel = null;

		if (!canPlay && upgradeRequired != null)
		{
			if (upgradeRequired.Owned)
			{
				bikeUnlockLevel = upgradeRequired as EKBikeDef;
			}
		}
		
		if (canPlay) {
			SoundMgr.PlayButtonSound("GeneralButton");
			if (level.transform.childCount > 0 && level != parentLevel) {
				UtilsHistory.GoTo("SubLevels", UtilsHistory.DefaultDelayInEnteringScene, UtilsHistory.DefaultDelayInHidingFromScene, level);
			} else {
				SoundMgr.MusicPlayer("StopMusic", false);
				SoundMgr.PlayStinger("StingerLoad", true);
				// At top level scrolling leaves the selection alone, so playing a group without days
				// selects it here.
				LevelMgr.CurSelectedLevelID = level.numericID;
				EKBikeMgr.UsedBikeID = EKBikeMgr.SelectedBikeID;
				UtilsHistory.GoTo("LoadingLevel");
				SoundMgr.currentEngineAudio = SoundMgr.LoadAudioPrefab(EKBikeMgr.SelectedBike.engineAudio);
				TDPlayerPrefs.SetInt("UsedSubLevelSelect", 1);
			}
		} else {
			if (upgradeRequired) {
				if (upgradeRequired is EKBikeUpgrade) {
					string question;
					if (FESetup.FreeUpgradeAvailable())
						question = Language.Get("FreeUpgradeText");
					else
						question = Language.Get("PaidUpgradeText");
					UIQuestionCharacter.Ask(question, Language.Get("ButtonUpgrade"), UIQuestionCharacter.ButtonIcon.upgrade, GoToUpgrade, UIQuestionCharacter.Character.mechanic);
				} else {
					if (upgradeRequired.Owned) {
						UIQuestionCharacter.Ask(string.Format(Language.Get("ChangeBikeText"), bikeUnlockLevel.Name),
											Language.Get("ButtonOk"), UIQuestionCharacter.ButtonIcon.none, GoToBike,
											UIQuestionCharacter.Character.mechanic);
					}
					else
					{
						// Only have this case because "Required" text seems to be too complicated on scene, so we just check the chain
						UIQuestionCharacter.Ask(Language.Get("UpgradeBikeText"),
											Language.Get("ButtonOk"), UIQuestionCharacter.ButtonIcon.none, GoToBike,
											UIQuestionCharacter.Character.mechanic);
					}
				}
			} else {
				UIQuestionCharacter.Ask(level.LockReason, Language.Get("ButtonOk"), UIQuestionCharacter.ButtonIcon.none, null, UIQuestionCharacter.Character.mechanic);
			}
		}
	}
		
	/// <summary>
	/// A stored FreeUpgrade value (anything but -1) is overwritten with the current bike's ID and
	/// the upgrade is forced. Without one, the upgrade screen is only shown.
	/// </summary>
	public void GoToUpgrade(int answer)
	{
		if (TDPlayerPrefs.GetInt("FreeUpgrade", -1) != -1) {
			EKBikeDef b = EKGame.Pridevel.Bike.bikeDef;
			TDPlayerPrefs.SetInt("FreeUpgrade", b.numericID, TDPlayerPrefsSyncType.MostRecent);
			FESetup.forceUpgrade = true;
		} else {
			FESetup.showUpgrade = true;
		}
		FESetup.skipOnBack = true;
		UtilsHistory.GoTo("Setup", (object)null);
	}
	
	public void GoToBike(int answer)
	{
		// Reached only from dialogs opened when upgradeRequired is not an upgrade.
		EKBikeDef bike = upgradeRequired as EKBikeDef;
		if (bike.Owned) {
			UtilsHistory.ResetAndTransitionTo("Main/Setup", new object[] { null, bike }, true);
		} else {
			FESetup.goToLevelAfterBikeUnlock = true;
			UtilsHistory.GoTo("BikeInfo", (object)bike);
		}
	}
	
	/// <summary>
	/// Plays at once only if the item just bought is the required one and is now owned. Otherwise
	/// it shows the selected level's lock reason.
	/// </summary>
	void UpgradeMaybeDone(CurrencyItem item)
	{
		if (item == upgradeRequired && item.Owned)
		{
			canPlay = true;
			OnPlay();
		}
		else
		{
			LevelDef level = LevelMgr.GetLevelByID(LevelMgr.CurSelectedLevelID);
			UIQuestionCharacter.Ask(level.LockReason, Language.Get("ButtonOk"), UIQuestionCharacter.ButtonIcon.none, null, UIQuestionCharacter.Character.mechanic);
		}
	}

	// Upgrade things could change
	void OnFinishBuy(CurrencyItem item)
	{
		UpdateNextStatus(level, 0);
		pages.ResendOnSetUpPage();
	}
	
	
	/// <summary>
	/// Timing and presentation settings for the first-time unlock played by ShowIntroLevel.
	/// </summary>
	[System.Serializable]
	public struct Intro
	{
		public int outfitID;
		public int helmetID;
		public float showAsUnlockedDuration;
		public float doUnlockDuartion;
		public float delayBeforeScrolling;
		public Transform changeSortingOrderOn;
		public int newSortingOrder;
		public UIPulsateColor pulsateNext;
	}
	public Intro intro;
	
	/// <summary>
	/// Waits, lifts the chosen transform in sibling order, tweens ForceUnlock from 1 to near 0,
	/// restores the order, scrolls to the first page and then releases input.
	/// </summary>
	IEnumerator ShowIntroLevel() {
		yield return new WaitForSeconds(intro.showAsUnlockedDuration);
		int origSortingOrder = 0;
		if (intro.changeSortingOrderOn) {
			origSortingOrder = intro.changeSortingOrderOn.GetSiblingIndex();
			intro.changeSortingOrderOn.SetSiblingIndex(intro.newSortingOrder);
		}

		SoundMgr.PlayStinger("Woosh", true);

		Go.to(this, intro.doUnlockDuartion, new GoTweenConfig().floatProp("ForceUnlock", 0.001f));
		yield return new WaitForSeconds(intro.doUnlockDuartion);
		SoundMgr.PlayStinger("Thud", true);

		yield return new WaitForSeconds(intro.delayBeforeScrolling);
		
		if (intro.changeSortingOrderOn) {
			intro.changeSortingOrderOn.SetSiblingIndex(origSortingOrder);
		}
		
		pages.ScrollTo(0);
		
		yield return new WaitForSeconds(0.25f);
		
		ForceUnlock = 0;
		disableInput.SetActive(false);
		disableInput2.SetActive(false);
		forceUnlockID = -1;
		anim.SetBool("IntroShow", true);
	}

	/// <summary>
	/// Each later unlock in a chain is quicker. Example: 0.8 for the first, 0.7 for the third, and
	/// a floor of 0.45 from the eighth on.
	/// </summary>
	float GetUnlockTime() 
	{
		float baseTime = 0.8f - levelUnlockNum*0.05f;
		if (baseTime < 0.45f)
			baseTime = 0.45f;
		return baseTime;
	}
	
	/// <summary>
	/// Scrolls to the level, tweens ForceUnlock up, and marks the level Rewarded so
	/// GetNextUnAwardedLevel moves on. It then starts itself again for the next level. The first
	/// unlock waits longer.
	/// </summary>
	IEnumerator ShowNewLevel() {
		if (levelUnlockNum == 0)
			yield return new WaitForSeconds(0.6f);
		pages.ScrollTo(FindPage(forceUnlockID));
		if (levelUnlockNum == 0) {
			yield return new WaitForSeconds(0.8f);
		} else {
			yield return new WaitForSeconds(0.3f);
		}
		
		Go.to(this, GetUnlockTime(), new GoTweenConfig().floatProp("ForceUnlock", 0.999f));
		SoundMgr.PlayStinger("Woosh", true);
		yield return new WaitForSeconds(GetUnlockTime());
		// Set to 1 straight after the tween so the pages end fully unlocked even if the tween
		// stopped at 0.999.
		ForceUnlock = 1;
		disableInput.SetActive(false);
		disableInput2.SetActive(false);
		LevelDef lev = LevelMgr.GetLevelByID(forceUnlockID);
		if (lev != null) {
			lev.NewState = LevelDef.NewStates.Rewarded;
		}
		forceUnlockID = -1;
		anim.SetBool("IntroShow", true);
		
		forceUnlockID = GetNextUnAwardedLevel();
		ForceUnlock = 0;
		if (forceUnlockID != -1)
		{
			levelUnlockNum++;
			StartCoroutine(ShowNewLevel());
			
		}
		else
		{
			showingNewLevels = false;
			UpdateNextStatus(level, 0);
			
		}
	}
	
	/// <summary>
	/// Each set pushes the new alpha to every page, so tweening this property by name animates all
	/// the pages.
	/// </summary>
	public float ForceUnlock
	{
		get { return forceUnlock; }
		set {
			forceUnlock = value;
			for (int i = 0; i < pages.pages.Count; ++i)
			{
				FELevelPage cur = pages.pages[i].GetComponent<FELevelPage>();
				if (cur != null)
				{
                    cur.UpdateAlpha(1 - value, forceUnlockID);
				}
			}
		}
	}
	
	/// <summary>
	/// Scans from the end, so the last page with a given-but-unrewarded owned level is animated
	/// first.
	/// </summary>
	int GetNextUnAwardedLevel()
	{
		for (int i = levels.Count - 1; i >= 0; --i)
		{
			if (levels[i] != null && levels[i].NewState == LevelDef.NewStates.Given && levels[i].Owned)
			{
				return levels[i].numericID;
			}
		}
		return -1;
	}
	
	public bool IsInForceUnlockList(int levelID)
	{
		if (levelID == forceUnlockID)
			return true;
		for (int i = 0; i < levels.Count; ++i)
		{
			if (levels[i] != null && levels[i].NewState == LevelDef.NewStates.Given && levels[i].Owned)
			{
				if (levels[i].numericID == levelID)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// With a joystick the button never pulses, which keeps the default-button highlight clear.
	/// </summary>
	void AnimatedBtn(UIPulsateColor btn, bool animate)
	{
		if (!UIDefaultButton.haveJoystick)
			btn.Animating = animate;
	}
	
	public void ShowDayLeaderboard()
	{
		LevelDef level = LevelMgr.GetLevelByID(LevelMgr.CurSelectedLevelID);
		if (level) {
			UniSocialLeaderboardCombined leaderboard = UniSocialLeaderboardCombined.GetLeaderboard(level.LeaderboardID);
			leaderboard.Show();
		}
	}
}
