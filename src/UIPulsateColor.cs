/*
 * Draws attention to a button by pulsing the colour of its graphics between color1 and color0
 * while Animating. When not animating, or not interactable, the graphics rest at color1. Screens
 * that change the two colours call SetColors to show the change at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPulsateColor : MonoBehaviour
{
	public Color color0 = new Color(1f, 1f, 1f, 0.5f);
	public Color color1 = Color.white;
	/// <summary>
	/// Pulses per second.
	/// </summary>
	public float speed = 1f;
	/// <summary>
	/// Left empty, the graphics on this object are used.
	/// </summary>
	public Graphic[] graphics;

	bool animating;
	bool interactable = true;
	float time;

	void Awake()
	{
		if (graphics == null || graphics.Length == 0)
		{
			graphics = GetComponents<Graphic>();
		}
	}

	public bool Animating
	{
		get { return animating; }
		set
		{
			if (animating != value)
			{
				animating = value;
				// Each pulse starts from color1, so starting never jumps.
				time = 0f;
				SetColors();
			}
		}
	}

	/// <summary>
	/// Passes the state to the button on this object; a button that cannot be pressed does not
	/// pulse.
	/// </summary>
	public void SetInteractable(bool value)
	{
		interactable = value;
		Selectable selectable = GetComponent<Selectable>();
		if (selectable != null)
		{
			selectable.interactable = value;
		}
		SetColors();
	}

	public void SetColors()
	{
		Color c = color1;
		if (animating && interactable)
		{
			c = Color.Lerp(color1, color0, 0.5f - 0.5f * Mathf.Cos(time * speed * 2f * Mathf.PI));
		}
		if (graphics == null)
		{
			return;
		}
		for (int i = 0; i < graphics.Length; ++i)
		{
			if (graphics[i] != null)
			{
				graphics[i].color = c;
			}
		}
	}

	void Update()
	{
		if (animating && interactable)
		{
			// Unscaled, so a pulse in the pause menu keeps going.
			time += Time.unscaledDeltaTime;
			SetColors();
		}
	}
}
