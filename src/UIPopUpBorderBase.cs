/*
 * Base class that receives a pop-up's fade value, size and visibility; only the size must be
 * handled.
 */
using UnityEngine;

public abstract class UIPopUpBorderBase : MonoBehaviour
{

	public virtual void UpdateAlpha(float alphaScale)
	{

	}

	public abstract void UpdateSize(Vector2 newSize, float fullHeightInPixels);

	public virtual void SetVisibility(bool visible)
	{
	}
}
