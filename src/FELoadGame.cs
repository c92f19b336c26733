/*
 * Starts play by passing a level scene and its background scene to LevelMgr.PlayLevel.
 */
using UnityEngine;

public class FELoadGame : MonoBehaviour {
	public void DoLoadLevel(string levelScene, string backgroundScene) {
		LevelMgr.PlayLevel(levelScene, backgroundScene);
	}
	
	public void SetPridevel(int pridevelNum) {
	}
	public void SetBike(int bikeNum) {
	}
}
