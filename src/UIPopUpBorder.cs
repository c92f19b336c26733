/*
 * Draws the top and bottom edges of the pop-up window and two alpha quads for the fade. UIPopUp
 * feeds it the animated size and fade value.
 */
using UnityEngine;

public class UIPopUpBorder : UIPopUpBorderBase
{
	private Vector2 size;
	private bool visible = false;
	private float fullHeightInPixels;
	
	public float boarderOffset = 0;

	public TDQuad topBorder;
	public TDQuad bottomBorder;
	public TDQuad topAlpha;
	public TDQuad bottomAlpha;

	public float defaultAlpha = 0.25f;
	
	private float alphaScale = 1;

	public void Start()
	{
		size = Vector2.zero;
		UpdateAlpha(alphaScale);

	}

	public override void UpdateAlpha(float alphaScale)
	{
		this.alphaScale = alphaScale;

		// For example, a fade value of 0.5 with defaultAlpha 0.25 gives an alpha of 0.125 on both
		// quads.
		float alpha = alphaScale * defaultAlpha;

		topAlpha.Color = UtilsColor.ReplaceAlpha(topAlpha.Color, alpha);
		bottomAlpha.Color = UtilsColor.ReplaceAlpha(bottomAlpha.Color, alpha);
	}

	public override void UpdateSize(Vector2 newSize,float fullHeightInPixels)
	{
		this.size = newSize;
		this.fullHeightInPixels = fullHeightInPixels;

		float ratio = 1;

		float height = newSize.y;

		// Below boarderOffset, the borders shrink with the window, so a height of 10 against an
		// offset of 20 gives a ratio of 0.5.
		if(height < boarderOffset)
		{
			ratio = height / boarderOffset;
		}
		
		bottomBorder.enabled = topBorder.enabled = (visible && height>0);

		// At zero height the quads stay where they were, since they are disabled anyway.
		if(height <= 0)
		{
			return;
		}

		Vector2 windowSize = UtilsGameWindow.Size;

		float fullWidthInPixels = (fullHeightInPixels * windowSize.x) / windowSize.y;
		
		topBorder.transform.localPosition = new Vector3(-fullWidthInPixels/2,ratio * (topBorder.DefaultSize.y - boarderOffset) + (height / 2));
		topAlpha.transform.localPosition = new Vector3(fullWidthInPixels/2,-topBorder.DefaultSize.y * ratio * .5f);
		bottomAlpha.transform.localPosition = new Vector3(fullWidthInPixels/2, -topBorder.DefaultSize.y * ratio * .5f);

		bottomBorder.SizeX = topBorder.SizeX = fullWidthInPixels;
		bottomBorder.SizeY = topBorder.SizeY = topBorder.DefaultSize.y * ratio;

		bottomBorder.transform.localPosition = new Vector3(fullWidthInPixels/2, ratio * (-topBorder.DefaultSize.y + boarderOffset) - (height / 2));
	}


	public override void SetVisibility(bool visible)
	{
		// Re-applies the last size so the enabled state of the borders follows the new flag at
		// once.
		this.visible = visible;
		
		UpdateSize(size,fullHeightInPixels);
	}

}
