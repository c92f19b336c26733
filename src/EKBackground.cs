/*
 * The menu backdrop: sun rays, a ring of stars and coloured bars. There is at most one, kept in
 * instance. Screens ask for a look (EKBackgroundState) and a bar layout (EKBackgroundBarState) with
 * TransitionToState, and the backdrop eases to it over transitionTime; SetBarPositions moves the
 * bars at once. The stars can pulse on their own (pulseStars) or be driven by a screen
 * (manualPulsing with pulseStarsTime): at time t each star is scaled by 1 + t, so -1 shrinks them
 * to nothing. The static calls do nothing when there is no backdrop, so screens work without one.
 */
using System;
using UnityEngine;

public class EKBackground : MonoBehaviour
{
	public static EKBackground instance;

	public Transform[] stars = new Transform[0];
	public Transform[] bars = new Transform[0];
	/// <summary>
	/// Graphics tinted by the state's tint.
	/// </summary>
	public SpriteRenderer[] tinted = new SpriteRenderer[0];
	/// <summary>
	/// Whose rotation GetRotation reports; the backdrop itself when not set.
	/// </summary>
	public Transform sunRotation;
	public float transitionTime = 0.5f;
	/// <summary>
	/// How far the stars grow and shrink when pulsing on their own.
	/// </summary>
	public float pulseAmount = 0.1f;

	[NonSerialized] public EKBackgroundState currentState;
	[NonSerialized] public EKBackgroundBarState currentBarState;
	[NonSerialized] public bool pulseStars;
	[NonSerialized] public bool manualPulsing;
	[NonSerialized] public float pulseStarsTime;
	[NonSerialized] public float pulseSpeed = 1f;

	bool visible = true;
	bool starsHidden;
	Vector3[] starScales;
	float pulseTime;

	float stateT = 1f;
	Color tintFrom = Color.white;
	Color tintTo = Color.white;
	float barT = 1f;
	Vector3[] barFrom;
	Vector3[] barTo;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public static void TransitionToState(EKBackgroundState state)
	{
		if (instance == null || state == null)
		{
			return;
		}
		instance.currentState = state;
		instance.tintFrom = instance.CurrentTint();
		instance.tintTo = state.tint;
		instance.stateT = 0f;
		instance.starsHidden = !state.showStars;
		instance.ApplyVisibility();
	}

	public static void TransitionToState(EKBackgroundBarState state)
	{
		if (instance == null || state == null)
		{
			return;
		}
		instance.currentBarState = state;
		instance.barFrom = instance.BarPositions(null);
		instance.barTo = instance.BarPositions(state);
		instance.barT = 0f;
	}

	/// <summary>
	/// Puts the bars where state says at once, ending any bar transition.
	/// </summary>
	public void SetBarPositions(EKBackgroundBarState state)
	{
		currentBarState = state;
		barTo = BarPositions(state);
		barT = 1f;
		PlaceBars(1f);
	}

	public static void SetVisible(bool show)
	{
		if (instance == null || instance.visible == show)
		{
			return;
		}
		instance.visible = show;
		instance.ApplyVisibility();
	}

	/// <summary>
	/// Hides the stars until the backdrop is next made sure to be visible.
	/// </summary>
	public static void HideStars()
	{
		if (instance == null)
		{
			return;
		}
		instance.starsHidden = true;
		instance.ApplyVisibility();
	}

	/// <summary>
	/// Shows the backdrop and its stars again, as they are after the intro.
	/// </summary>
	public static void EnsureVisible()
	{
		if (instance == null)
		{
			return;
		}
		instance.visible = true;
		instance.starsHidden = instance.currentState != null && !instance.currentState.showStars;
		instance.ApplyVisibility();
	}

	/// <summary>
	/// The rotation of the sun rays, so the intro's own sun can line up with them.
	/// </summary>
	public static Quaternion GetRotation()
	{
		if (instance == null)
		{
			return Quaternion.identity;
		}
		return instance.sunRotation != null ? instance.sunRotation.rotation : instance.transform.rotation;
	}

	/// <summary>
	/// Renderers are switched rather than objects, so the backdrop's parts (its EKRotate, the star
	/// ring) can still be found and driven while hidden.
	/// </summary>
	void ApplyVisibility()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; ++i)
		{
			renderers[i].enabled = visible && !(starsHidden && IsStar(renderers[i].transform));
		}
	}

	bool IsStar(Transform t)
	{
		for (int i = 0; i < stars.Length; ++i)
		{
			if (stars[i] != null && (t == stars[i] || t.IsChildOf(stars[i])))
			{
				return true;
			}
		}
		return false;
	}

	Color CurrentTint()
	{
		for (int i = 0; i < tinted.Length; ++i)
		{
			if (tinted[i] != null)
			{
				return tinted[i].color;
			}
		}
		return tintTo;
	}

	/// <summary>
	/// The bars' local positions under state, or where they are now for null.
	/// </summary>
	Vector3[] BarPositions(EKBackgroundBarState state)
	{
		Vector3[] result = new Vector3[bars.Length];
		for (int i = 0; i < bars.Length; ++i)
		{
			result[i] = bars[i] != null ? bars[i].localPosition : Vector3.zero;
			if (state != null && i < state.positions.Length)
			{
				result[i].x = state.positions[i].x;
				result[i].y = state.positions[i].y;
			}
		}
		return result;
	}

	void PlaceBars(float t)
	{
		if (barTo == null)
		{
			return;
		}
		for (int i = 0; i < bars.Length && i < barTo.Length; ++i)
		{
			if (bars[i] != null)
			{
				bars[i].localPosition = (barFrom == null || t >= 1f) ? barTo[i] : Vector3.Lerp(barFrom[i], barTo[i], t);
			}
		}
	}

	void Update()
	{
		// Real time throughout, so the backdrop keeps moving behind the pause menu.
		float dt = Time.unscaledDeltaTime;
		float step = transitionTime > 0f ? dt / transitionTime : 1f;
		if (stateT < 1f)
		{
			stateT = Mathf.Min(1f, stateT + step);
			Color c = Color.Lerp(tintFrom, tintTo, stateT);
			for (int i = 0; i < tinted.Length; ++i)
			{
				if (tinted[i] != null)
				{
					tinted[i].color = c;
				}
			}
		}
		if (barT < 1f)
		{
			barT = Mathf.Min(1f, barT + step);
			// Smoothstep, so the bars start and stop gently.
			PlaceBars(barT * barT * (3f - 2f * barT));
		}
		UpdateStars(dt);
	}

	void UpdateStars(float dt)
	{
		if (!manualPulsing)
		{
			if (pulseStars)
			{
				pulseTime += dt * pulseSpeed;
				pulseStarsTime = pulseAmount * Mathf.Sin(pulseTime * 2f * Mathf.PI);
			}
			else
			{
				pulseTime = 0f;
				pulseStarsTime = 0f;
			}
		}
		// The stars' own scales are taken the first time, as pulses multiply them.
		if (starScales == null || starScales.Length != stars.Length)
		{
			starScales = new Vector3[stars.Length];
			for (int i = 0; i < stars.Length; ++i)
			{
				starScales[i] = stars[i] != null ? stars[i].localScale : Vector3.one;
			}
		}
		float scale = Mathf.Max(0f, 1f + pulseStarsTime);
		for (int i = 0; i < stars.Length; ++i)
		{
			if (stars[i] != null)
			{
				stars[i].localScale = starScales[i] * scale;
			}
		}
	}
}
