/*
 * Exercises the setup, shop, upgrade and outfit screens and the currency rules beneath them. These
 * include locked and coin-bought bikes, upgrades, outfits and helmets, in-app purchases and video
 * offers. Most tests start from ToSetup, drive the screens with send commands and answer the
 * guide's questions, then read the guide's text through Asked and the balance through Coins.
 * StorePays rewires the billing events by reflection so that a purchase reported as failed
 * completes instead. The test that needs payment calls it only after checking that nothing is
 * given without it.
 */
using System;
using System.IO;
using System.Reflection;
using Unibill;
using Xunit;

public class ShopTests
{
	static void ToSetup()
	{
		Play.ToMain();
		Play.Run("goto Setup", "frames 180");
	}

	/// <summary>
	/// The guide asks every question, whoever the caller names.
	/// </summary>
	static string Asked
	{
		get { return UIQuestionCharacter.Instance.characters[(int)UIQuestionCharacter.Character.personalAssistant].messageText.Text; }
	}

	static int Coins
	{
		get { return CurrencyManager.Amount(Currencies.Coins); }
	}

	/// <summary>
	/// The store takes payment: the stand-in's unpaid answer is turned into a completed purchase of
	/// the same item, raised through the event's backing field.
	/// </summary>
	static void StorePays()
	{
		// The complete handler is read once here, so handlers added to it later are not called;
		// replacing the failure field's value also drops any failure handlers it held.
		BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
		Action<PurchaseEvent> completed = (Action<PurchaseEvent>)typeof(Unibiller).GetField("onPurchaseCompleteEvent", flags).GetValue(null);
		typeof(Unibiller).GetField("onPurchaseFailed", flags).SetValue(null, (Action<PurchaseFailedEvent>)(e => completed(new PurchaseEvent(e.PurchasedItem))));
	}

	[Fact]
	public void ALockedBikeSaysWhyAndTheOwnedOneGoesOnToTheLevels()
	{
		if (Isolated.Run(this)) return;
		StringWriter log = Play.CaptureLog();
		Play.ToMain();
		// The first entry's intro shows bike 32 unlocked a while, then locks it and scrolls back.
		Play.Run("goto Setup", "frames 60");
		// Page1 shows unlocked during the intro; after 120 frames, three steps on select a bike
		// whose unlock needs level 102.
		Assert.False(Commands.Find("Setup/pages/Page1/locked").activeSelf);
		Play.Run("frames 120", "send Setup OnNextPrev 3", "frames 30", "send Setup OnSelect", "frames 60");
		Assert.Equal("QuestionCharacter", Play.Screen);
		Assert.Equal(string.Format(Language.Get("UnlockBikeCompleteLevel"), LevelMgr.GetLevelByID(102).GetFullLevelAndDayName()), Asked);

		// Answer 1 closes the question; three steps back and select move on to Levels and save
		// bike 0 as selected.
		Play.Run("send QuestionCharacter OnAnswer 1", "frames 60", "send Setup OnNextPrev -3", "frames 30", "send Setup OnSelect", "frames 60");
		Assert.Equal("Levels", Play.Screen);
		Assert.True(TDPlayerPrefs.HasKey("CurSelectedBike"));
		Assert.Equal(0, EKBikeMgr.SelectedBikeID);
		// Every bike was shown, shaded by its state, without a fault.
		Assert.DoesNotContain("Exception", log.ToString());
	}

	[Fact]
	public void ABikeIsBoughtWithCoinsOnlyWhenThereAreEnough()
	{
		if (Isolated.Run(this)) return;
		ToSetup();
		EKBikeDef bike = EKBikeMgr.GetBikeByID(1);
		// From 0 coins bike 1 is unaffordable, and answer 2 goes to the shop without buying.
		Play.Run("send Setup OnNextPrev 1", "frames 30", "send Setup OnSelect", "frames 60", "send BikeInfo OnBuy", "frames 60");
		Assert.Equal(string.Format(Language.Get("CantAfford"), bike.Name, bike.prices[0].Formatted), Asked);
		Play.Run("send QuestionCharacter OnAnswer 2", "frames 120");
		Assert.Equal("Shop", Play.Screen);
		Assert.False(bike.Owned);

		CurrencyManager.Reward(Currencies.Coins, 10500);
		Play.Run("back", "frames 60", "send BikeInfo OnBuy", "frames 500");
		// 10,500 coins less bike 1's price leave 500, so the price is 10,000; 500 frames let the
		// purchase play out before Setup returns.
		Assert.Equal(500, Coins);
		Assert.Equal("500", FEInfoBar.Instance.coinsCount.Text);
		// Ownership is saved under ItemBike followed by the bike's id.
		Assert.Equal(1, TDPlayerPrefs.GetInt("ItemBike1"));
		Assert.Equal(1, EKBikeMgr.SelectedBikeID);
		Assert.Equal("Setup", Play.Screen);
		Assert.False(FESetup.showUnlockBike);
	}

