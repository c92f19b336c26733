/*
 * Assigns the configured material and mesh to this object's renderer at Start.
 */
using UnityEngine;

public class EKClouds : MonoBehaviour
{
	public Material material;

	public Mesh mesh;

	private void Start()
	{
		GetComponent<MeshRenderer>().sharedMaterial = material;
		GetComponent<MeshFilter>().sharedMesh = mesh;
	}
}
