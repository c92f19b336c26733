/*
 * Sets alight any EKFlamable on an object in one of the rider's three layers that hits or enters
 * this object's collider. The layers are resolved in Start, and until then contacts are ignored.
 */
using UnityEngine;

public class LevelRingOfFireFlamable : MonoBehaviour {
	
	private int[] pridevelLayerInts;
	private string[] pridevelLayerStrings = new string[]{ "Pridevel", "PridevelTorso", "BikeBody" };
	
	void Start () {
		pridevelLayerInts = new int[pridevelLayerStrings.Length];
		for (int i = 0; i < pridevelLayerStrings.Length; i++)
		{
			pridevelLayerInts[i] = LayerMask.NameToLayer(pridevelLayerStrings[i]);
		}
	}
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		if (pridevelLayerInts != null)
		{
			for (int i = 0; i < pridevelLayerInts.Length; i++)
			{
				if (pridevelLayerInts[i] == coll.collider.gameObject.layer)
				{
					// Only the collider's own GameObject is searched, not its parents.
					EKFlamable flamable = coll.collider.gameObject.GetComponent<EKFlamable>();
					if (flamable != null)
					{
						flamable.SetAlight();
					}
				}
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if (pridevelLayerInts != null)
		{
			for (int i = 0; i < pridevelLayerInts.Length; i++)
			{
				if (pridevelLayerInts[i] == other.gameObject.layer)
				{
					EKFlamable flamable = other.gameObject.GetComponent<EKFlamable>();
					if (flamable != null)
					{
						flamable.SetAlight();
					}
				}
			}
		}
	}}
