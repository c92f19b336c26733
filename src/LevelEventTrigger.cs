using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fires its LevelEvents once per run when the chosen contact happens: the bike or rider touching
/// it, or (platform) anything else touching it. A restart resets the events; a rewind resets them
/// only if they had not fired by the checkpoint.
/// </summary>
public class LevelEventTrigger : MonoBehaviour
{
	// Same members in the same order as LevelCollapsablePlatform's enums, which are cast to these.
	public enum PlatformTrigger { onCollision, onTrigger, onCollisionExit, onTriggerExit }
	public enum CollidingObject { pridevel, platform }

	public PlatformTrigger platformTrigger = PlatformTrigger.onCollision;
	public CollidingObject collidingObject = CollidingObject.pridevel;
	public List<LevelEvent> events = new List<LevelEvent>();

	bool triggered;
	bool triggeredAtCheckpoint;

	void Awake()
	{
		EKGameState.onRestart += Restart;
		EKGameState.onRewind += RestartCheckpoint;
		LevelMarker.checkpointReached += CheckpointReached;
	}

	void OnDestroy()
	{
		EKGameState.onRestart -= Restart;
		EKGameState.onRewind -= RestartCheckpoint;
		LevelMarker.checkpointReached -= CheckpointReached;
	}

	public void EnsureContainsEvent(LevelEvent levelEvent)
	{
		if (!events.Contains(levelEvent))
		{
			events.Add(levelEvent);
		}
	}

	void Restart()
	{
		triggered = false;
		for (int i = 0; i < events.Count; i++)
		{
			events[i].OnRestart();
		}
	}

	void CheckpointReached()
	{
		triggeredAtCheckpoint = triggered;
	}

	void RestartCheckpoint()
	{
		if (!triggeredAtCheckpoint)
		{
			Restart();
		}
	}

	void OnCollisionEnter2D(Collision2D other)
	{
		Contact(PlatformTrigger.onCollision, other.gameObject);
	}

	void OnCollisionExit2D(Collision2D other)
	{
		Contact(PlatformTrigger.onCollisionExit, other.gameObject);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		Contact(PlatformTrigger.onTrigger, other.gameObject);
	}

	void OnTriggerExit2D(Collider2D other)
	{
		Contact(PlatformTrigger.onTriggerExit, other.gameObject);
	}

	void Contact(PlatformTrigger kind, GameObject other)
	{
		if (triggered || kind != platformTrigger)
		{
			return;
		}
		bool isPridevel = LevelBreakable.IsPlayer(other.layer) != LevelBreakable.CollidedWith.Unknown;
		if (isPridevel != (collidingObject == CollidingObject.pridevel))
		{
			return;
		}
		triggered = true;
		for (int i = 0; i < events.Count; i++)
		{
			events[i].OnEvent();
		}
	}
}
