using Fabric;
using UnityEngine;

/// <summary>
/// Cycles flame sprites by elapsed real time, also in the editor.
/// </summary>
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
		float realtimeSinceStartup = Time.realtimeSinceStartup;
		float num = realtimeSinceStartup - lastTime;
		// The first call has no previous time, so it advances nothing.
		if (lastTime == 0f)
		{
			num = 0f;
		}
		lastTime = realtimeSinceStartup;
		frameNumber += num * speed;
		for (int num2 = images.Length - 1; num2 >= 0; num2--)
		{
			float value = Mathf.Abs(frameNumber);
			if (offsets.Length > 0)
			{
				// Per-image offsets, reused cyclically, keep flames out of step; the frame index
				// wraps modulo the sprite count.
				value += offsets[num2 % offsets.Length];
			}
			Sprite sprite = sprites[Mathf.RoundToInt(value) % sprites.Length];
			if (sprite != images[num2].sprite)
			{
				images[num2].sprite = sprite;
			}
		}
	}

	private void Update()
	{
		OnValidate();
	}
}
