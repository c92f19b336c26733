/*
 * Snapshots the local position, rotation and scale of this object and every descendant, and writes
 * them back when the game restarts, rewinds or acceleration starts. Awake takes the first snapshot
 * and subscribes to the game events. Each checkpoint event takes a second snapshot into a separate
 * list, and a rewind restores that list. Restoring an object that has a Rigidbody2D stops its
 * motion and makes it kinematic while the transform is rewritten. It then cycles the object's
 * active state and sets the kinematic flag it should end with.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelObjectStoreAndRestore : MonoBehaviour {

	/// <summary>
	/// One snapshot entry: the object reference plus its local transform values at the time the
	/// snapshot was taken.
	/// </summary>
	struct RestorePos
	{
		public GameObject gameObject;
		public Vector3 pos;
		public Vector3 scale;
		public Quaternion rot;
	}

	public bool restoreOnAccelerate;

	private List<RestorePos> gameObjects = new List<RestorePos>();
	private List<RestorePos> checkpointGameObjects = new List<RestorePos>();

	/// <summary>
	/// These flags make Restore and RestoreCheckpoint do nothing until a matching snapshot exists.
	/// </summary>
	private bool positionsStored = false;
	private bool checkpointPositionsStored = false;

	private void Awake()
	{
		Store();
		EKPridevelStateAndScoring.onAccelerationStarted += AccelerationStarted;
		EKGameState.onRestart += Restart;
		EKGameState.onRewind += Rewind;
		LevelMarker.checkpointReached += Checkpoint;
	}

	private void OnDestroy()
	{
		EKPridevelStateAndScoring.onAccelerationStarted -= AccelerationStarted;
		EKGameState.onRestart -= Restart;
		EKGameState.onRewind -= Rewind;
		LevelMarker.checkpointReached -= Checkpoint;
		gameObjects.Clear ();
		checkpointGameObjects.Clear ();
		positionsStored = false;
		checkpointPositionsStored = false;
	}

	private void Restart()
	{
		Restore (false);
	}

	private void Rewind()
	{
		RestoreCheckpoint ();
	}

	public void Store()
	{
		StoreRigidBodies (gameObjects);
		positionsStored = true;
	}

	private void Checkpoint()
	{
		StoreRigidBodies (checkpointGameObjects);
		checkpointPositionsStored = true;
	}

	public void Restore(bool isAccelerate)
	{
		if (!positionsStored)
			return;
		RestoreRigidBodies (isAccelerate, gameObjects);
	}

	public void RestoreCheckpoint()
	{
		if (!checkpointPositionsStored)
			return;
		RestoreRigidBodiesCheckpoint (checkpointGameObjects);
	}

	private void StoreRigidBodies(List<RestorePos> storeGameObjs)
	{
		// The list is cleared first, so each snapshot replaces the previous one instead of adding
		// to it.
		storeGameObjs.Clear ();
		Recurse (gameObject, storeGameObjs);
	}

	/// <summary>
	/// Walks the hierarchy depth first, adding a parent before its children in sibling order.
	/// </summary>
	private void Recurse(GameObject gameObject, List<RestorePos> storeGameObjs)
	{
		RestorePos restorePos = new RestorePos();
		restorePos.gameObject = gameObject;
		restorePos.pos = (gameObject.transform.localPosition);
		restorePos.rot = (gameObject.transform.localRotation);
		restorePos.scale = (gameObject.transform.localScale);
		storeGameObjs.Add (restorePos);
		Transform ourTransform = gameObject.transform;
		for(int i = 0; i < ourTransform.childCount; i++)
		{
			Recurse(ourTransform.GetChild(i).gameObject, storeGameObjs);
		}
	}

	private void RestoreRigidBodiesCheckpoint(List<RestorePos> storedGameObjs)
	{
		RestoreRigidBodies (true, storedGameObjs, true);
	}

	private void RestoreRigidBodies(bool isAccelerate, List<RestorePos> storedGameObjs, bool checkpointRestore = false)
	{
		foreach (RestorePos restorePos in storedGameObjs)
		{
			if (restorePos.gameObject != null)
			{
				Rigidbody2D rb = restorePos.gameObject.GetComponent<Rigidbody2D>();
				if (rb != null)
				{
					// The original flag is kept aside. A body that is not kinematic has its
					// velocities zeroed and is made kinematic, so physics does not move it while
					// its transform is written.
					bool isKinematic = rb.isKinematic;
					if (!isKinematic)
					{
						rb.velocity = Vector2.zero;
						rb.angularVelocity = 0.0f;
						rb.isKinematic = true;
					}
					
					// With restoreOnAccelerate set, a restart (isAccelerate false) leaves the body
					// kinematic and an acceleration restore leaves it dynamic. Checkpoint restores
					// keep the body's original flag.
					if (restoreOnAccelerate && !checkpointRestore)
						isKinematic = !isAccelerate;
					
					rb.gameObject.transform.localRotation = restorePos.rot;
					rb.gameObject.transform.localPosition = restorePos.pos;
					rb.gameObject.transform.localScale = restorePos.scale;
					// The object is always deactivated, but it is reactivated only if it was
					// active before, so hidden objects stay hidden.
					bool isActive = rb.gameObject.activeSelf;
					rb.gameObject.SetActive(false);
					if (isActive)
						rb.gameObject.SetActive(true);
					rb.isKinematic = isKinematic;
				}
				else
				{
					restorePos.gameObject.transform.localRotation = restorePos.rot;
					restorePos.gameObject.transform.localPosition = restorePos.pos;
					restorePos.gameObject.transform.localScale = restorePos.scale;
				}
			}
		}
	}

	void AccelerationStarted()
	{
		if (restoreOnAccelerate)
			Restore(true);
	}

}
