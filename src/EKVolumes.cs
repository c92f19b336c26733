/*
 * Stores a volume for each category in player prefs, under keys built from the enum name, and
 * sends the volumes to the Fabric audio mixer. NumCategories marks the count, so loops over the
 * categories stop before it.
 */
using UnityEngine;

public static class EKVolumes {
	
	public enum Categories{
		SFX,
		Music,
		NumCategories,
	}

	public static float GetVolume(Categories category){
		// Music defaults to 0.5 and every other category defaults to 1 when no value has been
		// saved.
		return TDPlayerPrefs.GetFloat("Vol"+category, category == Categories.Music ? 0.5f : 1f);
	}
	
	public static void SetVolume(Categories category, float volume){
		TDPlayerPrefs.SetFloat("Vol"+category, volume.Clamp(0f,1f), TDPlayerPrefsSyncType.Local);

		DoSetVolume(category, volume);
	}
	
	static void DoSetVolume(Categories category, float volume){
		// A volume of exactly zero also sets the mixer's mute state for the category, and any
		// other value clears it. Both branches then send the volume level.
		if (volume == 0f){
			Fabric.EventManager.Instance.PostEvent("DynamicMixer", Fabric.EventAction.SetState, "Mute"+category);
			Fabric.EventManager.Instance.PostEvent(category+"Volume", Fabric.EventAction.SetVolume, volume, Fabric.EventManager.Instance.gameObject);
		}else{
			Fabric.EventManager.Instance.PostEvent("DynamicMixer", Fabric.EventAction.ClearState, "Mute"+category);
			Fabric.EventManager.Instance.PostEvent(category+"Volume", Fabric.EventAction.SetVolume, volume, Fabric.EventManager.Instance.gameObject);
		}
	}
	
	public static void ApplyAllVolumes(){
		for (int i = 0; i < (int)Categories.NumCategories; ++i){
			Categories cat = (Categories)i;
			DoSetVolume(cat, GetVolume(cat));
		}
	}

	public static void Mute(){
		for (int i = 0; i < (int)Categories.NumCategories; ++i){
			Categories cat = (Categories)i;
			DoSetVolume(cat, 0);
		}
	}
	
	public static string GetVisualName(Categories category){
		return Language.Get("Volume"+category);
	}
}
