/*
 * On the event, sets the listed objects active and on restart inactive, or the other way round
 * when enabledOnceTriggered is false. Null entries are skipped.
 */
using UnityEngine;

public class LevelEventEnableObject : LevelEvent
{
	public GameObject[] objects;
	public bool enabledOnceTriggered = true;//otherwise disabled


	public override void OnRestart()
	{
		Set (enabledOnceTriggered ? false : true);
	}
	
	public override void OnEvent()
	{
		Set (enabledOnceTriggered ? true : false);
	}

	void Set(bool en) 
	{
		for (int i = 0; i < objects.Length; ++i)
		{
			if (objects[i] != null)
				objects[i].SetActive(en);
		}
	}
}
