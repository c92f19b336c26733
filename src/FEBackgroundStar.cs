/*
 * Spins and pulses a background star that its parent manager places on a ring. It animates only
 * while the manager has a distance curve that is not empty.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FEBackgroundStar : MonoBehaviour {
	
	public float offset;
	public float angleOffset;
	
	float initialOffset;
	float angleDelta;
	float pulseTime;
	
	public int slot;
	
	public bool animate = true;
	public float speed = 1f;
	public float rotateSpeed = 1f;
	
	public float pulseDist = 0.1f;
	public float pulseSpeed = 1f;
	public float pulseOffset = 1f;
	
	FEBackgroundStarMgr mgr;
	
	void Awake(){
		initialOffset = offset;
		mgr = GetComponentInParent<FEBackgroundStarMgr>();
	}
	
	void Update () {
	
		if (mgr == null || mgr.distanceCurve == null || mgr.distanceCurve.length <= 0){
			return;
		}
			
		float dt = Time.unscaledDeltaTime;
		// Capping the time step at 1/30 second stops a long frame from making the spin and pulse
		// jump.
		if (dt > 1f/30f){
			dt = 1f/30f;
		}

		if (animate){
			angleDelta += dt * rotateSpeed;
			
			pulseTime += dt * pulseSpeed;
			offset = initialOffset + pulseDist * Mathf.Sin((pulseOffset + pulseTime)*Mathf.PI/180f);
		}
		
		transform.localRotation = Quaternion.Euler(0, 0, angleOffset + angleDelta);
	}
	
	public void SetRadialPos(float radius, float degrees){
		Vector3 posi = transform.localPosition;

		// Degrees are measured clockwise from +y, so 90 degrees at a radius of 80 lands at (80,
		// 0).
		posi.x = Mathf.Sin(degrees * Mathf.PI/180f) * radius;
		posi.y = Mathf.Cos(degrees * Mathf.PI/180f) * radius;

		transform.localPosition = posi;
		angleOffset = degrees;
	}
}