	[Fact]
	public void AnUpgradeRaisesTheLevelAndStatsForItsPrice()
	{
		if (Isolated.Run(this)) return;
		int upgraded = -1;
		FEUpgrade.onUpgradeBike += id => upgraded = id;
		// As the level list does for a level that needs a better bike.
		FESetup.showUpgrade = true;
		ToSetup();
		Assert.Equal("Upgrade", Play.Screen);
		EKBikeDef bike = EKBikeMgr.GetBikeByID(0);

		// With no coins the upgrade asks a question, and answer 1 leaves the level at 0.
		Play.Run("send Upgrade OnUpgrade", "frames 60");
		Assert.Equal("QuestionCharacter", Play.Screen);
		Play.Run("send QuestionCharacter OnAnswer 1", "frames 60");
		Assert.Equal(0f, bike.Level);
		Assert.Equal("Upgrade", Play.Screen);

		CurrencyManager.Reward(Currencies.Coins, 1200);
		Play.Run("send Upgrade OnUpgrade", "frames 60");
		// 1200 coins less the price leave 200, so the first upgrade costs 1000; level 1 switches
		// curStats to levelStats[1] and raises onUpgradeBike with bike 0.
		Assert.Equal(1f, bike.Level);
		Assert.Same(bike.levelStats[1], bike.curStats);
		Assert.Equal(200, Coins);
		Assert.Equal(0, upgraded);
		// The end of the flare-up returns to Setup.
		Play.Run("send Upgrade/flames OnFinishedFlareUp", "frames 60");
		Assert.Equal("Setup", Play.Screen);
	}

	[Fact]
	public void OnlyAnOwnedOutfitOrUnlockedHelmetIsChosen()
	{
		if (Isolated.Run(this)) return;
		ToSetup();
		// Outfit 2 is chosen and bought with no coins, so a question appears and answer 1 leaves
		// it unowned.
		Play.Run("goto Outfits", "frames 60", "send Outfits/pages IncDecPage 2", "frames 30", "send Outfits OnChoose", "send Outfits OnBuy", "frames 60");
		Assert.Equal("QuestionCharacter", Play.Screen);
		Play.Run("send QuestionCharacter OnAnswer 1", "frames 60");
		Assert.False(EKOutfitMgr.GetOutfitByID(2).Owned);

		CurrencyManager.Reward(Currencies.Coins, 5000);
		Play.Run("send Outfits OnBuy", "send Outfits/helmetPages IncDecPage -1", "frames 30", "send Outfits OnChoose", "frames 60");
		// 5000 coins buy outfit 2 exactly, leaving 0, and the helmet page stepped back chooses
		// helmet 0.
		Assert.Equal(0, Coins);
		Assert.Equal("Setup", Play.Screen);
		Assert.Equal(2, TDPlayerPrefs.GetInt("CurSelectedOutfit"));
		Assert.Equal(0, TDPlayerPrefs.GetInt("CurSelectedHelmet"));

		// The Skull helmet is locked: scrolling to it chooses nothing.
		Play.Run("goto Helmets", "frames 60", "send Helmets/pages IncDecPage 3", "frames 30", "back", "frames 60");
		Assert.Equal(0, EKHelmetMgr.CurSelectedHelmetID);
		// Helmet page 1 is unlocked, so going back from it saves helmet 1.
		Play.Run("goto Helmets", "frames 60", "send Helmets/pages IncDecPage 1", "frames 30", "back", "frames 60");
		Assert.Equal(1, TDPlayerPrefs.GetInt("CurSelectedHelmet"));
	}

