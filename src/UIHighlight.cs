/*
 * Fades a set of UI graphics to a shared alpha and copies that alpha onto other highlights, found
 * by their linkID in a static registry that each highlight joins while enabled.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;


public class UIHighlight : MonoBehaviour
{
	public string linkID;
	public string[] include;
	public Graphic[] graphics;

	public float alpha;


	public float Alpha { 
		get { return alpha; }
		set {
			alpha = value;
			DoThis ();
			DoIncluded ();
		}
	}

	void Start ()
	{
		alpha = 0f;
		DoThis ();
	}


	static Dictionary<string,UIHighlight> namedHighlights = new Dictionary<string, UIHighlight> ();

	/// <summary>
	/// Stops include cycles: if A includes B and B includes A, B's pass back to A ends here instead
	/// of recursing forever.
	/// </summary>
	bool applyingIncluded;

	void OnEnable ()
	{
		if (linkID.Length > 0) {
			// Add throws if another enabled highlight already uses this linkID.
			namedHighlights.Add (linkID, this);
		}
	}

	void OnDisable ()
	{
		alpha = 0f;
		DoIncluded ();
		if (linkID.Length > 0) {
			namedHighlights.Remove (linkID);
		}
	}

	void OnValidate ()
	{
		DoThis ();
		DoIncluded ();
	}

	void DoThis ()
	{
		for (int i = 0; i < graphics.Length; ++i) {
			graphics [i].color = UtilsColor.ReplaceAlpha (graphics [i].color, alpha);
		}
	}

	void DoIncluded ()
	{
		if (include != null && !applyingIncluded) {
			applyingIncluded = true;
			try {
			for (int i = 0; i < include.Length; ++i) {
				UIHighlight highlight;
				if (namedHighlights.TryGetValue (include [i], out highlight)) {
					highlight.alpha = alpha;
					highlight.OnDidApplyAnimationProperties ();
				}
			}
			} finally {
				applyingIncluded = false;
			}
		}
	}

	void OnDidApplyAnimationProperties ()
	{
		OnValidate ();
	}
}
