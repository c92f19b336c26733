/*
 * Keeps a RectTransform at a fixed width-to-height ratio, in edit mode too, by setting one
 * sizeDelta axis whenever it is enabled or resized.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIRectAspect : MonoBehaviour {

	public Vector2 aspect = new Vector2(1, 1);
	public bool adjustHeight = true;

	private RectTransform trans;

	protected void OnRectTransformDimensionsChange()
	{
		Debug.Log("OnRectTransformDimensionsChange "+name);
		Apply();
	}
	
	protected void OnEnable()
	{
		Apply();
	}

	private void Apply()
	{
		if(trans == null)
			trans = transform as RectTransform;

		if(adjustHeight)
		{
			// With aspect (16,9) and width 320 this gives height 180; sizeDelta equals the size
			// only when that axis's anchors coincide.
			float height = aspect.y * trans.rect.width / aspect.x;
			Vector2 s = trans.sizeDelta;
			s.y = height;
			trans.sizeDelta = s;
		}
		else
		{
			float width = aspect.x * trans.rect.height / aspect.y;
			Vector2 s = trans.sizeDelta;
			s.x = width;
			trans.sizeDelta = s;
		}
	}
}
