/*
 * The shadow under a bike or rider. It is drawn by the renderers listed in shadows, shown while
 * this component is enabled, so EKBike can switch the shadow by enabling the component.
 */
using UnityEngine;

public class EKShadow : MonoBehaviour
{
	public Renderer[] shadows = new Renderer[0];

	void OnEnable()
	{
		Show(true);
	}

	void OnDisable()
	{
		Show(false);
	}

	void Show(bool show)
	{
		for (int i = 0; i < shadows.Length; ++i)
		{
			if (shadows[i] != null)
			{
				shadows[i].enabled = show;
			}
		}
	}
}
