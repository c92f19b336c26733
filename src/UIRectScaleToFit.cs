using UnityEngine;

[ExecuteInEditMode]
public class UIRectScaleToFit : MonoBehaviour {

	public RectTransform fitThis;

	public bool keepAspect;

	private RectTransform trans;

	protected void Awake()
	{
		Apply();
	}

	protected void OnRectTransformDimensionsChange()
	{
		Apply();
	}
	
	private void Apply()
	{
		if(fitThis == null)
			return;

		if(trans == null)
			trans = transform as RectTransform;

		if(fitThis.rect.width == 0 || fitThis.rect.height == 0)
			return;

		Vector3 scale = new Vector3();
		scale.x = trans.rect.width / fitThis.rect.width;
		scale.y = trans.rect.height / fitThis.rect.height;

		// Skips a zero-size rect so the fitted object is never collapsed; a zero-size fitThis
		// is skipped before dividing.
		if(scale.x == 0 || scale.y == 0)
			return;

		if(keepAspect)
		{
			// Uses the smaller factor so both sides fit.
			scale.x = Mathf.Min(scale.x, scale.y);
			scale.y = scale.x;
		}
		scale.z = 1.0f;

		fitThis.localScale = scale;
	}


}