	[Fact]
	public void InAppPurchasesGiveOnlyWhenPaid()
	{
		if (Isolated.Run(this)) return;
		ToSetup();
		EKBikeDef bike = EKBikeMgr.GetBikeByID(2);
		Play.Run("goto Shop", "frames 60");
		Assert.Equal(2, Commands.Find("Shop").GetComponent<FEShop>().pages.numPages);
		Play.Run("send Shop/pages/Page0 OnSelect", "frames 60", "send Shop/Restore OnRestorePurchases", "frames 60");
		// Neither the restore, a direct purchase of the checkpoint pack nor buying bike 2 gives
		// anything while the store does not pay.
		IAPManager.InitiatePurchase("pridevel.checkpointsa");
		Play.Run("frames 60", "back", "frames 60", "send Setup OnNextPrev 2", "frames 30", "send Setup OnSelect", "frames 60", "send BikeInfo OnBuy", "frames 60");
		Assert.Equal(0, Coins);
		Assert.Equal(0, CurrencyManager.Amount(Currencies.Checkpoints));
		Assert.False(bike.Owned);
		Assert.Equal("BikeInfo", Play.Screen);

		StorePays();
		// After StorePays, buying bike 2 and the first shop item both complete: the bike is owned
		// and selected, and the balance ends at 25,000.
		Play.Run("send BikeInfo OnBuy", "frames 60", "goto Shop", "frames 60", "send Shop/pages/Page0 OnSelect", "frames 120");
		Assert.True(bike.Owned);
		Assert.Equal(2, EKBikeMgr.SelectedBikeID);
		Assert.Equal(25000, Coins);
		Assert.Equal("Setup", Play.Screen);
	}

	[Fact]
	public void WithNoAdAVideoOfferGivesNothing()
	{
		if (Isolated.Run(this)) return;
		ToSetup();
		Play.Run("goto Shop", "frames 60", "send Shop/Video ShowVideo Shop", "frames 60");
		// With no ad, the shop has no item at index 2.
		Assert.Null(Commands.Find("Shop").GetComponent<FEShop>().GetItem(2));
		string finished = "none";
		IAPManager.InitiatePurchase("video.coinpacka", id => finished = id);
		// finished starts as "none", so the Null check shows that the callback ran with null
		// rather than never ran.
		Assert.Null(finished);
		Assert.Equal(0, Coins);
	}

	[Fact]
	public void CurrenciesAreRewardedSpentAndFormattedByTheirRules()
	{
		if (Isolated.Run(this)) return;
		Currency coins = CurrencyManager.GetCurrency(Currencies.Coins);
		int shortBy = 0;
		coins.onCantAfford += spend => shortBy = spend;
		CurrencyManager.Reward(Currencies.Coins, 300, "Test");
		Assert.True(CurrencyManager.CanAfford(Currencies.Coins, 300));
		Assert.False(CurrencyManager.Spend(Currencies.Coins, 301));
		// onCantAfford reports the amount asked, 301, not the shortfall of 1.
		Assert.Equal(301, shortBy);
		Assert.True(CurrencyManager.Spend(Currencies.Coins, 100));
		Assert.Equal(200, coins.Amount);
		// Received and spent totals are kept apart from the balance: 300 in, 100 out, 200 left.
		Assert.Equal(300, TDPlayerPrefs.GetInt("CurCoinsReceived"));
		Assert.Equal(100, TDPlayerPrefs.GetInt("CurCoinsSpent"));
		// Negative amounts throw ArgumentException for both spending and rewarding.
		Assert.Throws<ArgumentException>(() => CurrencyManager.Spend(Currencies.Coins, -1));
		Assert.Throws<ArgumentException>(() => CurrencyManager.Reward(Currencies.Coins, -1));
		Assert.Equal(0, CurrencyManager.Amount(Currencies.XP));

		Assert.Equal("25,000", CurrencyManager.Format(Currencies.Coins, 25000));
		// Coins format with thousands separators by default; once customFormatter is set, it
		// builds the text instead, giving "Stars:3".
		Currency.customFormatter = (currency, amount, symbol) => currency.currency + ":" + amount;
		Assert.Equal("Stars:3", CurrencyManager.Format(Currencies.Stars, 3));
	}
}
