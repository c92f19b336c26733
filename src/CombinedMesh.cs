/*
 * Makes sure the object has a MeshRenderer that is not hidden. When a shader is set and no
 * material is assigned, it builds a material from that shader, with the texture on _MainTex; an
 * existing shared material is adopted instead.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CombinedMesh : MonoBehaviour {

	public Mesh mesh;
	public Shader shader;
	public Texture texture;

	Material material;
	MeshRenderer meshRenderer;

	public void Awake() {
		Setup();

		if ( shader != null ) {
			if ( meshRenderer.sharedMaterial == null ) {
				if ( material == null || !material.name.EndsWith( "Unique" ) ) {
					material = new Material( shader );
					if ( texture != null ) {
						material.SetTexture( "_MainTex", texture );
					}
					meshRenderer.material = material;
				}
			} else {
				material = meshRenderer.sharedMaterial;
			}
		}
	}

	public void Setup() {
		meshRenderer = gameObject.GetComponent<MeshRenderer>();
		if ( meshRenderer == null ) {
			gameObject.AddComponent<MeshRenderer>();
			meshRenderer = gameObject.GetComponent<MeshRenderer>();
		} 	
		meshRenderer.hideFlags = HideFlags.None;
	}
}
