/*
 * Sets the mip-map bias of the textures in use, after a level's scenery is loaded: a negative bias
 * picks sharper mip levels, so scaled-down scenery does not look blurred.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UtilsTextureMipMapBias
{
	/// <summary>
	/// Every texture drawn by a renderer in the scene gets bias, each once however many
	/// renderers share it.
	/// </summary>
	public static void SetMipMapBias(float bias)
	{
		HashSet<Texture> done = new HashSet<Texture>();
		foreach (Renderer renderer in Object.FindObjectsOfType<Renderer>())
		{
			Material material = renderer.sharedMaterial;
			if (material == null)
			{
				continue;
			}
			Texture texture = material.mainTexture;
			if (texture != null && done.Add(texture))
			{
				texture.mipMapBias = bias;
			}
		}
	}
}
