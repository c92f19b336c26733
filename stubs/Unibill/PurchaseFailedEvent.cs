// Stand-in for Unibill's PurchaseFailedEvent (Unibill billing plug-in): a purchase that ended unpaid.
namespace Unibill
{
	public class PurchaseFailedEvent
	{
		public PurchasableItem PurchasedItem { get; private set; }
		public string Message { get; private set; }

		public PurchaseFailedEvent(PurchasableItem purchasedItem, string message)
		{
			PurchasedItem = purchasedItem;
			Message = message;
		}
	}
}
