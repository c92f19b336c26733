/*
 * Bends a split sprite along a chain of bones. It registers as the TDQSpriteSplit's vertex
 * modifier and replaces the mesh vertices with pairs placed either side of each joint.
 */
using UnityEngine;

[ExecuteInEditMode, RequireComponent(typeof(TDQSpriteSplit))]
public class TDQBones : MonoBehaviour, TDQVertexModifierI
{
	TDQSpriteSplit quad;
	public float[] angles;
	public float[] distances;
	public Vector3 root = Vector3.zero;
	#region Member Fields
	Vector3[] transformedVerts;
	#endregion
	#region Exposed Properties
	public bool IsEnabled
	{
		get
		{
			return enabled;
		}
	}
	
	#endregion

	#region Unity callbacks
	void OnEnable()
	{
		Refresh();
	}
	
	void OnDisable()
	{
		Refresh();
	}
	
	/// <summary>
	/// This runs on both enable and disable so the quad recomputes its vertices; while disabled,
	/// TransformVerts passes the input through.
	/// </summary>
	public void Refresh()
	{
		if (quad == null) quad = gameObject.GetComponent<TDQSpriteSplit>();
		if (quad)
		{
			quad.vertModifier = this;
			quad.ReapplyPerspective();
		}
	}
	#endregion
	
	#region Public Methods   
	public Vector3[] TransformVerts(Vector3[] verts, ref Vector3 boundExtent, ref Vector3 boundCenter)
	{
		if (angles == null || distances == null || !enabled) return verts;
		if (transformedVerts == null || transformedVerts.Length != verts.Length)
		{
			if (verts.Length == 0)
				transformedVerts = null;
			else
				transformedVerts = new Vector3[verts.Length];
		}
		Vector3 pos = root;
		float angle = angles[0];
		float degToRad;
		
		Vector3 nextPos = Vector3.zero;
		Vector3 vert = Vector3.zero;
		
		float w = quad.WorldSize.x/2;
		float nextAngle = angle;
		// Angles are relative degrees summed along the chain, with 0 pointing along +y. Each
		// joint's cross-section takes the average of its incoming and outgoing directions and
		// spans half the quad width each way. With angles {0, 90}, distances {10, 10} and width 4,
		// joint 1 sits at (0, 10) at 45 degrees, giving (1.41, 8.59) and (-1.41, 11.41).
		for (int i = 0; i < distances.Length; i++)
		{
			degToRad = nextAngle;
			
			if (i > 0 && i < angles.Length)
				degToRad += angles[i]/2;
			degToRad = degToRad * Mathf.PI / 180.0f;
			nextAngle = angle;
			float x = Mathf.Sin(degToRad);
			float y = Mathf.Cos(degToRad);
			x = x*w;
			y = y*w;
			vert.x = pos.x+y;
			vert.y = pos.y-x;	
			transformedVerts[i] = vert;
			vert.x = pos.x-y;
			vert.y = pos.y+x;
			
			// The second row of vertices starts VDivisions+1 slots later.
			transformedVerts[i+quad.VDivisions+1] = vert;

			degToRad = angle * Mathf.PI / 180.0f;
			x = Mathf.Sin(degToRad);
			y = Mathf.Cos(degToRad);
			nextPos.x = pos.x+(x*distances[i]);
			nextPos.y = pos.y+(y*distances[i]);
			pos = nextPos;
			if (i+1 < angles.Length)
				angle += angles[i+1];
		}
		return transformedVerts;
	}

	public void OnDrawGizmosSelected() 
	{
	}
	#endregion
}
