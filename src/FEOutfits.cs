/*
 * Drives the outfit and helmet picker screen, where two paged scrollers choose what the player
 * wears. OnEnter builds sorted outfit and unlocked-helmet lists, scrolls each pager to the current
 * selection and subscribes the scroll delegates; OnLeave removes those subscriptions, so the two
 * calls must stay paired. Scrolling the helmet pager writes the helmet choice straight to
 * EKHelmetMgr. Scrolling the outfit pager only updates texts, buttons and cost, and the outfit is
 * committed when owned, either in OnChoose or in OnBeginLeave. Buying goes from AskBuy to
 * OnFinishBuy, which logs the purchase and plays a chained flame grow-then-shrink tween.
 */
using UnityEngine;
using System.Collections.Generic;

using Prime31;

public class FEOutfits : UtilsMonoSceneSingleton<FEOutfits>
{
	public UIPages pages;
    public UIPages helmetPages;

    /// <summary>
    /// Outfit under the current scroll position; it is written to EKOutfitMgr only when it is
    /// owned.
    /// </summary>
    private EKOutfitDef outfit;
    private EKHelmetDef helmet;
	private List<EKOutfitDef> outfits;
    private List<EKHelmetDef> helmets;
    public GameObject buyButton;
    public GameObject chooseButton;
    public UIText selectedTitleText;
    public UIText selectedDescText;
    public UIText selectedCostText;
    public UnityEngine.UI.Image coin;
	public string coinPrefix = "<#00000000>_</color><cspace=30>";
    public GoEaseType flamesIn = GoEaseType.CircOut;
    public float flamesInDuration = 3;

    public EKScaleMultiple flames;
    public GoEaseType flamesOut = GoEaseType.CircIn;
    public float flamesOutDuration = 3;
    private RectTransform buttonRectTransform;

    /// <summary>
    /// Owned state last applied to the buy and choose buttons, so UpdateNextStatus only toggles
    /// them when ownership changes. OnBuy also reads it.
    /// </summary>
    private bool canWear;
    /// <summary>
    /// Outfit whose name and description are currently shown, so scrolling within one page does not
    /// rewrite the texts every frame.
    /// </summary>
    private EKOutfitDef textOutfit;
    /// <summary>
    /// Non-null while the flame grow or shrink tween is running; ScaleFlamesOut clears it.
    /// </summary>
    private AbstractGoTween tween;

    /// <summary>
    /// Helmet id recorded on entry, so OnChoose can log a helmet change only when the choice
    /// differs from it.
    /// </summary>
    private int enterHelmetID = -1;


    public override void Init()
    { 
		// Container of the buy button, slid vertically by SetScrollPosDelegate.
		buttonRectTransform = buyButton.transform.parent.GetComponent<RectTransform>();
    }

	void OnEnter()
    {
        // Flames start almost invisible and hidden, so FlameUp always grows them from nearly
        // nothing.
        flames.scale = 0.01f;
        flames.gameObject.SetActive(false);
        enterHelmetID = EKHelmetMgr.CurSelectedHelmetID;

		// The outfit list is copied and sorted once and reused on later entries.
		if (outfits == null)
		{
			outfits = new List<EKOutfitDef>(UtilsMonoSceneSingleton<EKOutfitMgr>.Instance.outfits);
			outfits.Sort();
		}

		pages.userData = this;
		pages.numPages = outfits.Count;
		int currentPage = 0;
		// Index of the selected outfit; it stays 0 when no outfit matches, so the pager opens on
		// the first page.
		for (int i = 0; i < outfits.Count; ++i)
		{
			if (outfits[i].numericID == EKOutfitMgr.CurSelectedOutfitID)
			{
				currentPage = i;
				break;
			}
		}
		outfit = GetOutfit(currentPage);
		pages.SetScrollPos(currentPage, true);
		pages.onSetScrollPos += SetScrollPosDelegate;
		pages.ResendOnSetUpPage();
        SetScrollPosDelegate(pages, pages.curPage);


        if (helmets == null)
        {
            helmets = new List<EKHelmetDef>();
            for (int i = 0; i < UtilsMonoSceneSingleton<EKHelmetMgr>.Instance.helmets.Count; ++i)
            {
                var curHelmet = UtilsMonoSceneSingleton<EKHelmetMgr>.Instance.helmets[i];
                if (!curHelmet.IsLocked)
                {
                    helmets.Add(curHelmet);
                }
            }
            helmets.Sort();
        }
        else
        {
            // On later entries newly unlocked helmets are appended and the list is resorted.
            // Helmets already in the list are never removed.
            for (int i = 0; i < UtilsMonoSceneSingleton<EKHelmetMgr>.Instance.helmets.Count; ++i)
            {
                var curHelmet = UtilsMonoSceneSingleton<EKHelmetMgr>.Instance.helmets[i];
                if (!curHelmet.IsLocked && !helmets.Contains(curHelmet))
                {
                    helmets.Add(curHelmet);
                }
            }
            helmets.Sort();
        }


        helmetPages.userData = this;
        helmetPages.numPages = helmets.Count;
        int currentHelmetPage = 0;
        for (int i = 0; i < helmets.Count; ++i)
        {
            if (helmets[i].Id == EKHelmetMgr.CurSelectedHelmetID)
            {
                currentHelmetPage = i;
                break;
            }
        }
        helmet = GetHelmet(currentHelmetPage);
        helmetPages.SetScrollPos(currentHelmetPage, true);
        helmetPages.ResendOnSetUpPage();
        helmetPages.onSetScrollPos += SetScrollPosHelmetDelegate;
        // Direct call applies the current page at once, which also writes that helmet's id back as
        // the selection.
        SetScrollPosHelmetDelegate(helmetPages, helmetPages.curPage);


        // Forced so buttons and texts refresh even when the cached canWear and textOutfit already
        // match.
        UpdateNextStatus(true);
        UpdateSelected(true);
	}


