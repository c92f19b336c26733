/*
 * Sets this object to the Ground layer and makes its collider a trigger. When a collider on one of
 * the player layers enters, it fires "Collision" on the nearest Animator up the hierarchy, and
 * only once until a restart or rewind sends the reset trigger. Layer names become layer numbers in
 * Start, so trigger events that arrive before Start find null arrays and skip their checks. With
 * hideCape set, a collider on the cape layer raises the static onHideCape event. On a box whose
 * parent name contains "snake", a player hit can also unlock a helmet.
 */
using UnityEngine;

[RequireComponent( typeof( BoxCollider2D ) )]
public class LevelBoxTrigger : MonoBehaviour
{
	public static System.Action onHideCape;
	public bool hideCape;
	int[] capeLayerInts;
	string[] capeLayerStrings = { "Cape" };
	int[] pridevelLayerInts;
	string[] pridevelLayerStrings = { "BikeWheels", "BikeBody", "Pridevel", "PridevelTorso" };
	Animator anim;
	bool animTriggered;
	bool isSnakeBox;
	

	[Tooltip( "by default Reset will be called when restarting but you can specify a different restart animation if you dont want objects to be in sync" )]
	public string resetTrigger = "Reset";

	void Awake()
	{
		// Both events are added in Awake and removed in OnDestroy, so a destroyed box is not reset
		// by a later restart or rewind.
		EKGameState.onRestart += Reset;
		EKGameState.onRewind += Reset;
		if(gameObject.layer != LayerMask.NameToLayer("Ground"))
			gameObject.layer = LayerMask.NameToLayer("Ground");
		GetComponent<Collider2D>().isTrigger = true;
		// Looked up on this object first and then on its parents. SetAnimTrigger and
		// ResetCollisionAnimTrigger use it with no null check.
		anim = GetComponentInParent <Animator>();
		if(transform.parent != null && transform.parent.name.Contains("snake"))
		{
			isSnakeBox = true;
		}
		else
		{
			isSnakeBox = false;
		}
	}

	void OnDestroy()
	{
		EKGameState.onRestart -= Reset;
		EKGameState.onRewind -= Reset;
	}
		
	void Start()
	{
		if (hideCape)
		{
			// Cape layers are only resolved when hideCape is set, so capeLayerInts stays null
			// otherwise and the cape check in OnTriggerEnter2D is skipped.
			capeLayerInts = new int[capeLayerStrings.Length];
			for (int i = 0; i < capeLayerStrings.Length; ++i)
				capeLayerInts[i] = LayerMask.NameToLayer( capeLayerStrings[i] );
		}

		pridevelLayerInts = new int[pridevelLayerStrings.Length];
		for (int i = 0; i < pridevelLayerStrings.Length; ++i)
			pridevelLayerInts[i] = LayerMask.NameToLayer( pridevelLayerStrings[i] );
	}

	/// <summary>
	/// Falls back to "Reset" when resetTrigger is null or empty. Clearing animTriggered lets the
	/// next player hit play Collision again.
	/// </summary>
	void Reset()
	{
		if(resetTrigger != null && resetTrigger.Length > 0)
			SetAnimTrigger(resetTrigger);
		else
			SetAnimTrigger ("Reset");
		animTriggered = false;
	}

	void OnTriggerEnter2D( Collider2D other )
	{
		if( hideCape && capeLayerInts != null )
		{
			for( int i = 0; i < capeLayerInts.Length; ++i )
				if( capeLayerInts[ i ] == other.gameObject.layer )
				{
					if( null != onHideCape )
						onHideCape();
					break;
				}
		}

		if( pridevelLayerInts != null )
		{
			for( int i = 0; i < pridevelLayerInts.Length; ++i )
			{
				if( pridevelLayerInts[ i ] == other.gameObject.layer )
				{
					// The helmet unlock needs hideCape and a snake box, and is skipped while the
					// current history entry is named "GoalsComplete".
					if(hideCape && isSnakeBox && !(UtilsHistory.CurrentHistory().name.Equals("GoalsComplete")))//only one of those type of boxes which crash you are snake boxes, and you cant complete without landing on that one if you PASS EK goals
						EKHelmetMgr.UnlockHelmet(4);
					CollisionTriggered();
					break;
				}
				
			}
		}
	}
		
	protected void SetAnimTrigger(string triggerName)
	{
		anim.SetTrigger(triggerName);
	}

	void CollisionTriggered()
	{
		// Several player colliders (wheels, body, torso) can enter one after another; the flag
		// makes only the first of them fire Collision in each run.
		if(!animTriggered)
		{
			SetAnimTrigger ("Collision");
			animTriggered = true;
		}
	
	}

	public void ResetCollisionAnimTrigger()
	{
		anim.ResetTrigger("Collision");
	}
}
