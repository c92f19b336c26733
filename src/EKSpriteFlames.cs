/*
 * Cycles several sprite renderers through a sprite list at speed frames per real second, each
 * shifted by a repeating offset, in edit mode as well.
 */
using Fabric;
using UnityEngine;

[ExecuteInEditMode]
public class EKSpriteFlames : MonoBehaviour
{
	public float speed;

	public float frameNumber;

	public Sprite[] sprites;

	public SpriteRenderer[] images;

	public float[] offsets;

	private float lastTime;

	private void OnValidate()
	{
		float now = Time.realtimeSinceStartup;
		float elapsed = now - lastTime;
		// The first call has no previous time, so no frames advance.
		if (lastTime == 0f)
		{
			elapsed = 0f;
		}
		lastTime = now;
		frameNumber += elapsed * speed;
		for (int i = images.Length - 1; i >= 0; i--)
		{
			float frame = Mathf.Abs(frameNumber);
			if (offsets.Length > 0)
			{
				frame += offsets[i % offsets.Length];
			}
			// Rounded then wrapped; e.g. frame 5.6 with 4 sprites gives 6 % 4 = 2.
			Sprite sprite = sprites[Mathf.RoundToInt(frame) % sprites.Length];
			if (sprite != images[i].sprite)
			{
				images[i].sprite = sprite;
			}
		}
	}

	private void Update()
	{
		OnValidate();
	}
}
