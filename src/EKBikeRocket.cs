using UnityEngine;

/// <summary>
/// The rocket of a rocket vehicle: pushes the bike along its length while the rider is on it and
/// holds the throttle.
/// </summary>
public class EKBikeRocket : MonoBehaviour
{
	public float thrust;

	private EKBike bike;

	void Start()
	{
		bike = GetComponent<EKBike>();
	}

	public void BindItems(BindItem bindItem)
	{
		BindItem rocketItem = new BindItem("BikeRocket");
		bindItem.AddChild(rocketItem);
		rocketItem.AddChild(BindFloat.Create<EKBikeRocket>(0f, 1000f, this, "thrust", string.Empty, false));
	}

	void FixedUpdate()
	{
		if (bike == null || !bike.IsInGameBike || bike.bikeBody == null || bike.Pridevel == null || bike.Pridevel.Man == null)
		{
			return;
		}
		if (bike.Pridevel.Man.OnBike && EKControl.GasHeld)
		{
			bike.bikeBody.AddForce(bike.bikeBody.transform.right * thrust);
		}
	}
}
