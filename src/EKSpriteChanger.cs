/*
 * Swaps the sprite shown for one body part, using a SpriteRenderer when present and a
 * TDQSpriteSplit otherwise.
 */
using UnityEngine;

public class EKSpriteChanger : MonoBehaviour
{
	public enum Parts
	{
		Helmet,
		Body,
		Foot,
		Hand,
		Cape,
		LowerLeg,
		LowerArm,
		UpperLeg,
		UpperArm
	}

	public Parts part;

	private SpriteRenderer srenderer;

	private TDQSpriteSplit qSpriteSplit;

	private void Awake()
	{
		srenderer = GetComponent<SpriteRenderer>();
		if (srenderer == null)
		{
			qSpriteSplit = GetComponent<TDQSpriteSplit>();
		}
	}

	public void Change(Sprite sprite)
	{
		// Looked up again so a call before Awake still finds a SpriteRenderer.
		if (srenderer == null)
		{
			srenderer = GetComponent<SpriteRenderer>();
		}
		if (srenderer != null)
		{
			srenderer.sprite = sprite;
		}
		else if (qSpriteSplit != null)
		{
			qSpriteSplit.Sprite = sprite;
		}
	}
}
