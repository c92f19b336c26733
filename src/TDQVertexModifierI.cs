/*
 * Bends a quad's vertices on their way into its mesh (TDQuad.vertModifier), for example along
 * bones. It gets the untransformed vertices and returns the ones to draw, and may change the
 * bounds through the ref arguments.
 */
using UnityEngine;

public interface TDQVertexModifierI
{
	Vector3[] TransformVerts(Vector3[] verts, ref Vector3 boundExtent, ref Vector3 boundCenter);
}
