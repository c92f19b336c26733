using UnityEngine;

/// <summary>
/// Scales several transforms by one factor relative to the scales first recorded, also while
/// editing.
/// </summary>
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
			// When transforms are added, keeps the recorded base scales and records the current
			// scale only for the new entries.
			if (scales != null && scales.Length > 0 && scales.Length < transforms.Length)
			{
				Vector3[] array = new Vector3[transforms.Length];
				for (int num = transforms.Length - 1; num >= 0; num--)
				{
					if (num < scales.Length)
					{
						array[num] = scales[num];
					}
					else
					{
						array[num] = transforms[num].localScale;
					}
				}
				scales = array;
			}
			else if (scales == null)
			{
				scales = new Vector3[transforms.Length];
				for (int num2 = transforms.Length - 1; num2 >= 0; num2--)
				{
					scales[num2] = transforms[num2].localScale;
				}
			}
		}
		if (scales != null && scales.Length > 0)
		{
			for (int num3 = Mathf.Min(scales.Length, transforms.Length) - 1; num3 >= 0; num3--)
			{
				// Multiplies the recorded base, not the current scale, so repeated calls do not
				// compound.
				transforms[num3].localScale = scales[num3] * scale;
			}
		}
	}

	/// <summary>
	/// Reapplies after animation writes the scale property.
	/// </summary>
	private void OnDidApplyAnimationProperties()
	{
		OnValidate();
	}
}
