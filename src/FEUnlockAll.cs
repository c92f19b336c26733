/*
 * Tester buttons that unlock currency items, helmets and levels, or delete all saved prefs, save
 * and quit.
 */
using UnityEngine;

public class FEUnlockAll : MonoBehaviour
{
	public void OnUnlockAll()
	{
		CurrencyItem.UnlockAll();
		EKHelmetMgr.UnlockedAllHelmetsDebug = true;
		LevelMgr.GiveAllLevels();
	}
	
	public void UnlockAllLevels()
	{
		LevelMgr.Instance.UnlockAll();
	}
	
	public void ClearSaveData()
	{
		TDPlayerPrefs.DeleteAll();
		TDPlayerPrefs.DoSave();
		Application.Quit();
	}
}
