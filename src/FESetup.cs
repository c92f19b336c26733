/*
 * Runs the bike-selection screen: it builds one display rider per bike side by side, and a
 * horizontal pager moves the bike camera across them. The screen framework calls OnEnter, OnLeave,
 * OnLoseFocus and OnGainFocus, and the static flags set before entry decide which special mode
 * runs: a forced or shown upgrade popup, the unlock animation, a buy reminder, or the first-visit
 * intro. Update drives a timed unlock sequence and a delayed scroll to a requested bike. Every
 * scroll change goes through OnSetScriollPos, which moves the camera, refreshes buttons and the
 * info bar, and fires the static onSetScriollPos event. The selected bike is stored back into
 * EKBikeMgr on leaving.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class FESetup : MonoBehaviour {

	public static bool isOpen = false;
	public static bool forceUpgrade = false;
	public static bool showUpgrade = false;
	public static bool skipOnBack = false;
	public static bool showUnlockBike = false;
	/// <summary>
	/// Last instance to run Awake. Static helpers and other screens reach the live setup screen
	/// through it.
	/// </summary>
	public static FESetup instance;

	public EKBackgroundBarState barsShowUnlockStart;
	public EKBackgroundBarState barsShowUnlockEnd;
	
	public GameObject flames;
	public SpriteRenderer[] sparkles;

	EKRotate bgRotate;

	/// <summary>
	/// 1 while the intro bike is shown fully unlocked, then tweened toward 0 by ShowIntroBike. Set
	/// it through the ForceUnlock property so the page alphas follow.
	/// </summary>
	[System.NonSerialized]  public float forceUnlock = 0;
	public float wheelSpeed = 250.0f;
	[System.NonSerialized]  public int forceUnlockID;
	
	public UIPages pages;
	public Camera bikeCamera;
	UIScreenTransitionCamera bikeCameraTransition;
	public Canvas canvas;

	public GameObject exampleBike;
	public UIPulsateColor pulsateHelmets;
	public UIPulsateColor pulsateOutfits;
	public UIPulsateColor pulsateUpgrade;
	public UIPulsateColor pulsateNext;

	/// <summary>
	/// Elapsed time of the unlock animation in Update. Zero means idle, so OnEnter starts it at
	/// 0.001 rather than 0.
	/// </summary>
	float animateUnlock = 0;
	/// <summary>
	/// Becomes true only once the intro finishes, so the Next button pulses for owned bikes from
	/// then on.
	/// </summary>
	bool shouldPulseNext = false;

	public GraphicRaycaster graphicRaycaster;
	public Button next;
	public Button prev;
	public Button upgradeButton;
	public Button helmetsButton;
	public Button outfitsButton;
	public Button nextButton;


	public UIText continueButtonText;
	public UIText upgradeButtonText;
	public Image upgradeImage;
	public GameObject nextButtonNextIcon;
	public Image nextButtonBuyIcon;
	public Image nextButtonBuyIconShadow;

	public GameObject saveBikeSetupsBtn;
	
	/// <summary>
	/// Display bikes in sorted order. The index here matches the page index used by pages and
	/// SelectedBikeIndex.
	/// </summary>
	[System.NonSerialized]  public List<EKBike> bikes = new List<EKBike>();
	
	private List<EKIxroTro> evels = new List<EKIxroTro>();
	
	private bool initialized;
	
	private Vector3 defaultBikePos = Vector3.zero;
	private Vector3 pageOffset;
	private Vector3 startCamPos;

	/// <summary>
	/// Page seen on the previous scroll callback, handed to UpdateItemAudio. Starts at -1 so the
	/// first callback differs.
	/// </summary>
	private float prevPage = -1f;
	
	public EKShowHideBar showHideBar;

	public static Action<UIPages, float> onSetScriollPos;
	public static bool goingToPopUp;
	Transform selectedBikeObject;
	bool startedFlames;
	/// <summary>
	/// Bike requested through OnEnter data. Update scrolls to it after waitBeforeScroll runs out,
	/// then clears it.
	/// </summary>
	EKBikeDef scrollToBike;
	float waitBeforeScroll;
	public static bool goToLevelAfterBikeUnlock;

	void Awake()
	{
		// Static subscription, removed again in OnDestroy so the static event holds no reference
		// to a destroyed screen.
		FEUpgrade.onUpgradeBike += OnUpgradeBike;
		
		instance = this;
		// Computes bikeOffset now, so GetOffset is ready before Init and AddBikes lay out the
		// bikes.
		SetOffset();
	}
	
	void OnDestroy ()
	{
		FEUpgrade.onUpgradeBike -= OnUpgradeBike;
	}

	void Update ()
	{

		// The delay lets the pager settle after OnEnter before the jump. If no bike matches the
		// requested Id, the request is simply dropped.
		if (scrollToBike != null && waitBeforeScroll > 0) {
			waitBeforeScroll -= Time.deltaTime;
			if (waitBeforeScroll <= 0) {
				for (int i = 0; i < bikes.Count; i++) {
					if (bikes [i].bikeDef.Id == scrollToBike.Id) {
						pages.ScrollTo (i);
					}
				}
				scrollToBike = null;
			}
		}

		// Unlock sequence, with phases laid end to end: wait 0.25 s, spin star slots 2 s, grow the
		// bike 0.5 s, grow the flames 0.25 s, sparkles 4 s, shrink the flames 0.25 s, then finish
		// at about 7.25 s. Each branch subtracts the earlier phase lengths from t. Example:
		// animateUnlock 2.5 gives t 2.25 after the wait, 0.25 after the slots, so the bike scale
		// is 0.5.
		if (animateUnlock != 0)
		{
			animateUnlock += Time.deltaTime;

			float t = animateUnlock;

			float waitTime = 0.25f;
			float extendSlotsTime = 2.0f;
			float showWheelTime = 0.5f;
			float fadeInFlamesTime = 0.25f;
			float doSparklesTime = 4f;
			float restoreSlotsTime = 0.25f;
			float flameOffsetY = -100;

			if (t < waitTime)
			{
				startedFlames = false;
				if (EKBackground.instance.currentBarState != barsShowUnlockStart)
				{
					EKBackground.instance.SetBarPositions(barsShowUnlockStart);
				}
			}
			else
			{
				bgRotate.speed.z = -30;
				
				t -= waitTime;
				if (t < extendSlotsTime)
				{
					EKBackground.instance.manualPulsing = true;
					// Runs from -1 up to 0 while the slot ring turns one full circle.
					EKBackground.instance.pulseStarsTime = t / extendSlotsTime - 1;
					EKBackground.instance.stars[0].transform.parent.localEulerAngles = new Vector3(
						0, 
						0,
						360.0f * t / extendSlotsTime
					);
				}
				else
				{
					t -= extendSlotsTime;
					if (t < showWheelTime)
					{
						EKBackground.instance.manualPulsing = true;
						EKBackground.instance.pulseStarsTime = -t / showWheelTime * 1.6f;
						
						// Re-shows the bike that OnEnter hid when the sequence began, now revealed
						// through the camera crop.
						selectedBikeObject.gameObject.SetActive(true);
						EKBackground.instance.stars[0].transform.parent.localEulerAngles = new Vector3(
							0, 
							0,
							0
						);

						float scale = t / showWheelTime;
						
						SetBikeScale(scale);
					}
					else
					{
						// The guard makes the flame loop start once, not every frame.
						if (!startedFlames)
						{
							startedFlames = true;
							SoundMgr.PlayFlames("FlameLoop");
						}
						
						t -= showWheelTime;

						SetBikeScale(1);
						
						if (t < fadeInFlamesTime)
						{
							flames.SetActive(true);

							flames.transform.localScale = Vector3.one * (t / fadeInFlamesTime);
							flames.transform.localPosition = new Vector3(0, flameOffsetY * (1 - t / fadeInFlamesTime), 0);
						}
						else
						{
							t -= fadeInFlamesTime;
							if (t < doSparklesTime)
							{
								flames.transform.localScale = Vector3.one;
								EKBackground.instance.manualPulsing = false;

								EKBackground.instance.pulseStars = true;
								EKBackground.instance.pulseSpeed = 4f;

								Sparkle(t, doSparklesTime);
							}
							else
							{
								// Sparkle(0, 1) gives every sparkle zero alpha, which hides them
								// all.
								Sparkle(0, 1);
								t -= doSparklesTime;

								EKBackground.instance.pulseStars = false;
								// When a level follows the unlock, the bars and arrows stay
								// hidden, because AfterBikePurchase moves straight to that level.
								if (!goToLevelAfterBikeUnlock) {
									showUnlockBike = false;
									showHideBar.Show (true, false);
									UpdateNextPrev ();
								}

								bgRotate.speed.z = -0.5f;

								if (startedFlames)
								{
									SoundMgr.PlayFlames("StopFlames");
									startedFlames = false;
								}

								if (t < restoreSlotsTime)
								{
									if (EKBackground.instance.currentBarState != barsShowUnlockEnd)
									{
										EKBackground.instance.SetBarPositions(barsShowUnlockEnd);
									}
									
									flames.transform.localPosition = new Vector3(0, flameOffsetY * t / restoreSlotsTime, 0);
									flames.transform.localScale = Vector3.one * (1 - t / restoreSlotsTime);
								}
								else
								{
									
									flames.SetActive(false);
									// Setting this to zero stops the sequence, so input comes back
									// and AfterBikePurchase runs only once.
									animateUnlock = 0;
									UIDisableInput.Enable(true);
									AfterBikePurchase ();
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Screen entry point. The data may be an EKBikeDef to scroll to. The order matters: Init must
	/// build the bikes before the loop positions them, and selectedBikeObject must be set before
	/// the unlock branch hides it.
	/// </summary>
	void OnEnter(object data)
	{
		EKBackground.instance.pulseStars = false;

		bgRotate = EKBackground.instance.GetComponentInChildren<EKRotate> ();

		FEMain.SetupSocialFeatures();

		EKHelmetMgr.UnlockHelmet(1);

		UtilsMonoSceneSingleton<UIToast>.Instance.AllowToast();

		goingToPopUp = false;

		scrollToBike = data as EKBikeDef;
		waitBeforeScroll = 0.3f;
		isOpen = true;

		// In C# + binds tighter than &, so this is (1 + count) & 1. A count of 0 gives 1 and plays
		// the intro, the count then becomes 1, and later entries give 0.
		forceUnlock = 1 + TDPlayerPrefs.GetInt("ShowIntroBike", 0) & 1;
		SoundMgr.MusicPlayer("Menu2Loop", false, 0f);
		if (forceUnlock == 1)
		{
			TDPlayerPrefs.SetInt("ShowIntroBike", TDPlayerPrefs.GetInt("ShowIntroBike", 0) + 1, TDPlayerPrefsSyncType.Largest, 0);
		}
		
		Init();

		UpdateFreeUpgrades();

		int bikeID;

		// Coming back from BikeInfo keeps whichever bike the pager already shows. Otherwise the
		// buy reminder wins, and failing that the selected bike is used, falling back to the used
		// bike if it is not owned.
		if (UtilsHistory.CurrentHistory().name != "BikeInfo")
		{
			if (buyBikeReminder != -1) {
				bikeID = buyBikeReminder;
				UIQuestionCharacter.Ask (string.Format (Language.Get ("ExplainBuyBike2"), EKBikeMgr.GetBikeByID(buyBikeReminder).Name), Language.Get ("ButtonOk"), UIQuestionCharacter.ButtonIcon.none, FinishedBuyBikeReminder, UIQuestionCharacter.Character.mechanic, true, true);
			} else {
				bikeID = EKBikeMgr.SelectedBikeID;

				if (!EKBikeMgr.GetBikeByID (bikeID).Owned) {
					bikeID = EKBikeMgr.UsedBikeID;

					EKBikeMgr.SelectedBikeID = bikeID;
				}
			}
		}
		else
		{
			bikeID = SelectedBike.Id;
		}

		forceUnlockID = -1;
		AnimatedBtn (pulsateNext, false);
		shouldPulseNext = false;

		if (forceUnlock > 0)
		{
			UIDisableInput.Disable();
			// The intro always shows this one fixed bike ID. Setting bikeID as well makes the loop
			// below scroll to it.
			forceUnlockID = bikeID = 32;
			StartCoroutine(ShowIntroBike());
		}

		pages.ResetPages();
		Vector3 nextPos = defaultBikePos;
		// Each pass lays out one bike: it puts the bike one pageOffset further along, applies the
		// intro outfit and helmet to the forced bike or the player's current ones to the rest, and
		// sets the pager to the page of the chosen bike.
		for (int i = 0; i < bikes.Count; i++)
		{
			bikes[i].Pridevel.gameObject.SetActive (false);
			bikes[i].Pridevel.transform.position = Vector3.zero;

			if(bikes[i].bikeDef.Id == forceUnlockID) {
				bikes[i].Pridevel.ChangeOutfit(intro.outfitID);
				bikes[i].Pridevel.Man.ApplyHelmet(EKHelmetMgr.GetHelmet(intro.helmetID));
			} else {
				bikes[i].Pridevel.ChangeOutfit(EKOutfitMgr.CurSelectedOutfitID);
				bikes [i].Pridevel.Man.ApplyHelmet (EKHelmetMgr.CurSelectedHelmet);
			}
			bikes[i].Pridevel.Man.IsInGameBike = false;
			bikes[i].Pridevel.Bike.IsInGameBike = false;
			ApplyBikeLayouts(i);
			
			bikes[i].Pridevel.transform.localPosition = nextPos + (Vector3) bikes[i].bikeDef.shopOffset;
			bikes[i].Pridevel.gameObject.SetActive(true);
			nextPos += pageOffset;
			
			if (bikes[i].bikeDef.Id == bikeID)
			{

				pages.SetScrollPos(i, true);
				selectedBikeObject = bikes[i].transform.parent;

			}
		}
		
		UpdateNextPrev ();

		EnableButtons ();
		
		flames.SetActive(false);

		// A pending upgrade opens the Upgrade popup. Otherwise showUnlockBike starts the Update
		// sequence with the bike cropped to nothing and input disabled until the sequence ends.
		if (forceUpgrade || showUpgrade)
		{
			UtilsHistory.PopUp("Upgrade");
		}
		else if (showUnlockBike)
		{
			SetBikeScale(0);
			animateUnlock = 0.001f;
			
			UIDisableInput.Disable();
			
			selectedBikeObject.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Maps time onto the range 0 to sparkles.Length + 2. Sparkle i shows once that value passes i
	/// + 1.5, with alpha i + 2.5 - value / 1.5 clamped at 0. Example with 3 sparkles over 4 s at t
	/// = 2: value 2.5, sparkle 0 gets alpha about 0.83, and sparkles 1 and 2 stay hidden.
	/// </summary>
	void Sparkle(float time, float duration)
	{
		time = time * (sparkles.Length + 2) / duration;

		Color c = Color.white;
		for (int i = 0; i < sparkles.Length; i++)
		{
			c.a = 0;
			if (time > i + 1.5f)
			{
				c.a = i + 2.5f - time / 1.5f;
				if (c.a < 0) {
					c.a = 0;
				}
			}
			
			sparkles[i].gameObject.SetActive(c.a != 0);

			sparkles[i].transform.localEulerAngles = new Vector3(0, 0, time * 360 / duration);

			sparkles[i].color = c;
			
		}

	}

	/// <summary>
	/// A scale of 1 means no crop, so the bike is fully visible. A scale of 0 crops it away
	/// completely.
	/// </summary>
	void SetBikeScale(float scale)
	{
		bikeCameraTransition.UpdateCrop(1 - scale, Vector3.zero, true, false, false);
	}

	/// <summary>
	/// ID of a bike the player is reminded to buy, or -1 for none. While it is set, OnEnter asks
	/// the question and the arrows stay hidden.
	/// </summary>
	public static int buyBikeReminder = -1;

	void FinishedBuyBikeReminder (int answer)
	{
		OnSelect ();
	}

	public static void ClearBikeReminder()
	{
		if (buyBikeReminder != -1) {

			buyBikeReminder = -1;
		}
	}

	private void EnableButtons()
	{
		pulsateHelmets.SetInteractable(true);
		pulsateOutfits.SetInteractable(true);
		UpdateButtons ();
		AnimatedBtn (pulsateUpgrade, false);
	}
	
	//Control whether the game is interactable or not
	
	void OnLoseFocus()
	{
		// The question overlay leaves the bar and input as they are, so the screen stays live
		// behind the mechanic's dialog.
		if (UtilsHistory.ShowingScene != null && UtilsHistory.ShowingScene.name == "QuestionCharacter")
		{
			return;
		}

		if (!UtilsHistory.WillLeaveCurrentScreen) {
			if (UtilsHistory.ShowingScene == null || UtilsHistory.ShowingScene.name != "Upgrade") {
				showHideBar.Show (false);
			}
		}
		graphicRaycaster.enabled = false;

		UpdateNextPrev();
	}
	
	void OnGainFocus()
	{
		// skipOnBack makes a return to this screen go straight back one more step, unless an
		// upgrade is pending.
		if (!forceUpgrade && !showUpgrade && skipOnBack) {
			skipOnBack = false;
			UtilsHistory.GoBack (0f);
			return;
		}
		EnableButtons ();
		if (forceUpgrade || showUpgrade || buyBikeReminder != -1 || goingToPopUp || showUnlockBike)
		{
			showHideBar.Show(false);
		}
		else
		{
			showHideBar.Show(true);
		}
		
		graphicRaycaster.enabled = true;
		
		UpdateNextPrev();
	}
	
	/// <summary>
	/// Hides the arrows and locks paging in any special mode. Otherwise prev is enabled from page 1
	/// up, and next up to numPages - 2. Example: with 5 pages, curPage 3 enables next, but 3.5 does
	/// not.
	/// </summary>
	void UpdateNextPrev (bool haveFocus = true)
	{
		if (forceUpgrade || showUpgrade || buyBikeReminder != -1 || goingToPopUp || showUnlockBike)
		{
			prev.gameObject.SetActive(false);
			next.gameObject.SetActive(false);
			pages.interactable = false;
		}
		else
		{
			pages.interactable = true;
			if (!prev.gameObject.activeSelf)
			{
				prev.gameObject.SetActive(true);
			}
			if (!next.gameObject.activeSelf)
			{
				next.gameObject.SetActive(true);
			}

			bool shouldEnable = pages.curPage >= 1 && haveFocus;
			if (shouldEnable != prev.interactable)
				prev.interactable = shouldEnable;

			shouldEnable = pages.curPage <= pages.numPages - 2 && haveFocus;
			if (shouldEnable != next.interactable)
				next.interactable = shouldEnable;
		}
	}
	
	/// <summary>
	/// Inspector settings for the first-visit intro: the outfit and helmet shown, the timings, and
	/// a transform that is moved temporarily in sibling order.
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
	}

	public Intro intro;

	/// <summary>
	/// Shows the bike unlocked, tweens ForceUnlock down, plays the sounds, restores the sibling
	/// order, then scrolls to page 0. It waits until the pager lands exactly on page 0 before
	/// giving the bike the player's look and enabling input again.
	/// </summary>
	private IEnumerator ShowIntroBike ()
	{
		yield return new WaitForSeconds(intro.showAsUnlockedDuration);

		int origSortingOrder = intro.changeSortingOrderOn.GetSiblingIndex();
		intro.changeSortingOrderOn.SetSiblingIndex(intro.newSortingOrder);

		SoundMgr.PlayStinger ("Woosh", true);
		
		// Tweens the ForceUnlock property, not the field, so every page gets alpha updates while
		// it moves to 0.001.
		Go.to (this, intro.doUnlockDuartion, new GoTweenConfig().floatProp("ForceUnlock", 0.001f, false));
		yield return new WaitForSeconds(intro.doUnlockDuartion - 0.2f);
		SoundMgr.PlayStinger ("Thud", true);
		
		yield return new WaitForSeconds(intro.delayBeforeScrolling + 0.2f);
		
		intro.changeSortingOrderOn.SetSiblingIndex(origSortingOrder);
		
		pages.ScrollTo(0f);
		yield return new WaitForSeconds (0.25f);

		while (pages.curPage != 0) {
			yield return new WaitForEndOfFrame ();
		}
		
		for (int i = 0; i < bikes.Count; i++) {
			if (bikes[i].bikeDef.Id == forceUnlockID) {
				bikes[i].Pridevel.ChangeOutfit(EKOutfitMgr.CurSelectedOutfitID);
				bikes [i].Pridevel.Man.ApplyHelmet (EKHelmetMgr.CurSelectedHelmet);
				bikes[i].Pridevel.Man.IsInGameBike = false;
				RemovePhysics(bikes[i].Pridevel);
			}
		}
		ForceUnlock = 0;
		UIDisableInput.Enable (true);
	
		forceUnlockID = -1;
		AnimatedBtn (pulsateNext, true);
		shouldPulseNext = true;
	}
	
	public float ForceUnlock
	{
		get { return forceUnlock; }
		// Pages get alpha 1 - value, so 1 gives alpha 0 and 0.001 gives 0.999 for the forced bike
		// ID.
		set {
			forceUnlock = value; 
			foreach (GameObject page in pages.pages)
			{
				FESetupPage fEPage = page.GetComponent<FESetupPage>();
				if (fEPage != null)
				{
					fEPage.UpdateAlpha(1 - value, forceUnlockID);
				}
			}
		}
	}
	
	/// <summary>
	/// Rounds the fractional page and clamps it to a valid index. Example: curPage 2.6 gives index
	/// 3.
	/// </summary>
	int SelectedBikeIndex
	{
		get {
			int index = Mathf.RoundToInt(pages.curPage);
			if (index < 0)
			{
				index = 0;
			}
			if (index >= pages.numPages)
			{
				index = pages.numPages - 1;
			}
			return index;
		}
	}
	
	EKBikeDef SelectedBike
	{
		get {
			return bikes[SelectedBikeIndex].bikeDef;
		}
	}

	void OnLeave()
	{
		Sparkle(0, 1);

		showUnlockBike = false;
		EKBackground.instance.stars[0].transform.parent.localEulerAngles = Vector3.zero;

		EKBackground.instance.manualPulsing = false;
		EKBackground.instance.pulseStars = false;
		bgRotate.speed = new Vector3 (0f, 0f, -0.5f);

		if (startedFlames)
		{
			SoundMgr.PlayFlames("StopFlames");
			startedFlames = false;
		}


		bgRotate.speed.z = -0.5f;

		// Leaving for BikeInfo stores the viewed bike even if it is not owned, so that screen can
		// show it. Any other exit keeps only an owned bike.
		if (!UtilsHistory.ShowingScene.name.Equals ("BikeInfo")) {

			if(goToLevelAfterBikeUnlock) {
				goToLevelAfterBikeUnlock = false;
			}

			SetSelectedBike();
		} else {
			
			EKBikeMgr.SelectedBikeID = SelectedBike.Id;

		}
		
		isOpen = false;
	}

	/// <summary>
	/// Drops the viewed bike and returns to the bike the player uses.
	/// </summary>
	public static void RestoreSelectedBike() {
		EKBikeMgr.SelectedBikeID = EKBikeMgr.UsedBikeID;

		UtilsMonoSceneSingleton<FEInfoBar>.Instance.UpdateBike (0f, EKBikeMgr.SelectedBike);
	}

	

	private void SetSelectedBike()
	{
		int id = SelectedBike.Id;

		if (!EKBikeMgr.GetBikeByID (id).Owned) {
			id = EKBikeMgr.UsedBikeID;
		}

		EKBikeMgr.SelectedBikeID = id;

		UtilsMonoSceneSingleton<FEInfoBar>.Instance.UpdateBike (0f, EKBikeMgr.SelectedBike);
	}
	
	/// <summary>
	/// Runs only once, because the bikes and the scroll handler persist across entries. It records
	/// the start camera position that OnSetScriollPos offsets from.
	/// </summary>
	void Init()
	{
		if (initialized)
		{
			return;
		}
		
		initialized = true;
		
		startCamPos = bikeCamera.transform.position;
		
		pages.onSetScrollPos += OnSetScriollPos;
		pages.userData = this;

		bikeCameraTransition = bikeCamera.GetComponent<UIScreenTransitionCamera>();

		AddBikes();
	}

	/// <summary>
	/// Builds one standalone display rider for other screens. It is posed at the origin, frozen,
	/// scaled by shopScale and dressed in the current outfit and helmet. The object is deactivated
	/// during setup and activated before it is returned.
	/// </summary>
	public static EKIxroTro CreateBikeInfoBike (int bikeID, Transform parent, bool showShadow = false)
	{
		EKIxroTro newPridevel = EKIxroTro.Create(bikeID, EKOutfitMgr.CurSelectedOutfitID, parent);
		newPridevel.Bike.IsInGameBike = false;
		newPridevel.Bike.Pridevel.ResetAt(Vector3.zero, Quaternion.identity);
		newPridevel.Bike.Pridevel.gameObject.SetActive(true);
		newPridevel.Bike.bikeBody.isKinematic = true;
		newPridevel.Bike.ShowShadow = showShadow;
		newPridevel.Bike.Pridevel.Man.ShowShadow = showShadow;

		newPridevel.Bike.Pridevel.Man.transform.localScale = Vector3.one;
		
		newPridevel.Bike.Pridevel.transform.localScale = new Vector3(
			newPridevel.Bike.bikeDef.shopScale, 
			newPridevel.Bike.bikeDef.shopScale, 
			newPridevel.Bike.bikeDef.shopScale);
		
		newPridevel.gameObject.SetActive(false);

		newPridevel.Bike.Pridevel.ChangeOutfit (EKOutfitMgr.CurSelectedOutfitID);
		newPridevel.Man.IsInGameBike = false;
		newPridevel.Bike.Pridevel.Man.ApplyHelmet (EKHelmetMgr.CurSelectedHelmet);

		ApplyBikeLayouts (newPridevel.Bike);

		newPridevel.gameObject.SetActive (true);
		return newPridevel;
	}
	
	/// <summary>
	/// Uses exampleBike only as a template for parent and start position, then destroys it. One
	/// rider is created per bike in the manager, the list is sorted, and each bike is placed one
	/// pageOffset apart. The page count is set to the number of bikes.
	/// </summary>
	void AddBikes()
	{
		EKBikeMgr.EnsureExists();
		
		Transform bikeTransform = exampleBike.transform.parent;
		defaultBikePos = exampleBike.transform.localPosition;
		
		Vector3 nextPos = defaultBikePos;
		exampleBike.gameObject.SetActive (false);
		Destroy (exampleBike.gameObject);

		pageOffset = GetOffset();

		EKBikeMgr bikeMgr = EKBikeMgr.Instance;

		int bikeInstances = bikeMgr.bikesByID.Count;
		for (int c = 0; c < bikeInstances; c++)
		{
			EKIxroTro pridevel = EKIxroTro.Create(bikeMgr.bikes[c].Id, EKOutfitMgr.CurSelectedOutfitID, bikeTransform);
			evels.Add(pridevel);
			bikes.Add (pridevel.Bike);
			pridevel.Bike.IsInGameBike = false;
			pridevel.Man.IsInGameBike = false;
		}
		
		bikes.Sort();

		for (int i = 0; i < bikes.Count; i++)
		{
			
			bikes[i].Pridevel.ResetAt(nextPos + (Vector3) bikes[i].bikeDef.shopOffset, Quaternion.identity);
			bikes[i].Pridevel.gameObject.SetActive(true);
			bikes[i].bikeBody.isKinematic = true;
			bikes[i].ShowShadow = false;
			bikes[i].Pridevel.Man.ShowShadow = false;

			bikes[i].Pridevel.Man.transform.localScale = Vector3.one;
			
			bikes[i].Pridevel.transform.localScale = new Vector3(
				bikes[i].bikeDef.shopScale, 
				bikes[i].bikeDef.shopScale, 
				bikes[i].bikeDef.shopScale);
			
			nextPos += pageOffset;
		}

		for (int i = 0; i < bikes.Count; i++)
		{
			RemovePhysics(bikes[i].Pridevel);
		}
		
		pages.numPages = bikes.Count;
	}

	private static void RemovePhysics(EKIxroTro e)
	{
	}
	
	Vector3 bikeOffset;
	
	/// <summary>
	/// Converts a width of 1536 units times the GUI camera aspect from GUI world space into bike
	/// camera world space, going through viewport coordinates. One page of scrolling therefore
	/// moves the bike camera by the same visual width.
	/// </summary>
	private void SetOffset()
	{
		bikeOffset = new Vector3(1536f * EKGame.GUICamera.aspect, 0, 0);
		pages.autopopulateDelta.x = bikeOffset.x;
		
		bikeOffset += EKGame.GUICamera.transform.position;
		bikeOffset = EKGame.GUICamera.WorldToViewportPoint(bikeOffset);
		bikeOffset = bikeCamera.ViewportToWorldPoint(bikeOffset);
		bikeOffset -= bikeCamera.transform.position;

	}
	
	// The offset between each page, treating each object's transform as our bike's transform.
	private Vector3 GetOffset()
	{
		return bikeOffset;
	}
	
	/// <summary>
	/// The camera sits at startCamPos + offset * page. The level bar blends the nearest bike with
	/// its neighbour on the side the page leans. Example: page 2.3 blends bike 2 toward bike 3 by
	/// 0.3, and page 2.7 blends bike 3 toward bike 2 by 0.3.
	/// </summary>
	void OnSetScriollPos(UIPages pages, float page)
	{
		Vector3 newCamPos = startCamPos;
		Vector3 offset = GetOffset() * page;
		newCamPos += offset;
		bikeCamera.transform.position = newCamPos;

		bikeCameraTransition.position = bikeCamera.transform.localPosition;
		
		UpdateButtons();

		UpdateItemAudio (prevPage, page);
		prevPage = page;
		
		UpdateNextPrev();
		UtilsMonoSceneSingleton<FEInfoBar>.Instance.UpdateBike (Mathf.Abs (page - Mathf.Round (page)), SelectedBike);
		
		int c1 = Mathf.RoundToInt (page).Clamp (0, pages.numPages - 1);
		int c2 = c1 - 1;
		if (c1 <= page)
			c2 = c1 + 1;
		c2 = c2.Clamp (0, pages.numPages - 1);

		// Levels are read by index from the bike manager's own list.
		float level1 = UtilsMonoSceneSingleton<EKBikeMgr>.Instance.bikes [c1].Level;
		float level2 = UtilsMonoSceneSingleton<EKBikeMgr>.Instance.bikes [c2].Level;

		float percentOther = Mathf.Abs (page - Mathf.Round (page));

		UtilsMonoSceneSingleton<FEInfoBar>.Instance.UpdateBikeLevel (Mathf.Lerp (level1, level2, percentOther));

		if (onSetScriollPos != null)
		{
			onSetScriollPos(pages, page);
		}
	}
	
	private void UpdateItemAudio (float prevPage, float currPage)
	{
	}
	
	void UpdateButtons()
	{
		UpdateUpgradeButton();
		UpdateNextButton();
	}
	
	void UpdateUpgradeButton()
	{
	}
	
	/// <summary>
	/// An unowned bike can only pulse the upgrade button, because Next stays non-interactive unless
	/// the bike is owned.
	/// </summary>
	void UpdateNextButton()
	{
		EKBikeDef def = SelectedBike;
		nextButtonBuyIcon.sprite = def.infoBarIcon;
		nextButtonBuyIconShadow.sprite = def.infoBarIcon;

		if (def.CanBuy)
		{
			AnimatedBtn (pulsateNext, false);
			upgradeButtonText.Text = Language.Get("ButtonBuy");
		}
		else
		{
			AnimatedBtn (pulsateNext, def.Owned ? shouldPulseNext : false);
			upgradeButtonText.Text = Language.Get("ButtonInfo");
		}
		nextButtonBuyIconShadow.gameObject.SetActive(true);
		
		pulsateNext.SetInteractable(def.Owned);
		
		pulsateUpgrade.SetInteractable(true);
		AnimatedBtn (pulsateUpgrade, def.CanBuy);
		
		upgradeImage.gameObject.SetActive (false);
	}
	
	public EKBikeDef GetBike (int index)
	{
		return bikes[index].bikeDef;
	}

	/// <summary>
	/// Owned bikes go on to Levels. Others go to the lock message or BikeInfo. Nothing happens
	/// while the unlock animation plays.
	/// </summary>
	public void OnSelect () 
	{
		if (showUnlockBike) {
			return;
		}
		EKBikeDef def = SelectedBike;
		if (def.Owned) {
			OnNext ();
		} else {
			OnUpgrade();
		}
	}
	
	public void OnNext()
	{
		EKBikeDef def = SelectedBike;
		if (def.Owned) {

			SetSelectedBike();

			UtilsHistory.GoTo ("Levels");
		} else {
			GoToPurchase(def);
		}
	}
	
	/// <summary>
	/// A locked bike gets a mechanic message naming the level to complete or reach. Otherwise it
	/// opens BikeInfo for purchase.
	/// </summary>
	public void OnUpgrade()
	{
		EKBikeDef def = SelectedBike;
		if (def.Locked)
		{
			string what = string.Empty;

			LevelDef lockedLevel = def.LockedLevel();
			if (def.unlockByCompleting)
			{
				what = string.Format(Language.Get("UnlockBikeCompleteLevel"), lockedLevel.GetFullLevelAndDayName());
			}
			else
			{
				what = string.Format(Language.Get("UnlockBikeProgressLevel"), lockedLevel.GetFullLevelAndDayName());
			}

			UIQuestionCharacter.Ask(what, Language.Get("ButtonOk"), UIQuestionCharacter.ButtonIcon.none, null, UIQuestionCharacter.Character.mechanic, true, true);
			return;
		}
		
		GoToPurchase(def);
	}
	
	private void GoToPurchase(EKBikeDef purchasingBike)
	{
		UtilsHistory.GoTo("BikeInfo", purchasingBike);
	}

	public void BuyFinished (CurrencyItem item)
	{
		if (item.Owned)
		{
			Debug.Log("Bike bought");
		}
		UpdateButtons();
		pages.ResendOnSetUpPage();
	}
	
	public void OnNextPrev (int dir)
	{
		pages.IncDecPage(dir);
	}

	/// <summary>
	/// Walks the whole hierarchy under the transform and sets every Rigidbody2D it finds.
	/// </summary>
	public static void SetRigidBodyToKinematic (Transform bodyTransform, bool makeKinematic = true)
	{
		Rigidbody2D body = bodyTransform.GetComponent<Rigidbody2D>();
		if (body != null)
		{
			bodyTransform.GetComponent<Rigidbody2D>().isKinematic = makeKinematic;
		}
		for (int i = 0; i < bodyTransform.childCount; i++) {
			SetRigidBodyToKinematic (bodyTransform.GetChild (i), makeKinematic);
		}
	}

	public void SaveBikeLayouts() {
	}
	
	private void ApplyBikeLayouts(int bikeIdx)
	{
		ApplyBikeLayouts (bikes [bikeIdx]);
	}

	/// <summary>
	/// Freezes the rider, then poses bike, man and cape bones from the stored bonePositions if
	/// there are any, and refreshes the cape visual.
	/// </summary>
	public static void ApplyBikeLayouts(EKBike ekBike)
	{
		SetBikeAsKinematic(ekBike, true);
		
		if (ekBike.bonePositions != null)
		{
			Transform manTransform = null;
			if (ekBike.Pridevel.Cape != null)
			{
				manTransform = ekBike.Pridevel.Cape.transform;
			}
			
			ekBike.bonePositions.SetPositions(ekBike.Pridevel.Bike.transform, ekBike.Pridevel.Man.transform, manTransform);
		}
		
		if (ekBike.Pridevel.Cape != null)
		{
			ekBike.Pridevel.Man.capeVisual.UpdateCape(true);
		}
	}

	private void SetBikeAsKinematic(int bikeIdx)
	{
		SetBikeAsKinematic (bikes [bikeIdx]);
	}

	public static void SetBikeAsKinematic(EKBike ekBike, bool makeKinematic = true)
	{
		SetRigidBodyToKinematic(ekBike.Pridevel.Bike.transform, makeKinematic);
		SetRigidBodyToKinematic(ekBike.Pridevel.Man.transform, makeKinematic);
		if (ekBike.Pridevel.Cape != null)
		{
			SetRigidBodyToKinematic(ekBike.Pridevel.Cape.transform, makeKinematic);
		}
	}

	public static void SetBikeActive(EKBike ekBike, bool makeActive = true)
	{
		SetGameObjectActive(ekBike.Pridevel.Bike.gameObject, makeActive);
		SetGameObjectActive(ekBike.Pridevel.Man.gameObject, makeActive);
		if (ekBike.Pridevel.Cape != null)
		{
			SetGameObjectActive(ekBike.Pridevel.Cape.gameObject, makeActive);
		}
	}

	public static void SetGameObjectActive(GameObject go, bool makeActive = true)
	{
		if (go != null)
		{
			go.SetActive(makeActive);
			for (int i = 0; i < go.transform.childCount; i++) {

				SetGameObjectActive (go.transform.GetChild (i).gameObject, makeActive);
			}
		}
	}
	
	public static void SetRigidBodiesToSleep(EKBike ekBike)
	{
		SetRigidBodiesToSleep(ekBike.Pridevel.Bike.transform);
		SetRigidBodiesToSleep(ekBike.Pridevel.Man.transform);
		if (ekBike.Pridevel.Cape != null)
		{
			SetRigidBodiesToSleep(ekBike.Pridevel.Cape.transform);
		}
	}
	
	
	public static void SetRigidBodiesToSleep(Transform bone)
	{
		Rigidbody2D body = bone.GetComponent<Rigidbody2D>();
		if (body != null)
		{
			body.Sleep();
		}
		for (int i = 0; i < bone.childCount; i++)
		{
			SetRigidBodiesToSleep(bone.GetChild(i));
		}
	}
	
	/// <summary>
	/// Static handler for the upgrade event. It clears the pending upgrade flags, and it marks the
	/// free upgrade as claimed when the upgraded bike is the stored one.
	/// </summary>
	private static void OnUpgradeBike(int bikeID)
	{
		if (forceUpgrade)
		{
			forceUpgrade = false;
			UtilsMonoSceneSingleton<FEInfoBar>.Instance.UpdateButtons();
		}

		if (showUpgrade)
		{
			showUpgrade = false;
		}

		if (bikeID == FreeUpgrade())
		{
			FreeUpgradeClaimed();

		}
	}

	/// <summary>
	/// Sets the price of the stored bike's upgrade item to zero when a free upgrade is on offer.
	/// </summary>
	void UpdateFreeUpgrades ()
	{
		if (!FreeUpgradeAvailable ()) {
			return;
		}

		int bikeID = FreeUpgrade ();
		if (bikeID != -1) {
			EKBikeDef def = EKBikeMgr.GetBikeByID (bikeID);
			CurrencyItem upgrade = def.UpgradeItem ();
			upgrade.ZeroPrice ();
		}
	}

	/// <summary>
	/// Stored bike ID for a free upgrade, with -1 meaning none.
	/// </summary>
	public static int FreeUpgrade ()
	{
		return TDPlayerPrefs.GetInt ("FreeUpgrade", -1);
	}

	public static void FreeUpgradeClaimed ()
	{
		TDPlayerPrefs.SetInt ("FreeUpgrade", -1, TDPlayerPrefsSyncType.MostRecent, 0);
	}

	public static bool FreeUpgradeAvailable ()
	{
		return false;
	}

	/// <summary>
	/// Jumps to the sublevel list of the parent of the highest owned level, or of that level itself
	/// if it has no parent level. Only the fourth data slot is filled.
	/// </summary>
	static void AfterBikePurchase ()
	{
		if (goToLevelAfterBikeUnlock) {
			LevelDef newLevel = LevelMgr.Instance.GetHighetstOwnedLevel ();
			LevelDef parentLevel = newLevel.transform.parent.GetComponent<LevelDef> ();

			if (parentLevel == null) {
				parentLevel = newLevel;
			}

			object[] data = new object[4] {
				null, null, 
				null, parentLevel
			};

			LevelMgr.CurSelectedLevelID = newLevel.numericID;
			UtilsHistory.ResetAndTransitionTo ("Main/Setup/Levels/SubLevels", data, true);
		}
	}

	/// <summary>
	/// With a joystick the pulsing animation is left untouched, whatever is requested.
	/// </summary>
	private void AnimatedBtn(UIPulsateColor btn, bool animate) {
		if (!UIDefaultButton.haveJoystick) {
			btn.Animating = animate;
		}
	}
	
}
