/*
 * At Start, scales the object uniformly so that its width matches the parent canvas's width plus
 * one unit.
 */
using UnityEngine;

public class UIRectScaleToFitScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		RectTransform trans;
		Canvas canvas = GetComponentInParent<Canvas>();
		RectTransform cTrans = canvas.transform as RectTransform;
		trans = transform as RectTransform;

		Vector3 scale = new Vector3();
		scale.x = (cTrans.rect.width + 1) / trans.rect.width;
		scale.y = scale.x;
		scale.z = scale.x;
		trans.localScale = scale;
	}
}
