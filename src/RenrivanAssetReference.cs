/*
 * Holds an array of Unity objects assigned in the inspector.
 */
using UnityEngine;

public class RenrivanAssetReference : RenrivanObject<RenrivanAssetReference>
{
	public UnityEngine.Object[] objects;
}
