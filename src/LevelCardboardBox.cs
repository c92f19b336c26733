/*
 * Harmless obstacle that, when first sent to the background, picks the foreground or the
 * background at random. In the foreground it grows and draws on the foreground sorting layer; in
 * the background it shrinks and draws behind. The scaling plays over half a second through
 * UpdateAnimateOff. onSentFlying is raised once per reset.
 */
using UnityEngine;

public class LevelCardboardBox : LevelHarmlessObstacle
{
	public static System.Action onSentFlying = null; // Anything listening to this event should be in an AudioGroup;

	bool sentFlying;

	protected override void HandleReset()
	{
		sentFlying = false;
	}

	public override void SendToBackground()
	{
		// Only runs while the box is still on its default layer and not animating, so repeat calls
		// after the first do nothing.
		if( !animateOff && gameObject.layer == defaultLayerInt )
		{
			// Range with int arguments returns 0 to 99, so values 50 to 99 give the foreground: an
			// even split.
			if( UnityEngine.Random.Range( 0, 100 ) >= 50 )
			{
				gameObject.layer = postCollisionLayerForeInt;
				objMeshRenderer.sortingOrder = 12;
				objMeshRenderer.sortingLayerName = foregroundMeshLayer;
			}
			else
			{
				gameObject.layer = postCollisionLayerBackInt;
				objMeshRenderer.sortingOrder = -1;
				objMeshRenderer.sortingLayerName = defaultMeshLayer;
			}

			Collider2D argCollider = gameObject.GetComponent<Collider2D>();
			RemoveCollider(argCollider);
			animateOff = true;
			sizeChange = 0;
		}
	}

	protected override void UpdateAnimateOff()
	{
		// Dividing by 0.5 makes sizeChange reach 1 after half a second, for example about 30
		// frames at 60 fps. At that point the scale has changed by scaleAmount and the animation
		// stops.
		sizeChange += Time.deltaTime / 0.5f;

		if( gameObject.layer == postCollisionLayerForeInt )
		{
			float newXScale;
			// The sign check makes a mirrored (negative) scale grow in size too, rather than
			// shrinking toward zero.
			if( defaultBoxScale.x >= 0 )
				newXScale = defaultBoxScale.x + ( sizeChange * scaleAmount );
			else
				newXScale = defaultBoxScale.x - ( sizeChange * scaleAmount );
			float newYScale;
			if( defaultBoxScale.y >= 0 )
				newYScale = defaultBoxScale.y + ( sizeChange * scaleAmount );
			else
				newYScale = defaultBoxScale.y - ( sizeChange * scaleAmount );

			boxImage.localScale = new Vector3( newXScale, newYScale, boxImage.localScale.z );
			if( sizeChange >= 1.0f )
				animateOff = false;
		}
		else if( gameObject.layer == postCollisionLayerBackInt )
		{
			float newXScale;
			if( defaultBoxScale.x >= 0 )
				newXScale = defaultBoxScale.x - ( sizeChange * scaleAmount );
			else
				newXScale = defaultBoxScale.x + ( sizeChange * scaleAmount );
			boxImage.localScale = new Vector3( newXScale, defaultBoxScale.y - ( sizeChange * scaleAmount ), boxImage.localScale.z );
			if( sizeChange >= 1.0f )
				animateOff = false;
		}
	}

	protected override void SentFlying()
	{
		// Needs to work at Main Menu
		if( !sentFlying )
		{
			if( null != onSentFlying )
				onSentFlying();
			sentFlying = true;
		}
	}

}
