/*
 * Awake stores this object's Camera statically; GetCamera returns it.
 */
using UnityEngine;

public class FECamera : MonoBehaviour {
	
	public static Camera hudCamera;
	
	void Awake() {
		hudCamera = GetComponent<Camera>();
	}
	
	public static Camera GetCamera() {
		return hudCamera;
	}	
}