    public EKHelmetDef GetHelmet(int page)
    {
        return helmets[page];
    }

	public EKOutfitDef GetOutfit(int page)
    {
        return outfits[page];
    }


	/// <summary>
	/// Only an owned outfit can be chosen. Each metric event fires only when the outfit or helmet
	/// actually changed since entry, and then the screen closes.
	/// </summary>
	public void OnChoose()
	{
		if (outfit.Owned)
		{
			if (EKOutfitMgr.CurSelectedOutfitID != outfit.numericID)
			{
                var parameters = new Dictionary<string, object>();
                parameters.Add("outfit", outfit.numericID);
                RenrivanMetrics.LogEvent("outfit_chosen", parameters);
            	EKOutfitMgr.CurSelectedOutfitID = outfit.numericID;
			}

            if (enterHelmetID != EKHelmetMgr.CurSelectedHelmetID)
            {
                var parameters = new Dictionary<string, object>();
                parameters.Add("helmet", EKHelmetMgr.CurSelectedHelmetID);
                RenrivanMetrics.LogEvent("helmet_chosen", parameters);
                enterHelmetID = EKHelmetMgr.CurSelectedHelmetID;
            }

			UtilsHistory.GoBack();
		}
	}


    private void OnBeginLeave()
    {
        // Leaving by any route still keeps an owned outfit that was scrolled to.
        if (outfit.Owned && EKOutfitMgr.CurSelectedOutfitID != outfit.numericID)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("outfit", outfit.numericID);
            RenrivanMetrics.LogEvent("outfit_chosen", parameters);
            EKOutfitMgr.CurSelectedOutfitID = outfit.numericID;
        }
    }


	void OnLeave()
    {
        // A live tween means the flame loop sound is still playing.
        if (tween != null)
            SoundMgr.PlayFlames("StopFlames");
		pages.onSetScrollPos -= SetScrollPosDelegate;
		helmetPages.onSetScrollPos -= SetScrollPosHelmetDelegate;
	}


	public void UpdateSelected(bool force = false)
	{
		if (textOutfit != outfit || force)
		{
			textOutfit = outfit;
			selectedTitleText.Text = outfit.Name;
			selectedDescText.Text = outfit.Desc;
		}
	}


	public void UpdateNextStatus(bool force = false)
	{
		bool owned = outfit.Owned;
		if (owned != canWear || force)
		{
			buyButton.SetActive(!owned);
			chooseButton.SetActive(owned);
			canWear = owned;
		}
    }


    private void SetScrollPosHelmetDelegate(UIPages pages, float page) 
    {
        // Rounds the fractional scroll position to the nearest page and clamps it into range, so
        // overscroll such as -0.3 or numPages-0.6 still maps to a valid helmet.
        int curPageNum = Mathf.RoundToInt(page).Clamp(0, pages.numPages - 1);
        helmet = GetHelmet(curPageNum);    

        EKHelmetMgr.CurSelectedHelmetID = helmet.Id;
    }


    private void SetScrollPosDelegate(UIPages pages, float page)
    {
        int curPageNum = Mathf.RoundToInt(page).Clamp(0, pages.numPages - 1);
        outfit = GetOutfit(curPageNum);

        // Picks the neighbour page the scroll is heading to. Page 2.3 gives current 2 with
        // fraction 0.3, so other is 3. Page 2.6 rounds to 3 with fraction -0.4, so other is 2.
        float fracitonal = page - curPageNum;
        int other = curPageNum;
        if (fracitonal >= 0)
        {
            other = curPageNum + 1;
        }
        else
        {
            other = curPageNum - 1;
        }
        other = other.Clamp(0, pages.numPages - 1);
        var otherOutfit = GetOutfit(other);

		UpdateNextStatus();
		UpdateSelected();
		
		// Text fades out toward the midpoint between pages. Page 2.3 gives 1 - 0.6 = 0.4, and page
		// 2.5 or farther gives 0.
		float alpha = 1f - Mathf.Abs((page - curPageNum) * 2).Clamp(0f, 1f);
		selectedTitleText.Color = selectedTitleText.Color.ReplaceAlpha(alpha);
		selectedDescText.Color = selectedDescText.Color.ReplaceAlpha(alpha);


        bool curCanBuy = outfit.CanBuy;
		float pos1 = (curCanBuy ? 1 : 0);
		float pos2 = (otherOutfit.CanBuy ? 1 : 0);
		float pos = Mathf.Lerp(pos1, pos2, 1f - alpha);
        // When both outfits agree on purchasability the button stays in place at y 0. Otherwise it
        // follows alpha, so alpha 0.4 puts it at (1 - 0.4) * -260 = -156.
        if (pos1 == pos2)
		{
			pos = 1;
		}
		else
		{
			pos = alpha;
		}
		buttonRectTransform.anchoredPosition = new Vector2(0, (1 - pos) * -260);
		// While the button is sliding, the cost text and coin stay fully opaque instead of fading
		// with the title.
		if (pos != 1)
		{
			alpha = 1;
		}
		if (selectedCostText)
		{
			selectedCostText.gameObject.SetActive(curCanBuy);
			if (curCanBuy)
			{
				coin.color = selectedCostText.Color = selectedCostText.Color.ReplaceAlpha(alpha);
				// Shows the first price entry after the fixed prefix markup.
				selectedCostText.Text = coinPrefix + outfit.prices[0].Formatted;
			}
		}
    }


	public void OnBuy()
	{
		// Owned outfits go straight to choosing. The purchase prompt opens only when the buttons
		// are not showing an owned state.
		if (outfit.Owned)
		{
			OnChoose();
		}
		else if (!canWear)
		{
			outfit.AskBuy(OnFinishBuy, "Outfits");
		}
	}


	private void OnFinishBuy(CurrencyItem item)
	{
		if (item.Owned)
        {
            // Updates the special helmet's progress with whether every default outfit is now
            // owned.
            EKHelmetMgr.SetHelmetProgress((int)EKHelmetMgr.SpecialHelmets.Vampire, EKOutfitMgr.AllDefaultOutfitsOwned());
            Debug.Log("Outfit bought");
			var parameters = new Dictionary<string, object>();
			parameters.Add("outfit", item.numericID);
			parameters.Add("coins_remaining", CurrencyManager.Amount(Currencies.Coins));
			parameters.Add("best_stage_completed", UtilsMonoSceneSingleton<LevelMgr>.Instance.GetBestLevelCompletedMetricString());
			RenrivanMetrics.LogEvent("outfit_purchased", parameters);
			FlameUp();
		}
		// Runs even when the purchase did not complete, so the buttons and page visuals always
		// match ownership.
		UpdateNextStatus(true);
		pages.ResendOnSetUpPage();
	}


    private void FlameUp()
    {       
        SoundMgr.PlayFlames("FlameLoop");
        SoundMgr.PlayFlames("FlameFlare");
        flames.gameObject.SetActive(true);

        // Destroys any running tween so only one tween scales the flames at a time.
        if (tween != null)
        {
            tween.destroy();
        }
        tween = Go.to(flames, flamesInDuration, new GoTweenConfig().floatProp("Scale", 1).setEaseType(flamesIn).onComplete(ScaleFlamesDown));
    }


    private void ScaleFlamesDown(AbstractGoTween t)
    {
        // Second stage of the chain: it shrinks the flames back to 0, then ScaleFlamesOut hides
        // them and stops the sound.
        tween = Go.to(flames, flamesOutDuration, new GoTweenConfig().floatProp("Scale", 0).setEaseType(flamesOut).onComplete(ScaleFlamesOut));
    }

    private void ScaleFlamesOut(AbstractGoTween t)
    {
        flames.gameObject.SetActive(false);
        tween = null;
        SoundMgr.PlayFlames("StopFlames");
    }
}
