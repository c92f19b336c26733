/*
 * Binds one volume category to a labelled slider from 0 to 1. It loads the saved level at start
 * and stores each change to the slider.
 */
using UnityEngine;

public class EKVolumeRow : MonoBehaviour {
	
	public EKVolumes.Categories category;
	
	public UIText title;
	public UnityEngine.UI.Slider slider;
	
	void Start () {
		title.Text = EKVolumes.GetVisualName(category);
		slider.minValue = 0f;
		slider.maxValue = 1f;
		slider.value = EKVolumes.GetVolume(category);
	}
	
	public void OnSliderChange(float value){
		EKVolumes.SetVolume(category, value);
	}
}
