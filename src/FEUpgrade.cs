/*
 * Runs the bike upgrade panel. As the bike pager scrolls, it blends the level display (bolts,
 * slider, info bar) and the upgrade button's price and alpha between the nearest bike and its
 * neighbour. OnUpgrade asks to buy the current bike's upgrade item. OnFinishBuy recomputes the
 * level and, if it rose, tweens the display from the old level to the new one and notifies
 * listeners. Under FESetup.forceUpgrade the button starts hidden, and it is shown after a delayed
 * free-upgrade popup. OnEnter subscribes to scroll changes and OnLeave unsubscribes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FEUpgrade : MonoBehaviour
{
	/// <summary>
	/// Delay in seconds before the free-upgrade popup; OnUpgrade ignores taps until it has passed.
	/// </summary>
	private const float timeToFreeUpgrade = 0.7f;
	public string 	pricePrefix = "<#00000000>_</color><space=1.1>";

	public static Action<int>	onUpgradeBike;

	public Slider	slider;
	public UIText	price;
	public UIText	upgrade;
	public Image[] upgradeButtonImages;
	public UIImagePro[] upgradeButtonImagePros;
	public EKFlame flames;
	/// <summary>
	/// -1 makes the first Level assignment always refresh the bolts and slider.
	/// </summary>
	private float	level = -1;
	public GoEaseType easeType = GoEaseType.CubicInOut;

	public RectTransform upgradeButton;
	public Vector2  hideUpgradeButtonOffset;
	public Image	coin;
	
	private Vector2 upgradeButtonVisible;
	
	private AbstractGoTween upgradeTween;
	
	private float freeUpgradeTimer;
	
	[Serializable]
	public class Bolt
	{
		public Image highlight;
		bool state = false;
		AbstractGoTween tween;
		float	stateF = -1;
		
		/// <summary>
		/// Shared by all bolts; Color is a struct, so assigning it copies only the current alpha.
		/// </summary>
		static Color color = new Color(1, 1, 1, 1);
		public float StateF
		{
			get { return stateF; }
			set
			{
				if(value != stateF)
				{
					stateF = value;
					color.a = stateF;
					highlight.color = color;
				}
			}
		}
		
		private void SetState(bool enabled, float duration)
		{
			if(enabled != state || duration <= 0)
			{
				if(tween != null)
					tween.destroy();
				
				if(duration > 0)
				{
					tween = Go.to(this, duration, new GoTweenConfig()
							.floatProp("StateF", enabled ? 1 : 0));
				}
				else
				{
					StateF = enabled ? 1 : 0;
				}
				state = enabled;
			}
		}
	}
	public Bolt[]	bolts;

	public void ShowHideUpgradeButton(bool show, bool instant)
	{
		// The hidden position is the visible one moved by hideUpgradeButtonOffset.
		Vector2 pos = show ? upgradeButtonVisible : upgradeButtonVisible + hideUpgradeButtonOffset;
		
		// Stops any running slide so that two tweens don't fight over the position.
		if(upgradeTween != null)
		{
			upgradeTween.destroy();
			upgradeTween = null;
		}
			
		
		if(instant)
		{
			upgradeButton.anchoredPosition = pos;
		}
		else
		{
			upgradeTween = Go.to(upgradeButton, 0.25f, new GoTweenConfig()
		             .anchoredPosition(pos)
		             .setEaseType(GoEaseType.CircInOut));
		}
	}
	
	void Awake()
	{
		// Records the designed position before anything can hide the button.
		upgradeButtonVisible = upgradeButton.anchoredPosition;
	}

	EKBikeDef currentBike;
	
	void Start()
	{
		slider.maxValue = bolts.Length;
	}
	
	void OnEnter()
	{
		SoundMgr.PlayFlames("FlameLoop");
		
		ShowHideUpgradeButton(!FESetup.forceUpgrade, true);
		
		FESetup.onSetScriollPos += OnSetScrollPos;
		// Syncs once with the current page; later updates come from the scroll event.
		OnSetScrollPos(FESetup.instance.pages, FESetup.instance.pages.curPage);
		
		FESetup.goingToPopUp = false;
		
		if(FESetup.forceUpgrade)
		{
			freeUpgradeTimer = 0.0f;
		}
		
		if(FESetup.showUpgrade)
		{
			FESetup.showUpgrade = false;
		}
	}
	
	void	Update ()
	{
		// The timer stops advancing past the threshold, and OnEnter resets it under forceUpgrade.
		if(FESetup.forceUpgrade && freeUpgradeTimer <= timeToFreeUpgrade)
		{
			freeUpgradeTimer += Time.deltaTime;
			
			if(freeUpgradeTimer >= timeToFreeUpgrade)
			{
				UIQuestionCharacter.Ask(Language.Get("FirstUpgradeFree"),
		              Language.Get("ButtonOk"),
		              UIQuestionCharacter.ButtonIcon.none,
		              ClosedUpgradeFreePopup,
		              character: UIQuestionCharacter.Character.mechanic);
			}
        }
	}
	
	void	ClosedUpgradeFreePopup(int answer)
	{
		ShowHideUpgradeButton(true, false);
	}
	
	void	OnLeave()
	{
		SoundMgr.PlayFlames("StopFlames");
		
		FESetup.onSetScriollPos -= OnSetScrollPos;
	}

	void	OnSetScrollPos(UIPages pages, float page)
	{
		OnSetScrollPos(pages, page, true);
	}
	
	void	OnSetScrollPos(UIPages pages, float page, bool updateBuyButton)
	{
		// Page 2.3 gives nearest 2, neighbour 3 and alpha 0.3; page 2.7 gives nearest 3, neighbour
		// 2 and alpha 0.3, so alpha never exceeds 0.5.
		int theFloor	= Extensions.Clamp(Mathf.RoundToInt(page), 0, pages.numPages - 1);
		int largerCeil	= theFloor - 1;
		if(theFloor <= page)
			largerCeil = theFloor + 1;
		
		largerCeil	= Extensions.Clamp(largerCeil, 0, pages.numPages - 1);
		
		float	level1	= EKBikeMgr.Instance.bikes[theFloor].Level;
		float	level2	= EKBikeMgr.Instance.bikes[largerCeil].Level;
		
		float	alpha	= Mathf.Abs(page - Mathf.Round(page));
		
		Level = Mathf.Lerp(level1, level2, alpha);
		
		if(!updateBuyButton)
			return;
		
		CurrencyItem curItm0 = EKBikeMgr.Instance.bikes[theFloor].UpgradeItem();
		CurrencyItem curItm1 = EKBikeMgr.Instance.bikes[largerCeil].UpgradeItem();
		
		currentItem = curItm0;
		currentBike = EKBikeMgr.Instance.bikes[theFloor];
		
		// The text is empty when there is no upgrade item or it can't be bought.
		string curText0 = curItm0 != null && curItm0.CanBuy ? curItm0.Formatted() : string.Empty;
		string curText1 = curItm1 != null && curItm1.CanBuy ? curItm1.Formatted() : string.Empty;
		
		// max alpha of show upgrade button depends on higher level price
		float buttonAlpha = 1.0f;
		
		// hide/show if change level button visibility between closest pages (from whole to half swiped)
		if(curText0 != curText1)
		{
			// alpha at zero already because buttons are hidden on halfway between true and because FESetup needs to hide upgrade button early (while swiping by itself)
			buttonAlpha = 1.0f - alpha * 2.0f;
		}
			
		// With a price on the nearest page only and alpha 0.3, visible is 0.7. With a price on the
		// neighbour only, visible is 0.3 and the neighbour's price is shown.
		float visible = Mathf.Lerp(curText0.Length > 0 ? 1 : 0, curText1.Length > 0 ? 1 : 0, alpha);
		if(visible != 1.0f)
		{
			buttonAlpha = visible;
			if(curText1.Length > 0)
				curText0 = curText1;
		}
		
		// The shared colour c carries visible to the button images, then buttonAlpha to the price
		// text and coin.
		c.a = visible;
		for(int i=0; i<upgradeButtonImages.Length; ++i)
			upgradeButtonImages[i].color = c;
		
		for(int i=0; i<upgradeButtonImagePros.Length; ++i)
			upgradeButtonImagePros[i].color = c;
		
		upgrade.Color = upgrade.Color.ReplaceAlpha(visible);
		
		// text and coin symbol max alpha depends on price
		c.a = buttonAlpha;
		price.Text = pricePrefix + curText0;
		price.Color = c;
		coin.color = c;
	}

	private static Color c = new Color(1, 1, 1, 1);
	
	public float Level
	{
		get { return level; }
		set
		{
			if(level != value)
			{
				level = value;
				
				for(int i=0; i<bolts.Length; ++i)
				{
					// At level 2.4, bolts 0 and 1 are fully lit, bolt 2 is at 0.4 and the rest are
					// at 0.
					float state = 1.0f - Extensions.Clamp((i + 1) - level, 0, 1);
					bolts[i].StateF = state;
				}
				
				slider.value = level;
				FEInfoBar.Instance.UpdateBikeLevel(level);
			}
		}
	}

	private CurrencyItem	currentItem;
	
	public void OnUpgrade()
	{
		SoundMgr.PlayFlames("FlameFlare");
		
		if(FESetup.forceUpgrade && freeUpgradeTimer < timeToFreeUpgrade)
			return;
		
		if(currentItem != null)
		{
			ShowHideUpgradeButton(false, false);
			
			// If no price is affordable, the screen goes back in history with skipOnBack cleared
			// for that call and then restored, and the buy is still asked.
			if(currentItem.GetPriceWeCanAfford() == null)
			{
				FESetup.goingToPopUp = true;
				bool	skipRemoved = FESetup.skipOnBack;
				FESetup.skipOnBack = false;
				UtilsHistory.GoBack();
				FESetup.skipOnBack = skipRemoved;
			}
			
			currentItem.AskBuy(OnFinishBuy);
		}
	}

	public void	OnFinishBuy(CurrencyItem itm)
	{
		// Recomputes the level only; passing false leaves the buy button untouched.
		float oldLevel = level;
		OnSetScrollPos(FESetup.instance.pages, FESetup.instance.pages.curPage, false);
		
		if(oldLevel != level)
		{
			float newLevel = level;
			// Snaps back to the old level so the tween animates bolts, slider and info bar up to
			// the new one.
			Level = oldLevel;
			
			if(onUpgradeBike != null && currentBike != null)
				onUpgradeBike(currentBike.Id);
			
			Go.to(this, 0.5f, new GoTweenConfig()
			             .floatProp("Level", newLevel)
			             .setEaseType(easeType));
			
			FESetup.goingToPopUp = false;
			
			// Leaves the screen once the flare finishes.
			flames.FlareUp(() => UtilsHistory.GoBack());
			
		}
		else if(!UtilsHistory.HistoryHasQueuedOperations())
		{
			// Reopens the Upgrade popup when the level did not change and nothing is queued in
			// history.
			UtilsHistory.PopUp("Upgrade", 0f, 0f);
		}
	}
	
	public void OnDebugSetLevel(int level)
	{
	}
}
