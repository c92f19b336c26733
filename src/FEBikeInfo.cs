/*
 * Drives the bike detail screen in the shop. OnEnter takes the bike passed in, or reuses the one
 * kept from the last visit, and fills in the owned/buy panels, description, price and split name.
 * It then builds or reuses the 3D bike, levels it on its wheels and sets the background layers
 * scrolling at the bike's top speed. Update spins the wheels and sways the cape and rider. OnBuy
 * pays through the store or in-game currency, and a purchase ends in OnPurchaseFinish. When the
 * player can't afford the bike, a dialog calls OnFinished or OnFinishedNoTrophy to send them to a
 * level or the coin shop.
 */
using Fabric;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class FEBikeInfo : MonoBehaviour
{
	public UIText bikeNameText1;
	public UIText bikeNameText2;
	public UIText bikeDesc;
	public GameObject bikeNameSeperator;
	public UIText costText;
	public Transform bikeScene;
	public float orthographicSize = 2.5f;
	public Camera cam;
	public GameObject canBuy;
	public GameObject own;

	private float speed = 5;

	private CurrencyItem.Price price;
	private EKIxroTro ek;
	public Transform bikeParent;

	/// <summary>
	/// Static so the selection survives between visits; OnEnter with null data reuses it, and if no
	/// bike was ever passed it is null there.
	/// </summary>
	private static EKBikeDef currentBike = null;


	private PurchasableItem iapItem;
	private List<ParallaxClouds> parallax = new List<ParallaxClouds>();
	public Vector2 idleWindBase;
	public Vector2 idleWindDelta;
	public float movePridevelSpeed = 1;
	public Vector2 movePridevelForce;
	private LevelDef goToLevel;

	void Awake()
	{
		ParallaxClouds[] parallax = bikeScene.GetComponentsInChildren<ParallaxClouds>(true);
		for(int i=0; i<parallax.Length; i++)
		{
			// Layers whose name starts with "Cloud" are left alone; the others keep their authored
			// speed as referenceSpeed so OnEnter can add the bike speed without it piling up over
			// visits.
			if(!parallax[i].name.StartsWith("Cloud"))
			{
				this.parallax.Add(parallax[i]);
				parallax[i].referenceSpeed = parallax[i].speedMS;
			}
		}
	}

	void OnEnter(object data)
	{
		if(data != null)
		{
			EKBikeDef bd = data as EKBikeDef;
			if(bd != null)
			{
				currentBike = bd;
			}
		}
		bool owned = currentBike.Owned;
		canBuy.SetActive(!owned);
		own.SetActive(owned);
		bikeDesc.Text = Language.Get("DescBike" + currentBike.numericID);
		iapItem = null;
		// A store item takes priority over a currency price, and price is nulled so OnBuy takes
		// the store branch.
		if(currentBike.iapID != null && currentBike.iapID.Length>0)
		{
			iapItem = Unibiller.GetPurchasableItemById(currentBike.iapID);
		}
		if(iapItem != null)
		{
			price = null;
			costText.Text = iapItem.localizedPriceString;
		}
		else
		{
			price = currentBike.GetBestPrice();
			if(price != null)
			{
				// The markup in front of the price text is a transparent underscore and a space
				// tag that pad the price to the right.
				costText.Text = "<#00000000>_</color><space=40>" + price.Formatted;
			}
		}	

		string fullname = currentBike.Name;
		int spacePos = fullname.IndexOf(' ');
		string leftname = null;
		// Only a first word of two or more characters is a split candidate, and it is kept only if
		// it contains a digit; "X7 Racer" shows "X7" and " Racer" (leading space kept), while "Big
		// Wheel" stays whole in bikeNameText2.
		if(spacePos>1)
		{
			leftname = fullname.Substring(0, spacePos);
			if(leftname.IndexOfAny(numbers) == -1)
			{
				leftname = null;
			}
			else
			{
				bikeNameText1.Text = leftname;
				fullname = fullname.Substring(spacePos);
			}
		}
		bikeNameText1.gameObject.SetActive(leftname!=null);
		bikeNameSeperator.SetActive(leftname!=null);
		bikeNameText2.Text = fullname;

		// Must run before the camera line, which reads ek, and before the parallax loop, which
		// reads the speed set here.
		CreateAndSetupBike();

		// A larger shopScale zooms in: 2.5 / 1.25 gives a size of 2.
		cam.orthographicSize = orthographicSize / ek.Bike.bikeDef.shopScale;

		// Each layer scrolls at its reference speed plus the bike's maxSpeed in x.
		for(int i=parallax.Count-1; i>=0; i--)
		{
			Vector3 ms = parallax[i].referenceSpeed;
			ms.x += speed;
			parallax[i].speedMS = ms;
		}
		FESetup.ClearBikeReminder();
	}

	public void OnLeave()
	{
		ek.gameObject.SetActive(false);
	}

	private void CreateAndSetupBike()
	{
		// The first visit creates the bike; later visits reactivate the same object and set it up
		// again with the current outfit.
		if(ek == null)
		{
			ek = FESetup.CreateBikeInfoBike(currentBike.numericID, bikeParent, true);
		}
		else
		{
			ek.gameObject.SetActive(true);
			ek.Setup(currentBike.numericID, EKOutfitMgr.CurSelectedOutfitID);
			ek.Bike.IsInGameBike = false;
			ek.Man.IsInGameBike = false;
			FESetup.ApplyBikeLayouts(ek.Bike);
			ek.gameObject.SetActive(true);
		}
		ek.transform.localScale = Vector3.one;
		ek.Bike.ShowShadow = true;
		ek.Bike.Pridevel.Man.ShowShadow = true;
		ek.Bike.transform.localRotation = Quaternion.identity;

		speed = ek.Bike.bikeDef.curStats.maxSpeed;
		if(ek.Cape)
		{
			ek.Cape.SetKinimatic(false);
		}

		// Takes each wheel's lowest point (centre minus radius); the slope between them sets a
		// counter-rotation, so both contact points lie level, and the parent is raised by the
		// first wheel's radius minus its centre height. Wheels at y 0.5 and 0.3 with radii 0.5 and
		// 0.3 give contacts at 0 and 0, so no tilt.
		EKBikeWheel w = ek.Bike.wheelEKBikeWheels[0];
		Vector3 p1 = w.transform.localPosition;
		p1.y -= w.Radius;
		
		EKBikeWheel w2 = ek.Bike.wheelEKBikeWheels[1];
		Vector3 p2 = w2.transform.localPosition;
		p2.y -= w2.Radius;

		Vector3 d = p2-p1;
		float a = Mathf.Atan2(d.y, d.x) * 180 / Mathf.PI;
		bikeParent.transform.localEulerAngles = new Vector3(0, 0, -a);
		Vector3 p = bikeParent.transform.localPosition;
		p.y = w.Radius - w.transform.localPosition.y;
		bikeParent.transform.localPosition = p;
	}

	void Update()
	{
		EKBikeWheel[] wheels = ek.Bike.wheelEKBikeWheels;
		for(int i=0; i<wheels.Length; i++)
		{
			// Turns per second are speed over circumference: speed 10 with radius 0.5 gives about
			// 3.18 turns, or about 1146 degrees a second, applied as negative z; the modulo keeps
			// the angle within ±360.
			float dist = wheels[i].Radius*2*Mathf.PI;
			float r = speed/dist;

			Vector3 euler = wheels[i].transform.localEulerAngles;
			euler.z = (euler.z - 360*r*Time.deltaTime) % 360;
			wheels[i].transform.localEulerAngles = euler;
		}

		EKBike bike = ek.Bike;
		if(bike.Pridevel.Cape)
		{
			// The wind swings sinusoidally around idleWindBase and the torso gets an oscillating
			// cosine push, so the idle rider keeps moving.
			bike.Pridevel.Cape.idleWindForce = idleWindBase + idleWindDelta*Mathf.Sin(Time.realtimeSinceStartup);
		}
		bike.Pridevel.Man.torsoRigidBody.AddForce(movePridevelForce*Mathf.Cos(Time.realtimeSinceStartup*movePridevelSpeed));
	}

	/// <summary>
	/// Store callback: a non-null item id counts as success.
	/// </summary>
	public void OnPurchaseFinish(string item)
	{
		OnPurchaseFinish(item != null);
	}

	public void OnPurchaseFinish(bool success)
	{
		if(success)
		{
			EKBikeMgr.SelectedBikeID = currentBike.Id;
			FESetup.showUnlockBike = true;
			UtilsHistory.ResetAndTransitionTo("Main/Setup", null, true);
			// The stinger name is stored so FEBtnSound.BackBtn can stop this sound on the next
			// back press.
			SoundMgr.backButtonKiller = "BuyBike";
			SoundMgr.PlayStinger(SoundMgr.backButtonKiller);
			SoundMgr.MusicPlayer("StopMusic");
			Debug.Log("PLAYING Purchase sound");

			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("coins_remaining", CurrencyManager.Amount(Currencies.Coins));
			dict.Add("xp_level", FEInfoBar.GetLevel());
			RenrivanMetrics.LogEvent("bike_"+EKBikeMgr.SelectedBike.name + "_purchased", dict);
		}
	}

	public void OnBuy()
	{
		if(iapItem != null)
		{
			IAPManager.InitiatePurchase(iapItem.Id, OnPurchaseFinish);
		}
		else if(currentBike.Buy(price, "Setup"))
		{
			OnPurchaseFinish(true);
		}
		else if(!currentBike.Owned)
		{
			string question;
			LevelDef trophyLevel = LevelMgr.Instance.FindLevelWithHigherAttainableTrophy();
			// Kept for OnFinished, which sends the player to this level.
			goToLevel = trophyLevel;
			if(trophyLevel != null)
			{
				question = string.Format(Language.Get("CantAffordBetterTrophy"), currentBike.Name, price.Formatted);
				UIQuestionCharacter.Ask(question, UIQuestion.Ok, UIQuestionCharacter.ButtonIcon.none,
				                        Language.Get("ButtonPlayLevel"), UIQuestionCharacter.ButtonIcon.none, 
				                        Language.Get("BtnBuyCoins"), UIQuestionCharacter.ButtonIcon.none,
				                        OnFinished, UIQuestionCharacter.Character.mechanic);	
			}
			else
			{
				question = string.Format(Language.Get("CantAfford"), currentBike.Name, price.Formatted);
				UIQuestionCharacter.Ask(question, UIQuestion.Ok, UIQuestionCharacter.ButtonIcon.none,
				                        Language.Get("BtnBuyCoins"), UIQuestionCharacter.ButtonIcon.none,
				                        OnFinishedNoTrophy, UIQuestionCharacter.Character.mechanic);
			}
		}
	}
	
	/// <summary>
	/// Answers follow the order of the buttons passed to Ask: 1 goes back, 2 plays the trophy level
	/// and 3 opens the coin shop.
	/// </summary>
	void OnFinished(int answer)
	{
		if(answer == 1)
		{
			UtilsHistory.GoBack();
		}
		else if(answer == 2)
		{
			FESetup.RestoreSelectedBike();
			LevelDef lev = goToLevel;
			// A parent LevelDef counts as the main level, else the level itself; it goes in the
			// fourth slot of the transition data.
			LevelDef mainLevel = lev.transform.parent.GetComponent<LevelDef>();
			if(mainLevel == null)
			{
				mainLevel = lev;
			}
			LevelMgr.CurSelectedLevelID = goToLevel.numericID;
			UtilsHistory.ResetAndTransitionTo("Main/Setup/Levels/SubLevels", new object[] { null, null, null, mainLevel }, true);
		}
		else if(answer == 3)
		{
			UtilsHistory.ResetAndTransitionTo("Main/Setup/BikeInfo/Shop", null, true);
		}
	}

	void OnFinishedNoTrophy(int answer)
	{
		if(answer == 1)
		{
			UtilsHistory.GoBack();
		}
		else if(answer == 2)
		{
			UtilsHistory.ResetAndTransitionTo("Main/Setup/BikeInfo/Shop", null, true);
		}
	}

	/// <summary>
	/// Used to tell whether the name's first word contains a digit.
	/// </summary>
	private static char[] numbers = {'0', '1', '2', '3', '4', '5', '6', '7', '8', '9'};
}
