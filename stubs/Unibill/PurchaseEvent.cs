// Stand-in for Unibill's PurchaseEvent (Unibill billing plug-in): a completed purchase. The billing
// stand-in never makes one; only tests do.
namespace Unibill
{
	public class PurchaseEvent
	{
		public PurchasableItem PurchasedItem { get; private set; }

		public PurchaseEvent(PurchasableItem purchasedItem)
		{
			PurchasedItem = purchasedItem;
		}
	}
}
