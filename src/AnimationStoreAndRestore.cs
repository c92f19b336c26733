/*
 * Captures the playing state of each Animator in this object's hierarchy when a checkpoint is
 * reached, and replays those states on rewind. Checkpoint walks the hierarchy depth-first through
 * Recurse and records each Animator's layer-0 state hash and normalized time into one shared list.
 * Rewind replays every recorded entry. Restoring does nothing until at least one checkpoint has
 * been stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationStoreAndRestore : MonoBehaviour
{
	/// <summary>
	/// One recorded Animator: the short-name hash of its layer-0 state and how far through that
	/// state it was when recorded.
	/// </summary>
	private struct AnimState
	{
		public Animator animator;
		public float normalizedTime;
		public int stateName;
	}
	
	private bool checkpointPositionsStored;
	private List<AnimState> checkpointGameObjects = new List<AnimState>();
	
    void Awake()
    {
        EKGameState.onRewind += Rewind;
		LevelMarker.checkpointReached += Checkpoint;
    }

    void OnDestroy()
    {
        EKGameState.onRewind -= Rewind;
		LevelMarker.checkpointReached -= Checkpoint;
		
		checkpointGameObjects.Clear();
		checkpointPositionsStored = false;
    }
	
    void Rewind()
    {
		RestoreAnimations();
    }
	
	void Checkpoint()
	{
		// The list is cleared first, so each checkpoint replaces the previous snapshot instead of
		// adding to it.
		StoreAnimations(checkpointGameObjects);
		checkpointPositionsStored = true;
	}

    public void RestoreAnimations()
    {
		// A rewind before the first checkpoint leaves all animations as they are.
		if(checkpointPositionsStored == false)
			return;
			
		RestoreRigidBodiesCheckpoint(checkpointGameObjects);
    }
	
	void StoreAnimations(List<AnimState> storeGameObjs)
	{
		storeGameObjs.Clear();
		Recurse(gameObject, storeGameObjs);
    }

    /// <summary>
    /// Visits the parent before its children. Only layer 0 is recorded, so other layers are not
    /// restored.
    /// </summary>
    void Recurse(GameObject gameObject, List<AnimState> storeGameObjs)
    {
        // Recurse child nodes.
        Animator animator = gameObject.GetComponent<Animator>();
		if (animator != null)
		{
			AnimState tmp;
			tmp = new AnimState();
			tmp.animator = animator;
			AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
			tmp.stateName = stateInfo.shortNameHash;
			tmp.normalizedTime = stateInfo.normalizedTime;
			storeGameObjs.Add(tmp);
						
		}
		
		Transform transform = gameObject.transform;
        for (int i = 0; i < transform.childCount; i++)
        {
            Recurse(transform.GetChild(i).gameObject, storeGameObjs);
        }
	}

    private void RestoreRigidBodiesCheckpoint(List<AnimState> storedGameObjs)
    {
		RestoreRigidBodies(storedGameObjs);
    }

    private void RestoreRigidBodies(List<AnimState> storedGameObjs)
    {
		foreach(AnimState animState in storedGameObjs)
		{
			// Animators destroyed since the checkpoint compare equal to null in Unity and are
			// skipped.
			if(animState.animator != null)
			{
				// Jumps layer 0 straight to the stored state at the stored fraction, e.g. 0.5
				// restarts halfway through that state.
				animState.animator.Play(animState.stateName, 0, animState.normalizedTime);
			}
        }
    }
}
