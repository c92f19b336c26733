/*
 * Fills one helmet gallery page with the helmet's lock marker and gallery sprite, using the
 * FEOutfits object held in the gallery's userData. Selecting the page scrolls the gallery to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FEOutfitHelmetPage : MonoBehaviour {
	UIPages pages;
	int curIndex;
	public Text nameText;
	public GameObject locked;
	public Image	image;

	void OnSetUpPage(UIPages.SetupPage setupPage) {
		pages = setupPage.pages;
		if (EKHelmetMgr.Exists()) {
			curIndex = setupPage.page;
			FEOutfits outfits = pages.userData as FEOutfits;
			EKHelmetDef helmet = outfits.GetHelmet(curIndex);
			if (locked) {
				locked.SetActive(helmet.IsLocked);
			}
			image.sprite = helmet != null ? helmet.gallerySprite : null;
		}
	}

	public void OnSelect() {
		// Scrolls only when another page is current, so selecting the page already shown does
		// nothing.
		if(this.pages.curPage != this.curIndex) {
			this.pages.ScrollTo(this.curIndex);
		}
	}
}
