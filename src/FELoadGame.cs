/*
 * Starts play by passing a level scene and its background scene to LevelMgr.PlayLevel, and chooses
 * the outfit and bike the debug menu picks.
 */
using UnityEngine;

public class FELoadGame : MonoBehaviour {
	public void DoLoadLevel(string levelScene, string backgroundScene) {
		LevelMgr.PlayLevel(levelScene, backgroundScene);
	}
	
	public void SetPridevel(int pridevelNum) {
		EKOutfitMgr.CurSelectedOutfitID = pridevelNum;
	}
	public void SetBike(int bikeNum) {
		EKBikeMgr.SelectedBikeID = bikeNum;
	}
}
