/*
 * Visibility helpers; cameras pick what they draw by layer, so moving a whole hierarchy to another
 * layer shows or hides it for a camera.
 */
using UnityEngine;

public static class UtilsShowHide
{
	/// <summary>
	/// Sets the layer of the object and of every child below it, inactive ones included.
	/// </summary>
	public static void MoveToLayer(Transform root, int layer)
	{
		root.gameObject.layer = layer;
		for (int i = 0; i < root.childCount; i++)
		{
			MoveToLayer(root.GetChild(i), layer);
		}
	}
}
