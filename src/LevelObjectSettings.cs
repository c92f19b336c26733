/*
 * Marks an object, through ignoreThis, for LevelObjectManager to leave out of clustering.
 */
using UnityEngine;

public class LevelObjectSettings : MonoBehaviour
{
	public bool ignoreThis;
}
