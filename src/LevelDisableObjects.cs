/*
 * When any collider enters the trigger, deactivates the listed objects and disables the listed
 * components. Every collider counts, and nothing here turns them back on.
 */
using UnityEngine;

public class LevelDisableObjects : MonoBehaviour 
{
	public GameObject[] dissableGO;
	public MonoBehaviour[] components;

	void OnTriggerEnter2D(Collider2D other)
	{
		//do any gameobjects
		for (int i = 0; i < dissableGO.Length; i++)
		{
			dissableGO[i].SetActive(false);
		}
		for (int i = 0; i < components.Length; i++)
		{
			components[i].enabled = false;
		}
	}
}
