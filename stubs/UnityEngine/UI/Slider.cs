// Stand-in for UnityEngine.UI.Slider (Unity UI): a value kept within its range.
namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		float valueValue;
		float minValueValue;
		float maxValueValue = 1f;

		public float minValue
		{
			get { return minValueValue; }
			set { minValueValue = value; this.value = valueValue; }
		}

		public float maxValue
		{
			get { return maxValueValue; }
			set { maxValueValue = value; this.value = valueValue; }
		}

		public float value
		{
			get { return valueValue; }
			set { valueValue = Mathf.Clamp(value, minValueValue, maxValueValue); }
		}
	}
}
