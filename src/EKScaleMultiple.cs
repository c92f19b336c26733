/*
 * Scales a set of transforms by one shared factor, in edit mode too, multiplying each one's base
 * scale captured when first seen. Setting Scale, inspector edits and animated values all reapply
 * it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EKScaleMultiple : MonoBehaviour
{
	public float scale;

	public Transform[] transforms;

	private Vector3[] scales;

	public float Scale
	{
		get
		{
			return scale;
		}
		set
		{
			scale = value;
			OnValidate();
		}
	}

	private void OnValidate()
	{
		if (transforms != null && transforms.Length > 0)
		{
			// When transforms are added the array grows, keeping earlier bases and capturing
			// current scales for the new entries.
			if (scales != null && scales.Length > 0 && scales.Length < transforms.Length)
			{
				Vector3[] grownScales = new Vector3[transforms.Length];
				for (int i = transforms.Length - 1; i >= 0; i--)
				{
					if (i < scales.Length)
					{
						grownScales[i] = scales[i];
					}
					else
					{
						grownScales[i] = transforms[i].localScale;
					}
				}
				scales = grownScales;
			}
			else if (scales == null)
			{
				scales = new Vector3[transforms.Length];
				for (int i = transforms.Length - 1; i >= 0; i--)
				{
					scales[i] = transforms[i].localScale;
				}
			}
		}
		if (scales != null && scales.Length > 0)
		{
			for (int i = Mathf.Min(scales.Length, transforms.Length) - 1; i >= 0; i--)
			{
				// E.g. base (1,2,1) with scale 0.5 gives (0.5,1,0.5).
				transforms[i].localScale = scales[i] * scale;
			}
		}
	}

	private void OnDidApplyAnimationProperties()
	{
		OnValidate();
	}
}
