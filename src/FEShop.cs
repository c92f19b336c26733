/*
 * Builds the shop's list of item ids, one per page, and tracks how the shop was opened and closed.
 * OnEnter logs a metrics event, fills the list through UpdateItems and keeps it subscribed to item
 * updates until OnLeave. FEShopPage pages read their entry back through GetItem using the pages'
 * userData. A static onClosed callback, set by PopUp or Close, runs once when a backward move
 * leaves this shop.
 */
using UnityEngine;
using System.Collections.Generic;

public class FEShop : UtilsMonoSceneSingleton<FEShop>, FEDisableInfoBar {
	public UIPages pages;
	public GameObject noItems;
	LevelDef level;
	static System.Action onClosed;
	List<string> items = new List<string>();
	Dictionary<string, object> eventParams = new Dictionary<string, object>();

	public UnityEngine.UI.Mask popupMask;
	public UnityEngine.UI.Image popupMaskImage;
	public UnityEngine.UI.Image[] popupImages;
	public GameObject[] popupObjects;
	bool popped = false;

	/// <summary>
	/// When the shop was popped up over another screen, the info bar keeps its current state;
	/// otherwise it is shown.
	/// </summary>
	FEInfoBar.InforBarAction FEDisableInfoBar.ShouldDisable(object sceneData) {
		if(popped) {
			return FEInfoBar.InforBarAction.leaveAsIs;
		} else {
			return FEInfoBar.InforBarAction.show;
		}
	}

	void ShowPopupGfx(bool show) {
		if(popupMask) {
			popupMask.enabled = show;
		}
		if(popupMaskImage) {
			popupMaskImage.enabled = show;
		}
		for(int i = 0; i < popupImages.Length; i++) {
			popupImages[i].enabled = show;
		}
		for(int i = 0; i < popupObjects.Length; i++) {
			popupObjects[i].SetActive(show);
		}
	}

	//hack
	Currencies filter;

	/// <summary>
	/// Any page index outside the list returns null, so that page shows no item.
	/// </summary>
	public string GetItem(int pageNum) {
		if(pageNum<0 || pageNum>=items.Count) {
			return null;
		} else {
			return items[pageNum];
		}
	}

	public override void Init() {
		pages.userData = this;
		//for IInit
	}

	void OnLeave() {
		IAPManager.onItemsUpdated -= UpdateItems;
	}

	public void UpdateItems() {
		int curPage = Mathf.RoundToInt(pages.curPage);
		pages.numPages = 0;
		items.Clear();
		bool theyCanPurchase;
		theyCanPurchase = IAPManager.initialized && Unibiller.AllPurchasableItems.Length > 0;
		
		if(theyCanPurchase) {

			foreach(PurchasableItem item in Unibiller.AllPurchasableItems) {
				bool itemAvailable = item.AvailableToPurchase;
				if(filter!=Currencies.NumCurrencies || !itemAvailable) {
 					CurrencyIAP currencyItem = UtilsMonoSceneSingleton<IAPManager>.Instance.GetCurrencyIAP(item.Id);
					// An item is listed only when it is available and maps to a currency IAP whose
					// currency equals filter.
					if(itemAvailable && currencyItem!=null && currencyItem.currency==filter) {
						items.Add(item.Id);
					}
				}
			}

		}
		// A video entry is appended last when a video ad is available, so the list can have
		// entries without store access.
		if(UtilsAdvertising.VideoAvailiable()) {
			items.Add("video.coinpacka");
		}
		pages.userData = this;
		pages.numPages = items.Count;

		if(curPage>items.Count) {
			curPage = 0;
		}
		if(curPage<0) {
			curPage = 0;
		}
		
		if(items.Count > 0) {
			pages.SetScrollPos(curPage, true);
			pages.ResendOnSetUpPage();
		}

		noItems.SetActive(pages.numPages == 0);
		pages.gameObject.SetActive(pages.numPages != 0);

	}

	public static void PopUp(Currencies filterC, System.Action onClosed) {
		FEShop.onClosed = onClosed;
		UtilsHistory.PopUp(Instance.gameObject, null);
	}

	public void OnEnter() {
		popped = UtilsHistory.CurrentHistoryEntry().wasPoppedUp;
		ShowPopupGfx(popped);
		eventParams["PoppedUp"] = popped ? 1 : 0;
		RenrivanMetrics.LogEvent("ShowShop", eventParams, false);
		UpdateItems();
		IAPManager.onItemsUpdated += UpdateItems;
		UtilsHistory.OnFinishGoTo += OnGotoCompleted;
	}
	void OnGotoCompleted (GameObject from, GameObject to) {
		if(from!=gameObject) {
			return;
		}
		
		if(UtilsHistory.LastMoveDirection>0) {
			return;
		}

		// Unsubscribes only on a backward move away from this shop. The callback is cleared before
		// it runs, so it fires once even if it reopens the shop.
		UtilsHistory.OnFinishGoTo -= OnGotoCompleted;
		// didn't just move into this scene
		// clear the callback
		System.Action oC = onClosed;
		onClosed = null;
		if(oC!=null) {
			oC();
		}
	}

	public static void Close(System.Action onClosed) {
		FEShop.onClosed = onClosed;
		UtilsHistory.GoBack();
	}


}
