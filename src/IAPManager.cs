/*
 * Handles store purchases and rewarded-video "purchases". Init hooks the billing and advertising
 * callbacks and starts the biller. InitiatePurchase stores a single completion callback, then
 * shows a video for ids starting with "video", or else opens a processing dialog and starts a
 * store purchase. The outcome paths end in DoPurchaseFinished, which fires the global
 * onPurchaseFinished and then the stored callback once, with the item id or null. Store results
 * close the processing dialog first.
 */
using UnityEngine;
using System.Collections.Generic;
using Unibill;
using System;

public class IAPManager : UtilsMonoSceneSingleton<IAPManager>
{
	// Item Lists
	public CurrencyIAP[] iap;
    /// <summary>
    /// Shared analytics parameters, cleared at the start of each completed purchase.
    /// </summary>
    private Dictionary<string,object> eventParams = new Dictionary<string,object>();

	public static Action onPurchaseFinished;
    public static bool initialized;

    /// <summary>
    /// Only one callback can be pending; a new InitiatePurchase replaces an earlier one.
    /// </summary>
    private static Action<string> onFinished; 
	private static CurrencyIAP purchasing;
	private static UIQuestion.Question contactingStore;

    public static Action onItemsUpdated = null;

    public override void Init()
	{
        UtilsAdvertising.onReward += OnRewardVideo;
        Unibiller.onBillerReady += onBillerReady;
        Unibiller.onTransactionsRestored += onTransactionsRestored;
        Unibiller.onPurchaseFailed += onFailed;
        Unibiller.onPurchaseCompleteEvent += onPurchased;
        Unibiller.onPurchaseDeferred += onDeferred;
        Unibiller.Initialise(null);
    }

	/// <summary>
	/// Linear search by id; returns null when no entry matches.
	/// </summary>
	public CurrencyIAP GetCurrencyIAP(string id)
	{
		for(int i = 0; i < iap.Length; i++) 
		{
			if(iap[i].iapID == id)
			{
				return iap[i];
			}
		}
		
		return null;
	}

    private void onBillerReady(UnibillState state)
    {
        Debug.Log("onBillerReady:" + state);
        // Any state other than a critical error counts as ready.
        initialized = (state != UnibillState.CRITICAL_ERROR);

        if (onItemsUpdated != null)
            onItemsUpdated();
    }

    private void onTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
    }

    private void onPurchased(PurchaseEvent e)
    {
		string itemID = e.PurchasedItem.Id;

		Debug.Log("Purchase OK: " + itemID);
        CurrencyIAP currencyIAP = GetCurrencyIAP(itemID);

        eventParams.Clear();
        eventParams["Cost"] = e.PurchasedItem.priceInLocalCurrency;
        eventParams["Currency"] = e.PurchasedItem.isoCurrencySymbol;

        // Currency packs are matched first. Otherwise "pridevel.bike" is 13 characters, so
        // Substring(13) is the bike number, e.g. "pridevel.bike7" gives 7. A non-numeric suffix or
        // an unknown bike grants nothing, but the purchase still finishes.
        if (currencyIAP != null)
        {
            CurrencyManager.GetCurrency(currencyIAP.currency).Reward(currencyIAP.Amount, itemID);
            eventParams["Amount"] = currencyIAP.Amount;

            RenrivanMetrics.LogEvent("Purchase" + currencyIAP.currency.ToString(), eventParams);
        }
        else if (itemID.StartsWith("pridevel.bike"))
		{
			int bikeID = 0;
			if (Int32.TryParse(itemID.Substring(13), out bikeID))
			{
				EKBikeDef bike = EKBikeMgr.GetBikeByID(bikeID);
				if (bike != null)
				{
					Debug.Log("User bought " + bike.name);

					RenrivanMetrics.LogEvent("Purchase" + bike.name, eventParams);
					bike.Buy(null, "RealMoney");
				}
			}
		}

        Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));

        if (Facebook.Unity.FB.IsInitialized)
        {
            // "ID" is added only for this log, after the metrics event has already been sent.
            eventParams["ID"] = e.PurchasedItem.Id;

            Facebook.Unity.FB.LogPurchase((float)e.PurchasedItem.priceInLocalCurrency, e.PurchasedItem.isoCurrencySymbol, eventParams);
        }

        PurchaseFinished(e.PurchasedItem);
    }
    private void onCancelled(PurchasableItem item)
    {
        Debug.Log("Purchase canceled: " + item.Id);

        PurchaseFinished(null);
    }
    private void onDeferred(PurchasableItem item)
    {
        Debug.Log("Purchase deferred blud: " + item.Id);

        PurchaseFinished(null);
    }
    /// <summary>
    /// The completion runs only after the processing dialog has closed, via its callback.
    /// </summary>
    private void PurchaseFinished(PurchasableItem item)
    {
        UIProcessing.Close(
            () =>
            {
                DoPurchaseFinished(item != null ? item.Id : null);
            }
        );
    }
    private void onFailed(PurchaseFailedEvent e)
    {
        Debug.Log("Purchase failed: " + e.Message);
        PurchaseFinished(null);
    }

	private static void DoPurchaseFinished(string id)
	{
		Debug.Log("VAD DoPurchaseFinished " + id);

		if (onPurchaseFinished != null)
			onPurchaseFinished();
		
		// The callback is cleared before it is invoked, so it fires once. A callback that starts
		// another purchase keeps the new callback.
		Action<string> fin = onFinished;
        onFinished = null;
        if (fin != null)
            fin(id);
	}
    public static void OnRewardVideo(string a, string b, int amount)
    {
        Debug.Log("VAD OnRewardVideo " + a + ", " + b + ", " + (purchasing != null ? purchasing.iapID : "null"));
        // Rewards when the video matches the pending item or b is "Coins"; otherwise it reports
        // null. The close handler is removed after either outcome, so a later close cannot report
        // a second finish.
        if (purchasing != null && (a == purchasing.iapID || b == "Coins"))
        {
            CurrencyManager.GetCurrency(purchasing.currency).Reward(purchasing.Amount, purchasing.iapID);

            DoPurchaseFinished(purchasing.iapID);
        }
        else
            DoPurchaseFinished(null);

		UtilsAdvertising.onVideoAdClosed -= OnSkipVideo;
    }

    public static void OnSkipVideo()
    {
        Debug.Log("VAD OnSkipVideo");
        // A video closed without a reward finishes with null.
        DoPurchaseFinished(null);
		UtilsAdvertising.onVideoAdClosed -= OnSkipVideo;
	}

    public static void InitiatePurchase(string item, Action<string> onFinished = null)
    {
		IAPManager.onFinished = onFinished;
        // Video ids skip the store. If no entry matches or no ad is ready, the purchase finishes
        // with null at once.
        if (item.StartsWith("video"))
        {
            purchasing = UtilsMonoSceneSingleton<IAPManager>.Instance.GetCurrencyIAP(item);
            if (purchasing != null && UtilsAdvertising.VideoAvailiable())
            {
                UtilsAdvertising.ShowVideo(item);
				UtilsAdvertising.onVideoAdClosed += OnSkipVideo;
            }
            else
                DoPurchaseFinished(null);
        }
        else
        {
            PurchasableItem pi = Unibiller.GetPurchasableItemById(item);
            // An id the store does not know finishes immediately with null.
            if (pi == null)
                DoPurchaseFinished(null);
			else
            {
                UIProcessing.Open();
                Unibiller.initiatePurchase(pi);
            }
		}
    }
}
