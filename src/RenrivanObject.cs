/*
 * Base for the project's data assets (bone poses, camera settings, font offsets, asset lists):
 * ScriptableObjects made in the editor and assigned to fields, typed by the asset class itself.
 */
using UnityEngine;

public abstract class RenrivanObject<T> : ScriptableObject where T : RenrivanObject<T>
{
}
