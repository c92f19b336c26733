/*
 * Copies one alpha value to every listed canvas group whenever it is edited in the inspector or
 * changed by animation.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FEAnimCanvasAlphas : MonoBehaviour {

	public CanvasGroup[] groups;
	public float alpha;
	
	void OnValidate(){
		for (int i = 0; i < groups.Length; i++){
			groups[i].alpha = alpha;
		}
	}
	
	void OnDidApplyAnimationProperties(){
		OnValidate();
	}
}
