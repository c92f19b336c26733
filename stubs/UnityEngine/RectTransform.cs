// Stand-in for UnityEngine.RectTransform (Unity engine): a Transform with a UI rectangle; anchoredPosition is kept in localPosition x/y.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		internal RectTransform()
		{
		}

		public Vector2 anchoredPosition
		{
			// Unity measures anchoredPosition from the anchors' reference point, so it equals
			// localPosition x/y only when that point is the parent's pivot; this stub treats them
			// as always equal.
			get { return new Vector2(localPositionValue.x, localPositionValue.y); }
			set { localPositionValue = new Vector3(value.x, value.y, localPositionValue.z); }
		}

		// The size is sizeDelta plus the anchors' share of the parent rectangle.
		public Rect rect
		{
			get
			{
				RectTransform p = parentValue as RectTransform;
				Rect parentRect = p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
				float w = sizeDelta.x + (anchorMax.x - anchorMin.x) * parentRect.width;
				float h = sizeDelta.y + (anchorMax.y - anchorMin.y) * parentRect.height;
				return new Rect(-pivot.x * w, -pivot.y * h, w, h);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set
			{
				Vector2 offset = value - offsetMin;
				sizeDelta -= offset;
				anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set
			{
				Vector2 offset = value - offsetMax;
				sizeDelta += offset;
				anchoredPosition += Vector2.Scale(offset, pivot);
			}
		}
	}
}
