using UnityEngine;
using System.Collections;

public class Trampoline : MonoBehaviour 
{
	public float sprung;
	public WheelJoint2D[] joints;
	private float[] jointDist;
	
	public float preCollisionFrequency = 2;
	public float postCollisionFrequency = 10;
	
	private float delay = 0.1f;
	
	public bool preCollision = true;
	
	void Start()
	{
		jointDist = new float[joints.Length];
	}
	
	void OnEnable()
	{
		#if UNITY_EDITOR
		if (Application.isPlaying)
		#endif
		{
			EKGameState.onRestart += DoReset;
		}
		DoReset();
	}
	
	void OnDisable()
	{
		#if UNITY_EDITOR
		if (Application.isPlaying)
		#endif
		{
			EKGameState.onRestart -= DoReset;
		}
	}
	
	private void DoReset()
	{
		preCollision = true;
		sprung = 0;
		SetFrequency(preCollisionFrequency);
	}
	
	void OnCollisionEnter2D(Collision2D collision)
	{
		if (!preCollision)
			return;
		
		for (int i = 0; i < joints.Length; ++i)
		{
			jointDist[i] = joints[i].jointTranslation;
		}
		preCollision = false;
	}
	
	private IEnumerator PostCollision()
	{
		yield return new WaitForSeconds(delay);
		SetFrequency(postCollisionFrequency);
	}
	
	private void SetFrequency(float f)
	{
		for (int i = 0; i < joints.Length; ++i)
		{
			JointSuspension2D jointSup = joints[i].suspension;
			jointSup.frequency = f;
			joints[i].suspension = jointSup;
		}
	}
	
	void FixedUpdate()
	{
		if (preCollision)
			return;
		
		if (sprung > 0)
		{
			sprung -= Time.deltaTime;
			if (sprung < 0)
			{
				sprung = 0;
				SetFrequency(preCollisionFrequency);
				for (int i = 0; i < joints.Length; ++i)
				{
					jointDist[i] = joints[i].jointTranslation;
				}
			}
		}
		else
		{
			for (int i = 0; i < joints.Length; ++i)
			{
				if (joints[i].jointTranslation - jointDist[i] < -0.001f && joints[i].jointTranslation > 0.2f)
				{
					Debug.Log("Spring back at " + joints[i].jointTranslation);
					SpringBack();
					return;
				}
				
				jointDist[i] = joints[i].jointTranslation;
			}
		}
	}
	
	private void SpringBack()
	{
		sprung = 0.1f;	// start timer
		SetFrequency(postCollisionFrequency);
	}
}
