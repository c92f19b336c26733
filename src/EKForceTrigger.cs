/*
 * Gives each rigidbody touching it an impulse of (80, 30), either once when contact begins or
 * repeatedly while contact lasts, depending on waitForCollisionStay. After maxTimes impulses,
 * disableCollider is switched off, and a restart resets the count and re-enables it.
 */
using UnityEngine;

public class EKForceTrigger : MonoBehaviour {

	public Collider2D disableCollider;

	public bool waitForCollisionStay = false;

	Vector2 force = new Vector2(80,30);

	int timesApplied = 0;
	public int maxTimes = 1000;

	void Start () {
		// Subscribed for the object's lifetime; removed in OnDestroy.
		EKGameState.onRestart += OnRestart;
	}

	void OnDestroy () {
		EKGameState.onRestart -= OnRestart;
	}

	void OnRestart(){
		timesApplied = 0;
		if(disableCollider){
			disableCollider.enabled = true;
		}
	}

	void OnCollisionEnter2D(Collision2D coll){
		if(waitForCollisionStay){
			return;
		}
		ApplyForce(coll.rigidbody);
	}

	void OnCollisionStay2D(Collision2D coll){
		if(!waitForCollisionStay){
			return;
		}
		ApplyForce(coll.rigidbody);
	}

	void OnTriggerEnter2D(Collider2D other){
		if(waitForCollisionStay){
			return;
		}
		ApplyForce(other.attachedRigidbody);

	}

	void OnTriggerStay2D(Collider2D other){
		if(!waitForCollisionStay){
			return;
		}
		ApplyForce(other.attachedRigidbody);
		
	}

	void ApplyForce(Rigidbody2D rb){

		if(rb!=null && timesApplied < maxTimes){
			rb.AddForce(force,ForceMode2D.Impulse);
			timesApplied ++;
			// Equality works here because the count stops rising at maxTimes.
			if(disableCollider && timesApplied == maxTimes){
				disableCollider.enabled = false;
			}
		}
	}
}
