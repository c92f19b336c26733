/*
 * Swims each shark back and forth along local x between 0 and the end marker's x, shrinking it
 * near either edge and turning it there. Facing signs are fixed at Start from each sprite's
 * initial flip, while turning flips the speed's sign, so their product gives the travel direction.
 * OnRestart puts positions, flips and positive speeds back.
 */
using UnityEngine;

public class EKSharks : MonoBehaviour
{
	public Transform[] sharks;

	public Transform end;

	public float[] speeds;

	public float turnDistance;

	private TDQSprite9[] sprites;

	private float[] directions;

	private Vector3[] starts;

	private float maxX;

	private void Start()
	{
		maxX = end.transform.localPosition.x;
		starts = new Vector3[sharks.Length];
		directions = new float[sharks.Length];
		sprites = new TDQSprite9[sharks.Length];
		for (int i = 0; i < sharks.Length; i++)
		{
			starts[i] = sharks[i].localPosition;
			sprites[i] = sharks[i].GetComponent<TDQSprite9>();
			// A flipped sprite starts moving toward negative x.
			directions[i] = ((sprites[i].TransformMode != TDBitmap.TransformModes.None) ? (-1) : 1);
		}
	}

	private void OnRestart()
	{
		for (int i = 0; i < sharks.Length; i++)
		{
			sharks[i].localPosition = starts[i];
			sprites[i].TransformMode = ((!(directions[i] >= 0f)) ? TDBitmap.TransformModes.FlipH : TDBitmap.TransformModes.None);
			sprites[i].Anchor = ((TDBitmap.TransformModes.None != sprites[i].TransformMode) ? TDQuad.Anchors.BotRight : TDQuad.Anchors.BotRight);
			speeds[i] = Mathf.Abs(speeds[i]);
		}
	}

	private void Update()
	{
		for (int i = 0; i < sharks.Length; i++)
		{
			Vector3 localPosition = sharks[i].localPosition;
			localPosition.x += directions[i] * speeds[i] * Time.deltaTime;
			bool reachedEdge = false;
			float scale = 1f;
			// Within turnDistance of an edge, scale falls linearly to 0 at the edge; e.g.
			// turnDistance 2 and x 1 give 0.5.
			if (localPosition.x <= turnDistance)
			{
				reachedEdge = localPosition.x <= 0f;
				scale = localPosition.x / turnDistance;
			}
			else if (localPosition.x >= maxX - turnDistance)
			{
				reachedEdge = localPosition.x >= maxX;
				scale = (maxX - localPosition.x) / turnDistance;
			}
			// One frame can carry x past an edge, which would otherwise give a negative scale.
			if (scale < 0f)
			{
				scale = 0f;
			}
			sharks[i].localPosition = localPosition;
			sharks[i].localScale = Vector3.one * scale;
			if (reachedEdge)
			{
				// speeds is changed in place, which is why OnRestart takes its absolute value.
				speeds[i] = 0f - speeds[i];
				sprites[i].TransformMode = ((!(directions[i] * speeds[i] >= 0f)) ? TDBitmap.TransformModes.FlipH : TDBitmap.TransformModes.None);
				sprites[i].Anchor = ((TDBitmap.TransformModes.None != sprites[i].TransformMode) ? TDQuad.Anchors.BotRight : TDQuad.Anchors.BotRight);
			}
		}
	}
}
