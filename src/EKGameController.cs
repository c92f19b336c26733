using UnityEngine;

public class EKGameController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{

	}
	
	/// <summary>
	/// Only logs; nothing in this class resets the game.
	/// </summary>
	void OnRestart()
	{
		Debug.Log( "Restart" );
	}
}
