using System;
using UnityEngine;

/// <summary>
/// A ball in the level: the rider (not the bike) hitting it counts as a header, once per ball per
/// run.
/// </summary>
public class LevelFootball : MonoBehaviour
{
	public static Action onHeader;

	bool headed;
	bool headedAtCheckpoint;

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

	void Restart()
	{
		headed = false;
	}

	void CheckpointReached()
	{
		headedAtCheckpoint = headed;
	}

	void RestartCheckpoint()
	{
		headed = headedAtCheckpoint;
	}

	void OnCollisionEnter2D(Collision2D other)
	{
		Hit(other.gameObject);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		Hit(other.gameObject);
	}

	void Hit(GameObject other)
	{
		if (headed || LevelBreakable.IsPlayer(other.layer) != LevelBreakable.CollidedWith.Pridevel)
		{
			return;
		}
		headed = true;
		if (onHeader != null)
		{
			onHeader();
		}
	}
}
