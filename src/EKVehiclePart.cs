/*
 * Reports front impacts to the parent damage controller. On a 2D collision whose first contact
 * lies on the part's positive local x side, it projects the collision velocity along the contact
 * normal onto the bike body's forward direction, and it flags damage when that value exceeds 2.
 */
using UnityEngine;

public class EKVehiclePart : MonoBehaviour {
	
	public enum Part{
		antena,
		nose,
	}
	
	public Part part;
	
	EKVehicleDamageController damageController;
	EKBike bike;
	
	void Start(){
		damageController = GetComponentInParent<EKVehicleDamageController>();
		bike = GetComponentInParent<EKBike>();
	}
	
	void OnCollisionEnter2D(Collision2D other) {
		if (other.contacts != null){
			
			if (other.relativeVelocity.sqrMagnitude > 0f){
			
				//Is collision with the front
				Vector3 point = transform.InverseTransformPoint(other.contacts[0].point);
				if (point.x > 0f){
					ContactPoint2D msg = other.contacts[0];
					
					Quaternion inverseOrientation = Quaternion.Euler(0, 0, bike.bikeBody.transform.rotation.z);
					Vector3 dirWorldSpace = new Vector3(1.0f, 0.0f, 0.0f);
					Vector3 newDir=inverseOrientation*dirWorldSpace;
					
					Vector3 TransformedDir=bike.bikeBody.transform.TransformDirection(newDir);
					
					var rawVelocity = (Vector3)other.relativeVelocity;
					var rawNormal = (Vector3)msg.normal.normalized;
					// The dot product with the unit normal keeps only the head-on part of the
					// velocity. For example, a velocity of (3,4) against a normal of (1,0) gives
					// 3.
					float unsignedMagnitude = Vector3.Dot(rawVelocity, rawNormal);
					var collisionVelocity = unsignedMagnitude * rawNormal;
					
					float result = Vector3.Dot(TransformedDir, collisionVelocity);
					
					
					if (result > 2){
					
						damageController.PartDamaged(part);
					}
				}
			}
		}
	}
	
}
