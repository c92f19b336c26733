/*
 * The points, local to this object, that its particle system emits from. Level objects are shown
 * and hidden by their bounds, and a particle system's renderer has no useful bounds of its own,
 * so LevelObjectManager takes them from these points. Particles themselves are not drawn here.
 */
using UnityEngine;

public class RenrivanEmitParticles : MonoBehaviour
{
	public Vector3[] points = new Vector3[0];
}
