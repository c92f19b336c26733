/*
 * Pools a fixed number of prefab copies and launches them from this object's position at timed
 * intervals with random spread. Firing starts on the restart event, or on acceleration when
 * startOnAccelerate is set. It pauses while the bike body is within stopFiringDistance. Free
 * pooled objects are used first; when all are active, the one that has been active longest is
 * recycled. Objects that enter this object's trigger go back to the pool.
 */
using UnityEngine;

public class LevelObjectCannon : MonoBehaviour
{
	public GameObject objectPrefab;
	public int maxObjects = 10;
	public float fireRatePerSec;
	public float fireRateRandomnessInSecs;
	public Vector2 velocity;
	public Vector2 velocityRandomness;
	public Vector2 startPositionRandomness;
	public bool startOnAccelerate;
	public float stopFiringDistance;
	public bool invertWhenPridevelPasses;
	
	 GameObject[] gameObjs;
	 float[] objLifetime;
	
	 float timeToFireNextObject;
	 /// <summary>
	 /// Stays false until Reset or AccelerationStarted sets it, so nothing fires before one of
	 /// those events.
	 /// </summary>
	 bool fireCannon = false;
	
	void Awake ()
	{
		CreateObjects();
		EKPridevelStateAndScoring.onAccelerationStarted += AccelerationStarted;
		EKGameState.onRestart += Reset;
	}
	
	/// <summary>
	/// Unsubscribes from the static events so they stop calling into a destroyed cannon.
	/// </summary>
	void OnDestroy()
	{
		DestroyObjects();
		EKPridevelStateAndScoring.onAccelerationStarted -= AccelerationStarted;
		EKGameState.onRestart -= Reset;
	}
	
	void CreateObjects()
	{
		gameObjs = new GameObject[maxObjects];
		objLifetime = new float[maxObjects];
		
		for(int i=0;i<maxObjects;++i)
		{
			gameObjs[i]  = Instantiate(objectPrefab) as GameObject;
			
			gameObjs[i].transform.parent = gameObject.transform;
			gameObjs[i].transform.position = gameObject.transform.position;
			
			gameObjs[i].SetActive(false);
			objLifetime[i] = 0;
		}
	}
	
	void DestroyObjects()
	{
		for(int i=0;i<maxObjects;++i)
		{
			Destroy(gameObjs[i]);
		}
		
		gameObjs = null;
		objLifetime = null;
	}
	
	void Reset()
	{
		for(int i=0;i<maxObjects;++i)
		{
			gameObjs[i].transform.position = gameObject.transform.position;
			gameObjs[i].SetActive(false);

			objLifetime[i] = 0;
		}
		
		timeToFireNextObject = GetTimeToNextShot();
		
		fireCannon = !startOnAccelerate;
	}
	
	
	void Update ()
	{
		if(!fireCannon)
		{
			return;
		}

		bool isFiring = true;
		
		// A distance of zero turns this check off, and comparing squared distances avoids a square
		// root. While the bike is close, the countdown is frozen rather than reset.
		if(stopFiringDistance != 0.0f)
		{
			float distSq = (gameObject.transform.position - EKGame.Pridevel.Bike.bikeBody.transform.position).sqrMagnitude;
			
			if(distSq < (stopFiringDistance * stopFiringDistance))
			{
				isFiring = false;
			}
		}
		
		if(isFiring && fireRatePerSec > 0.0f)
		{
			timeToFireNextObject -= Time.deltaTime;
		
			// A loop rather than a single check, so one long frame can fire more than one object.
			while( timeToFireNextObject <= 0.0f )
			{
				timeToFireNextObject += GetTimeToNextShot();
			
				FireObject();
			}
		}

		// Only active objects age, and these ages decide which object GetNextFreeBall recycles.
		for(int i=0;i<maxObjects;++i)
		{
			if(gameObjs[i].activeSelf)
			{
				objLifetime[i] += Time.deltaTime;
			}
		}
	}
	
