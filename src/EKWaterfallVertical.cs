/*
 * Animates a nine-slice quad as a repeating waterfall, driven by game time plus offset just before
 * each render. The quad stays hidden, grows over showHideDuration while sliding down to its
 * origin, holds at full size, and then shrinks in place.
 */
using UnityEngine;

public class EKWaterfallVertical : MonoBehaviour {

	public float offset;

	public float showHideDuration = 0.1f;
	public float fullOnDuration = 0.5f;
	public float fullOffDuration = 0.8f;

	TDQSprite9 quad;
	float fullSize;
	float originY;
	float repeatDuration;
	Vector3 pos;
	Transform trans;
	Vector3 scale = Vector3.one;

	void Start () {
		quad = GetComponent<TDQSprite9>();
		fullSize = quad.SizeY;

		trans = transform;
		originY = trans.localPosition.y;

		// With the default values the cycle lasts 0.1*2+0.5+0.8 = 1.5 seconds. The quad is hidden
		// until 0.8, grows until 0.9, stays full until 1.4, and shrinks until 1.5.
		repeatDuration = showHideDuration * 2f + fullOnDuration + fullOffDuration;
		
		pos = trans.localPosition;
	}

	void OnWillRenderObject(){
		float diff = (offset + Time.time) % repeatDuration;
		float scaleVal = 0f;
		float totalSize = fullSize;

		diff -= fullOffDuration;
		if (diff >= 0f){
			float tempDiff = diff - showHideDuration;
			
			if (tempDiff < 0f){
				scaleVal = diff / showHideDuration;
				totalSize = (1f-scaleVal) * fullSize;
			}else{
				diff = tempDiff - fullOnDuration;
				
				if (diff < 0f){
					scaleVal = 1f;
					totalSize = 0f;
				}else{
					scaleVal = (showHideDuration-diff) / showHideDuration;
					totalSize = 0f;
				}
			}
		}
		
		pos.y = totalSize + originY;
		trans.localPosition = pos;

		scale.y = scaleVal;
		trans.localScale = scale;
	}
}
