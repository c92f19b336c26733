/*
 * Applies an animatable alpha to the listed images and texts and keeps their RGB. The setter,
 * inspector edits and animation updates all reapply it.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class FEAnimImageAlpha : MonoBehaviour {

	public Image[] images;
	public UIText[] texts;
	
	[SerializeField]	float alpha;
	public float Alpha{
		get{return alpha;}
		set
		{
			alpha = value;
			OnValidate();
		}
	}
	
	void OnValidate(){
		if (images != null){
			for (int i = 0; i < images.Length; i++){
				// Null or destroyed entries are skipped through Unity's conversion of an object to
				// bool.
				if(images[i]){
					images[i].color = new Color(images[i].color.r, images[i].color.g, images[i].color.b, alpha);
				}
			}
		}
		if (texts != null){
			for (int i = 0; i < texts.Length; i++){
				if(texts[i]){
					texts[i].Color = new Color(texts[i].Color.r, texts[i].Color.g, texts[i].Color.b, alpha);
				}
			}
		}
	}
	
	void OnDidApplyAnimationProperties(){
		OnValidate();
	}
}
