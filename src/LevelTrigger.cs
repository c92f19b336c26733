using UnityEngine;

/// <summary>
/// Base for level triggers that react to the rider: tracks whether the run has crashed and hands
/// restart, crash, checkpoint and rewind to the subclass, which must keep its state in step with
/// them.
/// </summary>
public abstract class LevelTrigger : MonoBehaviour
{
	// The bike parts and the rider parts, as LevelBreakable names them.
	static readonly string[] pridevelLayerStrings = { "BikeWheels", "BikeBody", "Pridevel", "PridevelTorso" };

	protected bool crashed;
	bool crashedAtCheckpoint;

	void Awake()
	{
		EKGameState.onRestart += OnRestart;
		EKGameState.onCrash += OnCrash;
		EKGameState.onRewind += OnRewind;
		LevelMarker.checkpointReached += OnCheckpoint;
	}

	void OnDestroy()
	{
		EKGameState.onRestart -= OnRestart;
		EKGameState.onCrash -= OnCrash;
		EKGameState.onRewind -= OnRewind;
		LevelMarker.checkpointReached -= OnCheckpoint;
	}

	void OnRestart()
	{
		crashed = false;
		HandleRestart();
	}

	void OnCrash(Vector2 position, int bikeID)
	{
		crashed = true;
		HandleCrashed();
	}

	void OnCheckpoint()
	{
		crashedAtCheckpoint = crashed;
		HandleCheckpoint();
	}

	void OnRewind()
	{
		crashed = crashedAtCheckpoint;
		HandleRestartCheckpoint();
	}

	/// <summary>
	/// True for any part of the bike or the rider.
	/// </summary>
	protected bool IsPridevel(Collider2D other)
	{
		int layer = other.gameObject.layer;
		for (int i = 0; i < pridevelLayerStrings.Length; i++)
		{
			if (LayerMask.NameToLayer(pridevelLayerStrings[i]) == layer)
			{
				return true;
			}
		}
		return false;
	}

	protected abstract void HandleCrashed();
	protected abstract void HandleRestart();
	protected abstract void HandleCheckpoint();
	protected abstract void HandleRestartCheckpoint();
}
