/*
 * Fills one outfit gallery page with the outfit's name, a lock marker shown when the outfit is not
 * owned, and its gallery sprite. Selecting the page scrolls the gallery to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FEOutfitPage : MonoBehaviour {
	UIPages pages;
	int curIndex;
	public Text nameText;
	public GameObject locked;
	public Image	outfitLeft, outfitRight;

	void OnSetUpPage(UIPages.SetupPage setupPage) {
		pages = setupPage.pages;
		FEOutfits outfits = pages.userData as FEOutfits;
		// Page content and curIndex are set only while a LevelMgr exists; otherwise curIndex keeps
		// its earlier value.
		if (LevelMgr.Exists()) {
			curIndex = setupPage.page;
			EKOutfitDef outfit = outfits.GetOutfit(curIndex);
			if (nameText) {
				nameText.text = outfit.Name;
			}
			if (locked) {
				locked.SetActive(!outfit.Owned);
			}
			outfitLeft.sprite = outfit.gallerySprite;
		}
	}

	public void OnSelect() {
		if(this.pages.curPage != this.curIndex) {
			this.pages.ScrollTo(this.curIndex);
		}
	}
}
