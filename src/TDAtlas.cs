/*
 * Asset pairing an atlas texture and material with named TDBitmap entries; the texture's mip-map
 * bias is set to -0.25 both on assignment through Texture and in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using Renrivan;

public class TDAtlas : ScriptableObject {

	[SerializeField] private Texture texture;
	public Material material;
	[SerializeField] public List<TDBitmap> bitmaps = new List<TDBitmap>();
	public TextAsset jsonFile;

	public Texture Texture
	{
		get { return texture; }
		set { 
            texture = value; 
            if ( texture != null )
                texture.mipMapBias = -0.25f;
        }        
    }

	/// <summary>
	/// Linear scan that returns the first bitmap whose name compares equal, or null.
	/// </summary>
	public TDBitmap Find( string name )
	{
		foreach (TDBitmap b in bitmaps)
			if ( b.name.CompareTo( name ) == 0 )
				return b;
		return null;
	}

    public void Awake()
    {
        if ( texture != null )     
            texture.mipMapBias = -0.25f;
    }
}
