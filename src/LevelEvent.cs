/*
 * Base for level events: OnEvent applies the triggered state and OnRestart undoes it. Both do
 * nothing here.
 */
using UnityEngine;

public class LevelEvent : MonoBehaviour
{
	public virtual void OnRestart()
	{

	}

	public virtual void OnEvent()
	{

	}

}
