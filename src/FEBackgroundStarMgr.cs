/*
 * Places child stars into evenly spaced slots around a ring. On enable, each star gets a start
 * offset spread by its index and a free slot. Recycle frees a star's slot and then assigns it a
 * new one.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FEBackgroundStarMgr : MonoBehaviour {
	
	public AnimationCurve distanceCurve;
	
	public float radius = 80f;
	public float minPos = 1000f;
	public float maxPos = -1500f;
	public float radialOffset;
	
	public int divisions = 26;
	
	int section;
	
	bool[] angleInUse;
	
	FEBackgroundStar[] stars;
	
	void OnEnable () {
		Setup();
	}
	
	void Setup(){
		stars = GetComponentsInChildren<FEBackgroundStar>();
		angleInUse = new bool[divisions];
		
		for (int i = 0; i < stars.Length; ++i){
			stars[i].offset = (float)i/(float)stars.Length;
			Allocate(stars[i]);
		}
	}
	
	public void SetRadialPos(FEBackgroundStar star){		
		star.SetRadialPos(radius, ((float)star.slot * 360f)/(float)divisions + radialOffset);
	}
	
	public void Allocate(FEBackgroundStar star){
		int slot = FindFreeSlot();
		
		angleInUse[slot] = true;
		star.slot = slot;
			
		SetRadialPos(star);
	}
	
	public void Recycle(FEBackgroundStar star){		
		angleInUse[star.slot] = false;
		star.offset = 0f;
		
		Allocate(star);
	}
	
	int FindFreeSlot(){
		// Searches visit fifths of the ring in the order 0, 3, 1, 4, 2 and pick a random slot
		// within the current fifth. With 26 divisions a fifth spans 6 slots. If every random try
		// hits a used slot, the search steps forward to the next free slot.
		int range = (divisions +4)/5;
		int attempts = 0;
		
		int result;
	
		do{
			result = section * divisions / 5;
			result += Random.Range(0, range);
			result %= divisions;
			
			if (!angleInUse[result]) {break;}
			
		}while(attempts++ < range);
		
		while (angleInUse[result]){
			result++;
			if (result >= divisions){result = 0;}
		}
		
		section += 3;
		if (section >= 5) {section -= 5;}
		
		return result;
	}

}
