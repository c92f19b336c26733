/*
 * Runs a paged helmet browser. On entering, it copies the helmet manager's list and sorts it once,
 * sizes the pager from the helmet count and scrolls to the page holding the stored selection. It
 * then subscribes to scroll updates, and each update shows the achievement text for the nearest
 * page and fades that text as the scroll moves off a whole page. When leaving begins, an unlocked
 * helmet on screen that differs from the stored selection becomes the new selection and a metric
 * is logged. OnLeave removes the scroll subscription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class FEHelmets : MonoBehaviour
{

	public UIText title;
	public UIText desc;
	public UIText desc2;
	public UIPages pages;
	public Color unlockedColour;
	public Color lockedColour;

	private EKHelmetDef currentHelmet;
	private List<EKHelmetDef> helmets = null;
	private int curIndex = -1;

	void OnEnter()
	{
		FEHelmetPage helmetPage = pages.pages[0].GetComponent<FEHelmetPage>();
		helmetPage.Init();

		if(helmets==null)
		{
			// The copy is built on the first entry only and reused afterwards, so sorting it
			// leaves the manager's own list in its original order.
			helmets = new List<EKHelmetDef>(UtilsMonoSceneSingleton<EKHelmetMgr>.Instance.helmets);
			helmets.Sort();
		}

		pages.userData = this;
		// Rounds up so a partly filled last page still counts: 7 helmets at 3 per page gives
		// (7+2)/3 = 3 pages.
		pages.numPages = (helmets.Count+helmetPage.NumHelmetsPerPage-1)/helmetPage.NumHelmetsPerPage;
		int gotoPage=0;
		for (int i=0;i<helmets.Count;++i)
		{
			if(helmets[i].Id==EKHelmetMgr.CurSelectedHelmetID)
			{
				// With 3 per page, a match at index 4 gives page 1. With no match the pager stays
				// on page 0.
				gotoPage = i/helmetPage.NumHelmetsPerPage;
				break;
			}
		}
		pages.SetScrollPos(gotoPage, true);
		pages.onSetScrollPos+=SetScrollPosDelegate;
		pages.ResendOnSetUpPage(-1);
		pages.ResetPages();
		// fake the scroll so the descriptions get updated correctly after re-enter
		SetScrollPosDelegate(pages,pages.curPage);
		UpdateSelected(true);
	}

	public EKHelmetDef GetHelmet(int index)
	{
		// Out-of-range indexes return null instead of throwing.
		if(index>=0 && index<helmets.Count)
			return helmets[index];
		return null;
	}

	private void OnBeginLeave()
	{
		if(currentHelmet!=null && !currentHelmet.IsLocked && EKHelmetMgr.CurSelectedHelmetID!=currentHelmet.Id)
		{
			EKHelmetMgr.CurSelectedHelmetID = currentHelmet.Id;
			var param = new Dictionary<string, object>() { {"helmet",EKHelmetMgr.CurSelectedHelmetID} };
			RenrivanMetrics.LogEvent("helmet_chosen", param);
		}
	}

	private void OnLeave()
	{
		pages.onSetScrollPos-=SetScrollPosDelegate;
	}

	private void SetScrollPosDelegate(UIPages pages, float page)
	{
		// Rounds the fractional scroll position to a page index and keeps it within the page
		// count, so 1.4 gives 1.
		int newIndex = Mathf.RoundToInt(page).Clamp(0,pages.numPages-1);
		if(newIndex != curIndex )
		{
			curIndex = newIndex;
			currentHelmet = helmets[curIndex];
			UniSocialAchievement ach= UniSocialAchievements.GetAchievement(currentHelmet.achievementID);
			if(ach!=null)
			{
				title.Text = "\"" + ach.Name + "\"";
				desc.Text = ach.Desc;
				desc2.Text = Language.Get("Ach"+ach.gameID+"Desc2");
			}
			else
			{
				title.Text = "Missing";
				desc.Text = "No achievement set";
				desc2.Text = string.Empty;
			}
		}
		// Alpha falls off twice as fast as the distance from the whole page: distance 0 gives 1,
		// 0.25 gives 0.5, and 0.5 or more gives 0, for example page 1.4 against index 1 gives 0.2.
		float a = 1.0f - (Mathf.Abs(page-newIndex)*2.0f).Clamp(0.0f,1.0f);

		title.Color = title.Color.ReplaceAlpha(a);
		desc.Color = desc.Color.ReplaceAlpha(a);
		desc2.Color = desc2.Color.ReplaceAlpha(a);

	}

	public void UpdateSelected(bool force = false)
	{
	}

	public void SelectionChanged()
	{
		// Asks the pager to set up its pages again so they show the changed selection.
		pages.ResendOnSetUpPage(-1);
	}
}
