using UnityEngine;

/// <summary>
/// Level harmless obstacle.
/// Will automatically send out to the background if collided with pridevel.
/// Also abstract, so will need to derive from it
/// </summary>
public abstract class LevelHarmlessObstacle : MonoBehaviour
{
	private const string postCollisionLayerFore = "CollideWithGroundOnlyForeground";
	private const string postCollisionLayerBack = "CollideWithGroundOnlyBackground";
	private const int defaultMeshOrder = 0;// must be in range of LevelHarmlessObstacle.foregroundOrder;
	protected const int backgroundOrder = -1;
	protected const int foregroundOrder = 12;
	protected const string defaultMeshLayer = "Obstacles";
	protected const string foregroundMeshLayer = "Pridevel";
	
	protected const float timeToPopInSecs = 0.5f;// used mostly for animation off
	private const float yShift = 0.05f;// a small shift to help everthing look 3D

	public static System.Action onHitByBike;
	public static System.Action<Collider2D> onChangeLayer;
	
	public int maxCollisions = 2;
	public float maxCollisionTime = 0.3f;
	public float scaleAmount = 0.15f;
	
	protected int postCollisionLayerForeInt;
	protected int postCollisionLayerBackInt;
	protected int defaultLayerInt;

	// Can add/remove pridevel meshes into here accounting for either the ragdoll change or classic change
	// do not add too many meshes, layers could get confused
	private string[] pridevelLayerStrings = new string[]{"BikeWheels", "BikeBody", "Pridevel", "PridevelTorso"};
	private int[] pridevelLayerInts;
	private int numPridevelCollisions;
	private Rigidbody2D ourRigidbody2D;
	
	// These are all set by deriving class
	protected bool animateOff;
	protected MeshRenderer objMeshRenderer;
	private ColllisionInfo[] collisions;
	protected Transform boxImage;
	protected Vector3 defaultBoxScale;
	protected float defaultY;
	protected float sizeChange;
	protected float objectLifetime;// not used for everything but useful to keep here just in case.
	protected float offScreenTime;// how long has object been offscreen for - for some objects like stars this can be dangerous :D
	
	// Abstract methods, have to be defined by the derived class
	public abstract void SendToBackground();
	protected abstract void UpdateAnimateOff();// include your transform scaling animation code in this - has to be separate so that we have access to moving the object while staying in a foreground layer. :)

	
    private void Awake()
    {
		// Holds one slot fewer than maxCollisions, because the collision that reaches
		// maxCollisions sends the object off instead of being stored. With the default of 2 there
		// is one slot; maxCollisions of 1 gives an empty array, so only the count check can
		// trigger.
		collisions = new ColllisionInfo[maxCollisions-1];
		for(int i=0; i<collisions.Length; i++)
		{
			collisions[i] = new ColllisionInfo();
		}

		boxImage = transform;
		defaultBoxScale = boxImage.localScale;
		defaultLayerInt = gameObject.layer;
		objMeshRenderer = GetComponentInChildren<MeshRenderer>();
		HandleAwake();

		ourRigidbody2D = GetComponent<Rigidbody2D>();
		EKGameState.onRestart += Reset;
    }	
	void OnDestroy()
	{
		EKGameState.onRestart -= Reset;
	}

	void Start()
	{
		defaultY = boxImage.localPosition.y;
		postCollisionLayerForeInt = LayerMask.NameToLayer(postCollisionLayerFore);
		postCollisionLayerBackInt = LayerMask.NameToLayer(postCollisionLayerBack);

		pridevelLayerInts = new int[pridevelLayerStrings.Length];
		for(int j=0; j<pridevelLayerStrings.Length; j++)
		{
			pridevelLayerInts[j] = LayerMask.NameToLayer(pridevelLayerStrings[j]);
		}
	}

	/// <summary>
	/// While animating off, only UpdateAnimateOff runs, so collision timing and lifetime tracking
	/// stop for that object.
	/// </summary>
	void Update()
	{
		if(animateOff)
		{
			UpdateAnimateOff ();
			return;
		}
		

		// Once the object has left its starting layer (sent to background), the contact timers are
		// no longer advanced.
		if(gameObject.layer == defaultLayerInt)// if it hasnt changed layers because of a collision yet (ie no second collision with pridevel)
		{
			float totalCollisionTime = 0f;
			for (int i=0; i<collisions.Length; i++)
			{
				if(collisions[i].collisionObject != null)
				{
					collisions[i].collisionTime += Time.deltaTime;
					// Times are summed across slots, so two body parts touching for 0.15s each
					// reach the default 0.3s limit together.
					totalCollisionTime += collisions[i].collisionTime;
				}
			}

			if (totalCollisionTime >= maxCollisionTime)// the bike has been touching it for too long, send it to the background
			{
				SendToBackground();
			}

			objectLifetime += Time.deltaTime;
			if (IsObjectOffscreen())
			{
				offScreenTime += Time.deltaTime;
			}
			else
			{
				offScreenTime = 0f;
			}
		
			UpdateObjectLifetime ();
		
			// we have to send a collider off if this object is irretrievably lost.
			// allow collisions if going left, but send them off if flying away
			if (ourRigidbody2D != null)
			{
				// Only movement to the right faster than 3 units per second counts as flying away;
				// leftward motion keeps normal collisions.
				if (ourRigidbody2D.velocity.x > 3f)
				{
					SentFlying();
				}
			}
		}
	}
	
