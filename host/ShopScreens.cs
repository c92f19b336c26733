using System;
using UnityEngine;

/// <summary>
/// Builds the garage and shop screens as the game's scenes hold them: the bike picker "Setup", the
/// bike's page "BikeInfo", the "Upgrade" pop-up, "Outfits", "Helmets" and "Shop", and the info bar
/// shown over them with the coins and the XP bar. The store's catalogue is made known here, as the
/// billing plug-in's configuration lists the game's products.
/// </summary>
public static class ShopScreens
{
	/// <summary>
	/// Screens the info bar slides away for: the boot, the main menu and the run.
	/// </summary>
	static readonly string[] NoInfoBar = { "Splash", "Intro", "Main", "LoadingLevel", "HUD", "Pause", "Crashed", "Credits" };

	public static void Build()
	{
		Catalogue();
		Backdrop();
		InfoBar();
		Setup();
		BikeInfo();
		Upgrade();
		Outfits();
		Helmets();
		Shop();
	}

	/// <summary>
	/// Every product id the game sells for money: the currency packs and the bikes with an in-app id.
	/// Videos are not store products.
	/// </summary>
	static void Catalogue()
	{
		foreach (CurrencyIAP product in UtilsMonoSceneSingleton<IAPManager>.Instance.iap)
		{
			if (!product.iapID.StartsWith("video"))
				Unibiller.GetPurchasableItemById(product.iapID);
		}
		foreach (EKBikeDef bike in EKBikeMgr.Instance.bikes)
			Unibiller.GetPurchasableItemById(bike.iapID);
	}

	/// <summary>
	/// A screen root whose components are added and wired while it is off, so they wake with their
	/// fields set, as a loaded scene's do.
	/// </summary>
	static T Screen<T>(string name, bool visible, Action<T> wire) where T : Component
	{
		GameObject root = GameStart.Scene(name, false);
		T screen = Placeholders.Fill(root.AddComponent<T>());
		wire(screen);
		root.SetActive(true);
		root.SetActive(visible);
		return screen;
	}

	/// <summary>
	/// The page objects a carousel reuses as it scrolls, each with the script that fills a page.
	/// </summary>
	static T[] Pages<T>(UIPages pages, int count, bool fill = true) where T : Component
	{
		T[] made = new T[count];
		for (int i = 0; i < count; i++)
			made[i] = GameStart.Child<T>(pages.transform, "Page" + i, fill);
		return made;
	}

