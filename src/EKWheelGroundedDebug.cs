/*
 * Shows the sprite only while the linked wheel reports that it is on the ground.
 */
using UnityEngine;

public class EKWheelGroundedDebug : MonoBehaviour {

	public SpriteRenderer spriteRenderer;
	public EKBikeWheel wheel;

	void Update () {
		spriteRenderer.enabled = wheel.IsOnGround;
	}
}
