/*
 * Counts a completed loop-the-loop when the torso layer enters this trigger. It adds one to a
 * persisted stat and raises loopTheLoopCompleted, at most once per run.
 */
using UnityEngine;

public class LevelLoopTheLoopTrigger : MonoBehaviour {

	public static System.Action loopTheLoopCompleted;
	
	public static int LoopTheLoopsCompleted
	{
		get {return TDPlayerPrefs.GetInt("StatLoopTheLoopsCompleted", 0); }
		set {TDPlayerPrefs.SetInt("StatLoopTheLoopsCompleted", value, TDPlayerPrefsSyncType.Largest); }
	}
	
	private const string pridevelLayerString = "PridevelTorso";
	private int pridevelLayerInt;
	private bool triggered;
	
	private void Awake()
	{
		pridevelLayerInt = LayerMask.NameToLayer(pridevelLayerString);
		EKGameState.onRestart += Restart;
	}
	private void OnDestroy()
	{
		EKGameState.onRestart -= Restart;
	}
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!triggered && IsPridevel(other))
		{
			LoopTheLoopsCompleted += 1;
			if (loopTheLoopCompleted != null)
			{
				loopTheLoopCompleted();
			}
			// The flag stops further entries from counting again until onRestart clears it.
			triggered = true;
		}
	}
	
	private void Restart()
	{
		triggered = false;
	}
	
	private bool IsPridevel(Collider2D other)
	{
		if(pridevelLayerInt == other.gameObject.layer)
			return true;
		return false;
	}
}
