/*
 * Cycles material colours through timed key frames. Init turns frame durations into start times
 * and a loop length. Update then picks the key that is active at the looped game time and sets the
 * shader's modulate colour only when the key changes.
 */
using UnityEngine;

public class EKVegasAnims : MonoBehaviour {

	[System.Serializable]
	public struct KeyFrame
	{
		public float duration;
		public Color color;

		float time;
		public float Time {
			get{ return time; }
			set{ time = value; }
		}
	}

	[System.Serializable]
	public class VegasAnim
	{
		public Material
		material;

		public KeyFrame[]
		keys;

		float duration;
		int nameID;
		int curKey;

		public void Init()
		{
			duration = 0f;
			for (int i = 0; i < keys.Length; ++i)
			{
				keys[i].Time = duration;
				// Durations count frames at 60 per second. Durations of 30 and 60 give start times
				// of 0 and 0.5 seconds and a loop of 1.5 seconds.
				duration += keys[i].duration / 60f;
			}

			nameID = Shader.PropertyToID("_Modulate");
			
			curKey = 0;
			material.SetColor(nameID, keys[curKey].color);
		}


		public void Update(float time)
		{
			int keyPrev = curKey;

			time = time % duration;

			if (time < keys[curKey].Time){
				curKey = 0;
			}

			while (curKey < keys.Length && time >= keys[curKey].Time)
			{
				curKey++;
			}

			curKey--;

			if (curKey != keyPrev){
				material.SetColor(nameID, keys[curKey].color);
			}
		}
	}

	public VegasAnim[] anims;

	void Start(){
		for (int i = 0; i < anims.Length; ++i){
			anims[i].Init();
		}
	}

	void Update(){
		float curTime = Time.time;
		for (int i = anims.Length - 1; i >= 0; --i){
			anims[i].Update(curTime);
		}
	}
}