	/// <summary>
	/// The menu backdrop behind the screens: a turning ring of stars, each turning where the ring
	/// places it, and a bar that screens move, made for a 4:3 screen and scaled to a wider one.
	/// </summary>
	static void Backdrop()
	{
		GameObject root = GameStart.Scene("Background", false);
		EKBackground background = root.AddComponent<EKBackground>();
		root.AddComponent<FEAspectScale>();
		Transform ring = new GameObject("Stars", typeof(EKRotate)).transform;
		ring.SetParent(root.transform, false);
		// The ring turns slowly, deals each star a place around it, and each star turns; they wake
		// with the backdrop, so each star finds its ring.
		ring.GetComponent<EKRotate>().speed = new Vector3(0f, 0f, 2f);
		ring.gameObject.AddComponent<FEBackgroundStarMgr>().distanceCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 0f, 0f));
		Transform star = new GameObject("Star", typeof(SpriteRenderer)).transform;
		star.SetParent(ring, false);
		star.gameObject.AddComponent<FEBackgroundStar>();
		background.stars = new[] { star };
		Transform bar = new GameObject("Bar", typeof(SpriteRenderer)).transform;
		bar.SetParent(root.transform, false);
		background.bars = new[] { bar };
		root.SetActive(true);
	}

	static void InfoBar()
	{
		Screen<FEInfoBar>("InfoBar", true, bar =>
		{
			bar.doNotShowOn.AddRange(NoInfoBar);
			// The coin sound follows the burst of coins gained, on the same object.
			UnityEngine.Object.Destroy(bar.gainCoins.gameObject);
			bar.gainCoins = bar.gainCoinsAudio.gameObject.AddComponent<ParticleSystem>();
			// Both coin effects are bursts, which end by themselves.
			foreach (ParticleSystem burst in new[] { bar.gainCoins, bar.fromGainCoins })
			{
				burst.loop = false;
				burst.duration = 1f;
			}
			bar.bikeLevel.bolts = new FEBikeLevel.Bolt[3];
			Placeholders.Fill(bar.bikeLevel);
			// The trophies' count sits in a panel of its own, which the bar hides.
			Transform trophies = new GameObject("Trophies").transform;
			trophies.SetParent(bar.transform, false);
			bar.trophiesText.transform.SetParent(trophies, false);
		});
	}

	static void Setup()
	{
		Screen<FESetup>("Setup", false, setup =>
		{
			// The rider the intro shows on bike 32, as the scene sets it.
			Content.Fill(setup, Content.Load("Items.json").GetProperty("setupScreen"));
			setup.bikeCamera.gameObject.AddComponent<UIScreenTransitionCamera>();
			// The screen's canvas is in the world, so its raycaster sorts by an order of its own.
			UnityEngine.Object.Destroy(setup.graphicRaycaster.gameObject);
			setup.graphicRaycaster = setup.canvas.gameObject.AddComponent<WorldRaycaster>();
			// The bikes are lined up where the example stands; the intro draws them above the rest.
			Transform bikes = new GameObject("Bikes").transform;
			bikes.SetParent(setup.transform, false);
			setup.exampleBike.transform.SetParent(bikes, false);
			setup.intro.changeSortingOrderOn = bikes;
			GameStart.DefaultButton(setup.gameObject, setup.nextButton.gameObject);
			Placeholders.Fill(setup.showHideBar);
			foreach (FESetupPage page in Pages<FESetupPage>(setup.pages, 3))
				page.anim = page.gameObject.AddComponent<Animator>();
		});
	}

	/// <summary>
	/// The bike's page, over scenery whose layers scroll past: the clouds at their own speed, the
	/// hills and the road as much faster as the shown bike is fast.
	/// </summary>
	static void BikeInfo()
	{
		Screen<FEBikeInfo>("BikeInfo", false, info =>
		{
			string[] layers = { "Clouds", "Hills", "Road" };
			for (int i = 0; i < layers.Length; i++)
			{
				ParallaxClouds layer = GameData.Part(info.bikeScene, layers[i], typeof(ParallaxClouds)).GetComponent<ParallaxClouds>();
				layer.speedMS = new Vector3(i + 1f, 0f, 0f);
				layer.wrapWidth = 100f;
				GameData.Part(layer.transform, "Piece", typeof(SpriteRenderer));
			}
		});
	}

	static void Upgrade()
	{
		Screen<FEUpgrade>("Upgrade", false, upgrade =>
		{
			upgrade.bolts = new FEUpgrade.Bolt[3];
			Placeholders.Fill(upgrade);
			// The flare ends with an animation event, which only an animated flame plays.
			upgrade.flames.gameObject.AddComponent<Animator>();
		});
	}

	static void Outfits()
	{
		Screen<FEOutfits>("Outfits", false, outfits =>
		{
			// The buy and choose buttons slide together on a panel of their own.
			Transform buttons = new GameObject("Buttons", typeof(RectTransform)).transform;
			buttons.SetParent(outfits.transform, false);
			outfits.buyButton.transform.SetParent(buttons, false);
			outfits.chooseButton.transform.SetParent(buttons, false);
			Pages<FEOutfitPage>(outfits.pages, 3);
			Pages<FEOutfitHelmetPage>(outfits.helmetPages, 3);
			// The flames that a bought outfit sets off grow and shrink by one scale.
			outfits.flames.transforms = new[] { GameData.Part(outfits.flames.transform, "Flame", typeof(SpriteRenderer)) };
		});
	}

	static void Helmets()
	{
		Screen<FEHelmets>("Helmets", false, helmets =>
		{
			// One helmet a page: the screen reads the page number as the helmet's place.
			foreach (FEHelmetPage page in Pages<FEHelmetPage>(helmets.pages, 3, false))
				GameStart.Child<FEHelmet>(page.transform, "Helmet");
		});
	}

	static void Shop()
	{
		Screen<FEShop>("Shop", false, shop =>
		{
			Pages<FEShopPage>(shop.pages, 3);
			// The restore button, and the rewarded-video button kept to the ads' availability.
			GameStart.Child<FERestorePurchases>(shop.transform, "Restore");
			GameStart.Child<VideoAdvert>(shop.transform, "Video");
		});
	}
}
