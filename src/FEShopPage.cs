/*
 * Shows one shop item per page, using the id from FEShop.GetItem to pick the matching child icon,
 * description, amount and price text. Update animates the sparkle images over time. OnSelect
 * starts the purchase and goes back only after a non-video purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using Renrivan;
public class FEShopPage : MonoBehaviour {
	public UIText descriptionText;
	public UIText priceText;
	public UIText amountText;

	public Transform icons;
	public UnityEngine.UI.Image[] sparkles;
	public float sparkleDuration = 1;
	public float rotateSpeed = 10;
	float timeOffset;
	int numSparkles;
	public string item;

	FEShop shop;

	void OnSetUpPage(UIPages.SetupPage setupPage) {
		if(setupPage.pages.userData!=null) {
			shop = setupPage.pages.userData as FEShop;
			item = shop.GetItem(setupPage.page);
		}

		numSparkles = 0;
		if(item!=null && !item.StartsWith("video") && item.Length>0) {
			// The sparkle count comes from the id's final letter: an id ending in 'a' gives 1
			// sparkle, and one ending in 'c' gives 3.
			numSparkles = item[item.Length-1]-'a'+1;
		}
		// Shifts each page's sparkle cycle by three seconds per page index so that neighbouring
		// pages do not pulse together.
		timeOffset = setupPage.page*3;
		amountText.Text = string.Empty;
		CurrencyIAP currencyIAP = item==null ? null : UtilsMonoSceneSingleton<IAPManager>.Instance.GetCurrencyIAP(item);

		for(int i = 0; i < icons.childCount; i++) {
			Transform t = icons.GetChild(i);
			t.gameObject.SetActive(item!=null && t.name==item);
		}

		if(currencyIAP!=null) {
			if(descriptionText) {
				descriptionText.Text = Language.Get(currencyIAP.currency.ToString());
			}

			if(amountText) {
				amountText.Text = currencyIAP!=null ? "<#00000000>_</color><space=40>" + CurrencyManager.Format(currencyIAP.currency, currencyIAP.Amount) : string.Empty;
			}
		} else {
		}

		if(priceText && item!=null) {
			if(item.StartsWith("video")) {
				priceText.Text = Language.Get("ButtonWatch");
			} else {
				PurchasableItem listing = Unibiller.GetPurchasableItemById(item);
				priceText.Text = listing!=null ? listing.localizedPriceString : string.Empty;
			}
		}
	}

	public void Update() {
		Sparkle(Time.time+timeOffset, sparkleDuration);
	}

	void Sparkle(float time, float duration) {
		time %= duration;
		// Each cycle, phase runs from 0 to sparkles.Length+2, and sparkle i peaks when phase
		// equals i+1. For example, at phase 2.5 both sparkle 1 and sparkle 2 have alpha 0.5.
		float phase = (sparkles.Length + 2)*time/duration;
		Color c = Color.white;
		for(int i = 0; i < sparkles.Length; i++) {
			float angle = time*360/(rotateSpeed+i);
			c.a = 0;
			if(i < numSparkles) {
				c.a = 1-Mathf.Abs(phase-(i+1));
				if(c.a<0) c.a = 0;
			}

			sparkles[i].gameObject.SetActive(c.a!=0);
			sparkles[i].transform.localEulerAngles = new Vector3(0, 0, angle);
			sparkles[i].color = c;
		}
	}

	public void OnSelect() {
		IAPManager.InitiatePurchase(item, OnPurchased);
	}

	void OnPurchased(string item) {

		if(item!=null && !item.StartsWith("video")) {
			UtilsHistory.GoBack();
		} else {
			// showed a video, go back to the shop
		}
	}
}
