/*
 * A one-shot trigger that passes the first PridevelTorso-layer contact to the LevelRingOfFire
 * found on this object or a parent, tagged with its trigger type. A restart arms it again.
 */
using UnityEngine;

public class LevelRingOfFireTrigger : MonoBehaviour {
	
	public enum HoopTriggerType { top, middle };
	public HoopTriggerType triggerType;
	
	private const string pridevelLayerString = "PridevelTorso";
	
	private int pridevelLayerInt;
	private bool triggered;
	
	private LevelRingOfFire ringOfFire;
	
	void Awake()
	{
		pridevelLayerInt = LayerMask.NameToLayer( pridevelLayerString );
		ringOfFire = GetComponentInParent<LevelRingOfFire>();
		EKGameState.onRestart += Restart;
	}

	void OnDestroy()
	{
		EKGameState.onRestart -= Restart;
	}
	
	void OnTriggerEnter2D(Collider2D other) 
	{
		if (!triggered && IsPridevel( other ))
		{
			ringOfFire.CollisionTriggered(triggerType);
			triggered = true;
		}
	}
	
	void Restart()
	{
		triggered = false;
	}
	
	private bool IsPridevel( Collider2D other )
	{
		if (pridevelLayerInt == other.gameObject.layer)
			return true;
		
		return false;
	}
	
}
