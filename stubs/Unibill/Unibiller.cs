// Stand-in for Unibill's Unibiller (Unibill billing plug-in): a store that never takes payment. Every
// purchase ends in onPurchaseFailed, a restore restores nothing. Items are made for the ids the game asks
// for. onPurchaseCompleteEvent is raised by nothing here: a test raises it through its backing field.
using System;
using System.Collections.Generic;
using Unibill;

public static class Unibiller
{
	private static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();

	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchaseFailedEvent> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseDeferred;

	// The items asked for so far.
	public static PurchasableItem[] AllPurchasableItems
	{
		get
		{
			return new List<PurchasableItem>(items.Values).ToArray();
		}
	}

	// Ready at once; the config argument is unused.
	public static void Initialise(object config)
	{
		UnityEngine.Debug.Log("Unibill: Initialise");
		if(onBillerReady != null)
		{
			onBillerReady(UnibillState.SUCCESS);
		}
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		if(string.IsNullOrEmpty(id))
		{
			return null;
		}
		PurchasableItem item;
		if(!items.TryGetValue(id, out item))
		{
			item = new PurchasableItem(id);
			items[id] = item;
		}
		return item;
	}

	public static void initiatePurchase(PurchasableItem item)
	{
		UnityEngine.Debug.Log("Unibill: purchase " + item.Id + " failed (no store)");
		if(onPurchaseFailed != null)
		{
			onPurchaseFailed(new PurchaseFailedEvent(item, "No store available"));
		}
	}

	public static void restoreTransactions()
	{
		UnityEngine.Debug.Log("Unibill: restore (nothing to restore)");
		if(onTransactionsRestored != null)
		{
			onTransactionsRestored(true);
		}
	}

	public static int GetPurchaseCount(PurchasableItem item)
	{
		return 0;
	}
}