	private void OnCollisionEnter2D(Collision2D coll)
	{
		// Layer lookups are filled in Start, so contacts before Start are ignored, as are contacts
		// with objects on the obstacle's own layer.
		if(pridevelLayerInts == null || gameObject.layer == coll.collider.gameObject.layer)
			return;
		
		Collider2D theOtherOne = coll.collider;
		
		for(int i=0; i<pridevelLayerInts.Length; i++)
		{
			if(pridevelLayerInts[i] == theOtherOne.gameObject.layer)
			{
				// Counts every contact with a bike or rider layer, not distinct objects, so
				// repeated touches by the same part also reach maxCollisions.
				numPridevelCollisions++;
				if (numPridevelCollisions == 1 && onHitByBike != null)
				{
					onHitByBike();
				}
				if (theOtherOne.gameObject.name.Equals("Head"))
				{
					HeadCollision();
				}

				if(numPridevelCollisions>=maxCollisions)
				{
					SendToBackground();
				}
				else
				{
					AddCollision(theOtherOne.gameObject);
				}
			}
		}
	}

	void AddCollision(GameObject go)
	{
		for(int i=0; i< collisions.Length; i++)
		{
			// If every slot is taken the object is not recorded and its contact time is never
			// counted.
			if(collisions[i].collisionObject == null)
			{
				collisions[i].collisionObject = go;
				// time is 0 by default
				return;
			}
		}
	}
	
	void RemoveCollision(GameObject go)
	{
		for(int i=0; i< collisions.Length; i++)
		{
			if(collisions[i].collisionObject == go)
			{
				collisions[i].collisionObject = null;
				return;
			}
		}
	}
	
	private void OnCollisionExit2D(Collision2D coll)
	{
		if(pridevelLayerInts == null || gameObject.layer == coll.collider.gameObject.layer)
			return;
		
		Collider2D theOtherOne = coll.collider;
		for(int i=0; i<pridevelLayerInts.Length; i++)
		{
			if(pridevelLayerInts[i] == theOtherOne.gameObject.layer)
			{
				RemoveCollision(theOtherOne.gameObject);
			}
		}		
	}
	
	/// <summary>
	/// Runs on every restart and also calls HandleReset in derived classes before the base state is
	/// cleared.
	/// </summary>
	public void Reset()
	{
		HandleReset ();

		//Move off the main layers
		Collider2D coll2d = gameObject.GetComponent<Collider2D>();

		// Raises onChangeLayer for this collider so listeners can undo any layer change made
		// earlier.
		RemoveCollider (coll2d);

		objectLifetime = 0f;
		offScreenTime = 0f;
		numPridevelCollisions = 0;
		if (gameObject.layer != defaultLayerInt)
		{
			gameObject.layer = defaultLayerInt;
		}
		
		// reset the scaling
		animateOff = false;
		sizeChange = 0f;
		if (!objMeshRenderer.sortingLayerName.Equals(defaultMeshLayer))
		{
			objMeshRenderer.sortingLayerName = defaultMeshLayer;
		}
		if (objMeshRenderer.sortingOrder != defaultMeshOrder)
		{
			objMeshRenderer.sortingOrder = defaultMeshOrder;
		}

		for(int i=0; i<collisions.Length; i++)
		{
			collisions[i].collisionObject=null;
			collisions[i].collisionTime = 0f;
		}
	}
	
	protected bool IsObjectOffscreen()// We could do this with delta positions on the level followers also
	{
		return !EKGame.LevelFollowMan.IsInView((Vector2)transform.position);
	}
	
	protected virtual void UpdateObjectLifetime()
	{
		// Not used in base
	}

	public static void RemoveCollider(Collider2D coll2D)
	{
		if(onChangeLayer != null && coll2D != null)
			onChangeLayer (coll2D);
	}
	
	protected virtual void HandleAwake()
	{
		
	}

	protected virtual void HandleReset()
	{
		
	}

	protected virtual void HeadCollision()
	{}

	protected virtual void SentFlying()
	{}	
	
	public class ColllisionInfo
	{
		public GameObject collisionObject;
		public float collisionTime;
	}
}
