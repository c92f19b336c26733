/*
 * Works as a trigger volume for harmless obstacles: those still on the obstacle layer are either
 * switched off at once or told to go to the background, depending on deactivateImmediatly. Layer
 * names are turned into layer numbers in Start, and contacts before then are ignored.
 */
using UnityEngine;

public class LevelHarmlessObstacleKillTrigger : MonoBehaviour {

	public bool deactivateImmediatly;

	private string[] obsLayerStrings = new string[]{"HarmlessObstacle"};
	private int[] obsLayerInts;
	private string[] backgroundLayerStrings = new string[]{"CollideWithGroundOnlyForeground", "CollideWithGroundOnlyBackground"};
	private int[] backgroundLayerInts;

	void Start()
	{
		obsLayerInts = new int[obsLayerStrings.Length];
		backgroundLayerInts = new int[backgroundLayerStrings.Length];
		
		for(int j=0; j<obsLayerStrings.Length; j++)
		{
			obsLayerInts[j] = LayerMask.NameToLayer(obsLayerStrings[j]);
		}
		for(int j=0; j<backgroundLayerStrings.Length; j++)
		{
			backgroundLayerInts[j] = LayerMask.NameToLayer(backgroundLayerStrings[j]);
		}
	}

	void Update () {
	
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		// A collider on the trigger's own layer is never processed, and a null obsLayerInts means
		// Start has not run yet.
		if(obsLayerInts == null || gameObject.layer == other.gameObject.layer)
			return;

		for(int i=0; i<obsLayerInts.Length; i++)
		{
			if(obsLayerInts[i] == other.gameObject.layer)
			{
				LevelHarmlessObstacle lhobs = other.gameObject.GetComponent<LevelHarmlessObstacle>();
				if(lhobs != null)
				{
					if (deactivateImmediatly)
						lhobs.gameObject.SetActive(false);
					else
						lhobs.SendToBackground();
				}
			}
		}

		// check background only boxes for removal
		if (deactivateImmediatly)
		{
			// Only in immediate mode are obstacles already moved to either ground-only layer also
			// switched off, so SendToBackground is never called twice.
			for(int i=0; i<backgroundLayerInts.Length; i++)
			{
				if(backgroundLayerInts[i] == other.gameObject.layer)
				{
					LevelHarmlessObstacle lhobs = other.gameObject.GetComponent<LevelHarmlessObstacle>();
					if(lhobs != null)
					{
						lhobs.gameObject.SetActive(false);
					}
				}
			}
		}

	}
}
