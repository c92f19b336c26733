/*
 * Marker component: colliders carrying it don't eject the rider on contact.
 */
using UnityEngine;

public class EKCanTouch : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
