/// <summary>
/// Every currency the player holds. CurrencyManager makes one Currency per value below Count, and
/// each is saved under its name ("CurCoins"), so the order is free but Count must stay last.
/// </summary>
public enum Currencies
{
	Coins,
	XP,
	Checkpoints,
	Stars,
	Skull,
	Count,
	// The same as Count: FEShop uses it as "no filter".
	NumCurrencies = Count
}
