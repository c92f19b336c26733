/*
 * Ejects the rider when this collider hits grounded-layer geometry, unless the collider hit
 * carries EKCanTouch. The name of the collider hit is passed along.
 */
using UnityEngine;

public class EKEjectPridevelIfHitsGround : MonoBehaviour
{
	private EKMan man;

	private void Awake()
	{
		man = GetComponentInParent<EKMan>();
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		if (EKBikeWheel.IsGroundedLayer(coll.gameObject.layer) && coll.collider.GetComponent<EKCanTouch>() == null)
		{
			man.EjectPridevel("hit_pridevel", coll.collider.gameObject.name, head: false);
		}
	}
}
