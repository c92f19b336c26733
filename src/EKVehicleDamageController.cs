/*
 * Swaps vehicle parts between intact and damaged looks. Parts report hits through PartDamaged, and
 * both waking and a game restart bring back the standard nose and the antenna.
 */
using UnityEngine;

public class EKVehicleDamageController : MonoBehaviour {

	public GameObject standardNose;
	public GameObject damagedNose;
	public GameObject antena;

	void Awake(){
		EKGameState.onRestart += Restart;
		RemoveDamage();
	}
	
	void OnDestroy () {
		EKGameState.onRestart -= Restart;
	}
	
	void Restart () {
		RemoveDamage();
	}
	
	void RemoveDamage(){
		standardNose.SetActive(true);
		damagedNose.SetActive(false);
		antena.SetActive(true);
	}
	
	public void PartDamaged(EKVehiclePart.Part part){
		switch(part){
			case EKVehiclePart.Part.antena:
				if (antena.activeSelf){
					antena.SetActive(false);
				}
			break;
			// A nose hit also removes the antenna. The activeSelf checks skip objects that are
			// already in the damaged state.
			case EKVehiclePart.Part.nose:
				if (standardNose.activeSelf){
					standardNose.SetActive(false);
				}
				if (antena.activeSelf){
					antena.SetActive(false);
				}
				if (!damagedNose.activeSelf){
					damagedNose.SetActive(true);
				}
			break;
		}
	}
}
