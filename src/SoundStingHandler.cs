/*
 * Component whose Start and Update are empty, so it has no runtime effect of its own.
 */
using UnityEngine;


public class SoundStingHandler : MonoBehaviour
{
	void Start ()
	{
	}	
	void Update ()
	{
	
	}
}
