/*
 * Widens the canvas to its camera's aspect, in edit mode too: height 768 at aspect 1.5 gives width
 * 1152. In play mode, a non-zero fullAspect on the camera's UIScreenTransitionCamera replaces the
 * camera aspect.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
[ExecuteInEditMode]
public class UIScaleCanvas : MonoBehaviour {

	Canvas c;

	void OnEnable()
	{
		c = GetComponent<Canvas>();
		UpdateAspect();
	}

	public void UpdateAspect()
	{
		if(c != null && c.worldCamera)
		{
			float aspect = c.worldCamera.aspect;

			if(Application.isPlaying)
			{
				UIScreenTransitionCamera ctrans = c.worldCamera.GetComponent<UIScreenTransitionCamera>();
				if(ctrans != null && ctrans.fullAspect != 0)
				{
					aspect = ctrans.fullAspect;
				}
			}

			RectTransform trans = c.transform as RectTransform;
			Vector2 sd = trans.sizeDelta;
			sd.x = trans.sizeDelta.y * aspect;
			trans.sizeDelta = sd;
		}
	}

}
