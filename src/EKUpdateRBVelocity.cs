/*
 * Each frame, sets a 2D body's velocity to this transform's movement per second, then puts the
 * body back at its starting local position after the updates.
 */
using UnityEngine;

public class EKUpdateRBVelocity : MonoBehaviour
{
	public Rigidbody2D body;

	Vector2 prevPos;
	Vector3 localPos;

	void Start(){
		prevPos = transform.position;
		localPos = body.transform.localPosition;
	}

	void Update(){
		if (Time.deltaTime > 0f){	
			Vector2 thisPos = transform.position;
			Vector2 move = thisPos - prevPos;
			prevPos = thisPos;
			move /= Time.deltaTime;
			
			body.velocity = move;
		}
	}
	
	void LateUpdate(){
		body.transform.localPosition = localPos;
	}
}
