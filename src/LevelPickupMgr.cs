/*
 * Animates a shared sprite-sheet material by stepping its texture offset through frames at the
 * times in frameTimes. It also bobs the pickups with a sine value. Frames run down a column from
 * the top row and then move one column right, wrapping to the first frame after the last entry in
 * frameTimes. The bob value is sent to the shader and also published as currentOffset.
 */
using UnityEngine;

public class LevelPickupMgr : MonoBehaviour 
{
	public Material mat;
	public Vector2 sourceTextureSize;
	public Vector2 sourceSpriteSize;
	public float[] frameTimes;
	public float vertOffsetSize = 1.0f;
	public float vertOffsetSpeed = 15.0f;
	
	private int frame;
	private Vector2 uvSize;
	private int spritesPerColumn;
	private int y;
	private float yOffset;
	private Vector2 offset;
	private float curFrameTime;

	public static float currentOffset = 0.0f;
	
	void Start () 
	{
		uvSize.x = sourceSpriteSize.x / sourceTextureSize.x;
		uvSize.y = sourceSpriteSize.y / sourceTextureSize.y;
		// For example, 64-pixel sprites on a 256-pixel texture give uvSize 0.25, four sprites per
		// column and yOffset 0.75, which is the top row.
		spritesPerColumn = Mathf.FloorToInt(1.0f / uvSize.y);
		mat.mainTextureScale = uvSize;
		yOffset = (sourceTextureSize.y - sourceSpriteSize.y) / sourceTextureSize.y;
		offset = new Vector2( 0.0f, yOffset );
		mat.mainTextureOffset = offset;
		y = spritesPerColumn - 1;
		curFrameTime = frameTimes[0];
	}
	
	void Update () 
	{
		curFrameTime -= Time.deltaTime;
		// An empty frameTimes would make the first index in Start fail, so at least one entry is
		// needed.
		if (curFrameTime < 0.0f)
		{
			frame++;
			if (frame >= frameTimes.Length)
			{
				frame = 0;
				y = spritesPerColumn - 1;
				offset.x = 0.0f;
				offset.y = yOffset;
			}
			else if (y > 0)
			{
				y--;
				offset.y -= uvSize.y;
			}
			else
			{
				y = spritesPerColumn - 1;
				offset.x += uvSize.x;
				offset.y = yOffset;
			}
			mat.mainTextureOffset = offset;
			curFrameTime = frameTimes[frame];
		}

		mat.SetFloat("_Offset", Mathf.Sin(Time.time * vertOffsetSpeed) * vertOffsetSize);

		currentOffset = Mathf.Sin (Time.time * vertOffsetSpeed) * vertOffsetSize;
	}
}
