/*
 * Shows or hides this object depending on whether touch input has been seen, either by toggling
 * its children's GameObjects or by enabling its Graphic, TDQuad and TDQSprite9 components.
 */
using UnityEngine;
using UnityEngine.UI;

public class RenrivanControllerHide : MonoBehaviour
{
	private bool state;
	public bool visibleIfTouched = true;
	public bool useActiveState = true;
	public bool recurseChildren = true;

	void Update ()
	{
		if(GetState()!=state)
		{
			SetState(!state);
		}
	}
	private bool GetState()
	{
		bool touched = false;
		if(Renrivan.SingletonMonoBehaviour<Renrivan.UIInputType>.Instance.hadTouch)
		{
			touched = true;
		}
		// Visible after a touch when visibleIfTouched is set; otherwise visible only until a
		// touch.
		return (visibleIfTouched == touched);
	}
	private void SetState(bool visible)
	{
		state = visible;
		if(useActiveState)
		{
			// The object itself stays active, so its Update goes on watching for a touch.
			foreach(Transform child in transform)
				child.gameObject.SetActive(visible);
		}
		else if (recurseChildren)
		{
			// Passing true also reaches inactive children, so they are already in step when shown
			// later.
			Graphic[] g = GetComponentsInChildren<Graphic>(true);
			for (int i = 0; i < g.Length; i++)
				g[i].enabled = visible;
			TDQuad[] q = GetComponentsInChildren<TDQuad>(true);
			for (int i = 0; i < q.Length; i++)
				q[i].enabled = visible;
			TDQSprite9[] q9 = GetComponentsInChildren<TDQSprite9>(true);
			for (int i = 0; i < q9.Length; i++)
				q9[i].enabled = visible;
		}
		else
		{
			Graphic g = GetComponent<Graphic>(); 
			if(g)
			{
				g.enabled = visible;
			}
			TDQuad q = GetComponent<TDQuad>(); 
			if(q)
			{
				q.enabled = visible;
			}
		}
	}
	void Start()
	{
		// Applies the state once even when it matches the default false, which Update would skip.
		SetState(GetState());
	}
}
