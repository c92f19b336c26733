/*
 * Swings the ramp's local z angle back and forth between minAngle and maxAngle at angleDiffPerSec,
 * advancing once per physics step. Restart puts it back at minAngle, moving up.
 */
using UnityEngine;

public class LevelHydraulicRamp : MonoBehaviour {

	public GameObject ramp;
	public float maxAngle = 30f;
	public float minAngle = 0f;
	public float angleDiffPerSec = 10f;
	
	private bool movingUp;
	private Vector3 currentRotation;
	
	void Awake()
	{
		EKGameState.onRestart += ResetRamp;
	}
	
	void OnDestroy()
	{
		EKGameState.onRestart -= ResetRamp;
	}
	
	private void ResetRamp()
	{
		movingUp = true;
		currentRotation = new Vector3 (0f, 0f, minAngle);
		ramp.transform.localEulerAngles = currentRotation;
	}
	
	private void FixedUpdate()
	{
		// decide rotation
		float angleDiffPerFrame = Time.fixedDeltaTime * angleDiffPerSec;
		
		float newRotationz = currentRotation.z;
		
		if (movingUp)
		{
			newRotationz += angleDiffPerFrame;
			// The direction only flips after the limit is passed, so the angle can overshoot by up
			// to one step. For example, with a 0.02 s step and 10 degrees per second it rises 0.2
			// degrees per step and can reach about 30.2.
			if (newRotationz > maxAngle)
			{
				movingUp = false;
			}
		}
		else
		{
			newRotationz -= angleDiffPerFrame;
			if (newRotationz < minAngle)
			{
				movingUp = true;
			}
		}
		
		currentRotation = new Vector3(0f,0f,newRotationz);
		
		ramp.transform.localEulerAngles = currentRotation;
		
	}
}
