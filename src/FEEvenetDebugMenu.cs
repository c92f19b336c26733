/*
 * Debug menu handlers: pass outfit and bike picks to the level loader, stop video recording and
 * open the share view, or delete all saved prefs.
 */
using UnityEngine;

public class FEEvenetDebugMenu : MonoBehaviour
{
    
    public FELoadGame levelLoader;
    
    public void OnOutfitSelected(int outfitNum)
    {
        levelLoader.SetPridevel(outfitNum);
    }

    public void OnBikeSelected(int bikeNum)
    {
        levelLoader.SetBike(bikeNum);
    }
    
    public void ShareVideo()
    {
        UtilsVideo.StopRecording();
        UtilsVideo.ShowView();
    }

    public void ClearSaveData()
    {
        TDPlayerPrefs.DeleteAll();
    }

}
