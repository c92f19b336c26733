// Stand-in for Unibill's PurchasableItem (Unibill billing plug-in): a store product, made for whatever id
// the game asks for.
public class PurchasableItem
{
	public string Id { get; private set; }
	public string name { get; private set; }
	public decimal priceInLocalCurrency { get; private set; }
	public string isoCurrencySymbol { get; private set; }
	public string localizedPriceString { get; private set; }
	public bool AvailableToPurchase { get; private set; }

	public PurchasableItem(string id)
	{
		Id = id;
		name = id;
		priceInLocalCurrency = 0.99m;
		isoCurrencySymbol = "USD";
		localizedPriceString = "$0.99";
		AvailableToPurchase = true;
	}
}
