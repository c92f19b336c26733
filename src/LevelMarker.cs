using UnityEngine;

public class LevelMarker : MonoBehaviour {
	
	public enum MarkerType
	{
		JumpStart,
		JumpEnd,
		LevelEnd,
		Checkpoint
	}
	
	public static System.Action<Vector2> endRampReached;
	public static System.Action checkpointReached;

	public MarkerType markerType;
	public LevelMarker endMarker;
	
	private bool targetReached;
	private bool crashed;
	private bool checkpointReachedTarget;
	
	private void OnEnable()
	{
		EKGameState.onRestart += Restart;
		EKGameState.onCrash += Crashed;
		EKGameState.onRewind += RestartCheckpoint;
		checkpointReached += CheckpointReached;
	}
	private void OnDisable()
	{
		EKGameState.onRestart -= Restart;
		EKGameState.onCrash -= Crashed;
		EKGameState.onRewind -= RestartCheckpoint;
		checkpointReached -= CheckpointReached;
	}
	
	private void Restart()
	{
		targetReached = false;
		crashed = false;
	}
	
	private void CheckpointReached()
	{
		if (markerType != MarkerType.Checkpoint)
		{
			checkpointReachedTarget = targetReached;
		}
		else
		{
			checkpointReachedTarget = true;
		}
	}
	
	private void RestartCheckpoint()
	{
		targetReached = checkpointReachedTarget;
		crashed = false;
	}
	
	private void Crashed(Vector2 crashedPosition, int currentBikeID)
	{
		crashed = true;
	}
	
	private void Update()
	{
		
#if UNITY_EDITOR
		Debug.DrawLine(transform.position + Vector3.up * -1, transform.position + Vector3.up * 5f, Color.magenta);
#endif
		
		Transform pridevel = EKGame.LevelFollow;		
		
		if(!targetReached && pridevel != null)
		{
			if(pridevel.position.x > transform.position.x)
			{
				switch (markerType)
				{
				case MarkerType.JumpStart:
					if (!crashed)
					{
						EKGameState.StartJumpReached(endMarker.transform.position);
					}
					break;
				case MarkerType.JumpEnd:
					if (!crashed)
					{
						EKGameState.EndJumpReached(transform.position);
					}
					break;
				case MarkerType.LevelEnd:
					if(endRampReached != null)
					{
						endRampReached((Vector2)transform.position);
					}
					break;
				case MarkerType.Checkpoint:
					if(checkpointReached != null && !LevelMgr.CurrentLevelSetup.WillShowTutorial())
					{
						checkpointReached();
					}
					break;
				}
				
				targetReached = true;
			}
		}
	}
}
