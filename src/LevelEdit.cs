using UnityEngine;

public class LevelEdit : MonoBehaviour 
{
	/// <summary>
	/// This enum is not used anywhere in this class.
	/// </summary>
	enum Modes { DisableInPlayMode, DisableInEditMode, CopyToLevel}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
