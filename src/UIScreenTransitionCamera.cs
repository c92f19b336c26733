/*
 * Put on a camera that takes part in screen transitions (the GUI, level and bike cameras). Screens
 * report how far they have slid and the camera follows: it moves away from its resting position and
 * its viewport is cut down to the part of the screen still showing. The owner keeps position up to
 * date whenever it moves the camera itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIScreenTransitionCamera : MonoBehaviour
{
	static List<UIScreenTransitionCamera> cameras = new List<UIScreenTransitionCamera>();

	/// <summary>
	/// The resting local position; crops move the camera relative to it.
	/// </summary>
	public Vector3 position;

	/// <summary>
	/// The camera's aspect with the whole viewport, kept while a crop changes the real one; 0 until
	/// first known.
	/// </summary>
	public float fullAspect = 0f;

	Camera cam;

	public Camera TheCamera
	{
		get
		{
			if (cam == null)
			{
				cam = GetComponent<Camera>();
			}
			return cam;
		}
	}

	/// <summary>
	/// The transition camera that draws the given layer, so a screen can find the camera it is seen
	/// through; null when none does.
	/// </summary>
	public static UIScreenTransitionCamera GetCamera(int layer)
	{
		cameras.RemoveAll(c => c == null);
		foreach (UIScreenTransitionCamera c in cameras)
		{
			if (c.TheCamera != null && (c.TheCamera.cullingMask & (1 << layer)) != 0)
			{
				return c;
			}
		}
		return null;
	}

	void Awake()
	{
		cameras.Add(this);
		position = transform.localPosition;
	}

	void OnDestroy()
	{
		cameras.Remove(this);
	}

	/// <summary>
	/// offset runs from 0 (screen fully shown) towards ±1 (gone). The camera moves by scrollOffset
	/// times offset. With scale the viewport shrinks about its centre; otherwise cropX or cropY cut
	/// it from the side the screen leaves by, and with neither it only moves.
	/// </summary>
	public void UpdateCrop(float offset, Vector3 scrollOffset, bool scale, bool cropX = false, bool cropY = false)
	{
		Camera c = TheCamera;
		if (c == null)
		{
			return;
		}

		if (c.rect.width >= 1f && c.rect.height >= 1f)
		{
			fullAspect = c.aspect;
		}

		transform.localPosition = position + scrollOffset * offset;

		float shown = 1f - Mathf.Clamp01(Mathf.Abs(offset));
		// A positive offset puts the screen to the right of (or above) the view, so what still
		// shows of it is at the high side of the viewport, and the other way round.
		float start = offset > 0f ? 1f - shown : 0f;
		Rect r = new Rect(0f, 0f, 1f, 1f);
		if (scale)
		{
			r = new Rect((1f - shown) * 0.5f, (1f - shown) * 0.5f, shown, shown);
		}
		else if (cropX)
		{
			r = new Rect(start, 0f, shown, 1f);
		}
		else if (cropY)
		{
			r = new Rect(0f, start, 1f, shown);
		}
		c.rect = r;
	}
}
