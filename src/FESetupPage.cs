/*
 * Sets up one bike-selection page from the FESetup in the pages' userData and drives its lock
 * overlay. OnSetUpPage stores the page's bike and index and then calls UpdateAlpha. Later calls to
 * UpdateAlpha repeat that step, but any id other than the current bike's is ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using Renrivan;

public class FESetupPage : MonoBehaviour {

	// Values
	public Image locked;
	public UIText coinCost;
	public float lockAlpha;
	public Animator anim;

	public GameObject BuyIcon;
	public GameObject LockedIcon;

	// Data
	UIPages pages;
	int curIndex;
	EKBikeDef bike;
	FESetup setup;

	void OnSetUpPage(UIPages.SetupPage setupPage) {
		pages = setupPage.pages;
		setup = pages.userData as FESetup;
		if(!setup) return;
		curIndex = setupPage.page;
		bike = setup.GetBike(curIndex);
		lockAlpha = (bike.CanBuy || bike.Locked) ? 1 : 0;
		float aA = lockAlpha;
		// A forceUnlockID of -2 applies the forceUnlock fade to every bike; for example,
		// forceUnlock 0.3 caps the alpha at 0.7.
		if(bike.Id == setup.forceUnlockID || setup.forceUnlockID == -2) {
			aA = Mathf.Min(1-setup.forceUnlock, aA);
		}
		UpdateAlpha(aA, bike.Id);

		coinCost.Text = bike.Formatted();

		BuyIcon.SetActive(false);
		bool showLock = bike.CanBuy || bike.Locked;
		LockedIcon.SetActive(showLock);
	}


	public void UpdateAlpha(float alpha, int id) {
		if(bike==null || id!=bike.Id) return;
		if(curIndex>=0 && curIndex<setup.bikes.Count) {
			bool unlocked = (bike.Id == setup.forceUnlockID) || bike.Owned;
			setup.bikes[curIndex].Pridevel.Man.gameObject.SetActive(unlocked);
			setup.bikes[curIndex].Pridevel.Bike.Black = unlocked || bike.CanBuy ? 0 : alpha;
		}
		alpha = Mathf.Min(alpha, lockAlpha);
		coinCost.gameObject.SetActive(false);
		locked.gameObject.SetActive(alpha>0);
		anim.Play("BikeSelectLock", 0, alpha);
		coinCost.Color = locked.color;
	}
}