	void FireObject()
	{
		int index = GetNextFreeBall();

		if(index!=-1)
		{
			RestoreObject(gameObjs[index]);

			objLifetime[index] = 0;
			
			if(velocity != Vector2.zero)
			{
				Rigidbody2D rb = gameObjs[index].GetComponent<Rigidbody2D>();
				
				// Once the bike body is level with or past the cannon on x, the horizontal
				// velocity is mirrored before the jitter is added.
				if(invertWhenPridevelPasses && EKGame.Pridevel.Bike.bikeBody.transform.position.x >= gameObject.transform.position.x)
				{
					rb.velocity = new Vector2(-velocity.x + Random.Range(-velocityRandomness.x, velocityRandomness.x),
												velocity.y + Random.Range(-velocityRandomness.y, velocityRandomness.y) );
				}
				else
				{
					rb.velocity = new Vector2(velocity.x + Random.Range(-velocityRandomness.x, velocityRandomness.x),
												velocity.y + Random.Range(-velocityRandomness.y, velocityRandomness.y) );
				}
			}
			
		}
	}
	
	
	/// <summary>
	/// Example: with three objects all active at ages 1.2, 3.4 and 0.5, index 1 is reused.
	/// </summary>
	int GetNextFreeBall()
	{
		for(int i=0;i<maxObjects;++i)
		{
			if(!gameObjs[i].activeSelf)
			{
				return i;
			}
		}
		
		int index = -1;
		float highestLifetime = 0; 
		
		for(int i=0; i<maxObjects;++i)
		{
			if(index == -1 || objLifetime[i] > highestLifetime)
			{
				index = i;
				highestLifetime = objLifetime[i];
			}
		}
		
		return index;
	}
	
	/// <summary>
	/// Clears motion and places the object while it is kinematic. It then turns the object off and
	/// on around the obstacle reset, and finally restores the original kinematic flag.
	/// </summary>
	void RestoreObject(GameObject go)
	{
		Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
		
		bool wasKinematic = rb.isKinematic;
		if(!wasKinematic)
		{
			rb.velocity = Vector2.zero;
			rb.angularVelocity = 0f;
			rb.isKinematic = true;
		}
		
		rb.gameObject.transform.localRotation = Quaternion.identity;
		
		rb.gameObject.transform.position = new Vector3(gameObject.transform.position.x + Random.Range(-startPositionRandomness.x, startPositionRandomness.x),
														gameObject.transform.position.y + Random.Range(-startPositionRandomness.y, startPositionRandomness.y),
														gameObject.transform.position.z);
		
		rb.gameObject.SetActive(false);

		LevelHarmlessObstacle obs = go.GetComponent<LevelHarmlessObstacle>();
		if(obs!=null)
		{
			obs.Reset();
		}
		
		rb.gameObject.SetActive(true);

		rb.isKinematic = wasKinematic;
	}
	
	/// <summary>
	/// A pooled object touching this cannon's trigger is deactivated, which frees it for reuse.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		for(int i=0;i<maxObjects;++i)
		{
			if(other.gameObject == gameObjs[i])
			{
				gameObjs[i].SetActive(false);
				return;
			}		
		}
	}
	
	
	void AccelerationStarted()
	{
		if(startOnAccelerate)
		{
			fireCannon = true;
		}
	}
	
	/// <summary>
	/// fireRatePerSec is used as the interval in seconds, shifted by up to half of
	/// fireRateRandomnessInSecs either way. For example, values of 2 and 1 give an interval between
	/// 1.5 and 2.5.
	/// </summary>
	float GetTimeToNextShot()
	{
		if(fireRateRandomnessInSecs != 0)
		{
			return fireRatePerSec + Random.Range(-fireRateRandomnessInSecs/2.0f, fireRateRandomnessInSecs/2.0f);
		}
		
		return fireRatePerSec;
	}
	
}
