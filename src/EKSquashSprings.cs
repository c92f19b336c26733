/*
 * Stretches y scale by current distance from a fixed anchor point over that distance at Start;
 * e.g. rest 2 and now 1.5 give 0.75 of the start scale.
 */
using UnityEngine;

public class EKSquashSprings : MonoBehaviour
{
	public Transform anchor;

	private Vector3 anchorPos;

	private float normDist;

	private Vector3 defaultScale;

	public float GetDist()
	{
		return (base.transform.position - anchorPos).magnitude;
	}

	private void Start()
	{
		// Read once and not tracked later; otherwise the quad's bottom or the point below at y 0
		// is used.
		if (anchor != null)
		{
			anchorPos = anchor.position;
		}
		else
		{
			TDQuad quad = GetComponent<TDQuad>();
			if (quad != null)
			{
				anchorPos = base.transform.TransformPoint(new Vector3(0f, 0f - quad.WorldSize.y));
			}
			else
			{
				anchorPos = base.transform.position;
				anchorPos.y = 0f;
			}
		}
		normDist = GetDist();
		defaultScale = base.transform.localScale;
	}

	private void Update()
	{
		float ratio = GetDist() / normDist;
		Vector3 scale = defaultScale;
		scale.y *= ratio;
		base.transform.localScale = scale;
	}
}
