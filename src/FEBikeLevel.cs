/*
 * Shows a level value as a slider plus a row of highlight images; each image's alpha is that part
 * of the level falling in its unit band.
 */
using UnityEngine;
using UnityEngine.UI;

public class FEBikeLevel : MonoBehaviour
{
	[System.Serializable]
	public class Bolt
	{
		public Image highlight;
		private bool state;
		private AbstractGoTween tween;

		/// <summary>
		/// Starts at -1 so the first assignment always applies a colour.
		/// </summary>
		private float stateF = -1;
		private static Color color = new Color(1,1,1,1);
		public float StateF
		{
			get
			{
				return stateF;
			}
			set
			{
				if(value != stateF)
				{
					stateF = value;
					color.a = stateF;
					highlight.color = color;
				}
			}
		}
	}

	public Slider slider;
	public Bolt[] bolts;

	private float level = -1;
	public float Level
	{
		get
		{
			return level;
		}
		set
		{
			if(level != value)
			{
				level = value;
				for(int i=0; i<bolts.Length; i++)
				{
					// Level 2.5 with three bolts gives alphas 1, 0.5 and 0.
					float f = 1-Extensions.Clamp(i+1 - level, 0, 1);
					bolts[i].StateF = f;
				}
				slider.value = level;
			}
		}
	}


	void Start()
	{
		slider.maxValue = bolts.Length;
	}
}
