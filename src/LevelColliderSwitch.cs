using UnityEngine;

/// <summary>
/// Switches between a start set and an end set of objects and behaviours. A collider on any player
/// layer entering the trigger sets Starting to false, and a restart sets it back to true.
/// </summary>
public class LevelColliderSwitch : MonoBehaviour
{
	public GameObject[] startVisible;
	public GameObject[] endVisible;
	
	public Behaviour[] startEnabled;
	public Behaviour[] endEnabled;

	int[] pridevelLayerInts;
	string[] pridevelLayerStrings = { "BikeWheels", "BikeBody", "Pridevel", "PridevelTorso" };

	bool starting = true;

	void Awake()
	{
		EKGameState.onRestart += Restart;
		// Going through the property applies the start visibility at once. All four arrays and
		// their entries must be non-null, or the setter throws.
		Starting = true;
		pridevelLayerInts = new int[pridevelLayerStrings.Length];
		for (int i = 0; i < pridevelLayerStrings.Length; ++i)
			pridevelLayerInts[i] = LayerMask.NameToLayer( pridevelLayerStrings[i] );
	}

	void OnDestroy()
	{
		EKGameState.onRestart -= Restart;
	}
	
	void Restart()
	{
		Starting = true;
	}

	public void OnTriggerEnter2D(Collider2D other)
	{
		if (pridevelLayerInts != null)
		{
			for (int i = 0; i < pridevelLayerInts.Length; ++i)
				if (pridevelLayerInts[i] == other.gameObject.layer)
				{
					Starting = false;
				}
		}
	}
	
	public bool Starting
	{
		get { return starting; }
		// Every assignment rewrites all four lists, even when the value does not change.
		set
		{
			starting = value;
			for (int i = 0; i < startVisible.Length; ++i)
				startVisible[i].SetActive(starting);
			for (int i = 0; i < endVisible.Length; ++i)
				endVisible[i].SetActive(!starting);
			
			for (int i = 0; i < startEnabled.Length; ++i)
				startEnabled[i].enabled = starting;
			for (int i = 0; i < endEnabled.Length; ++i)
				endEnabled[i].enabled = !starting;
		}
	}
}
