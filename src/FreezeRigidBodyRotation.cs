/*
 * On Start, applies the chosen Rigidbody2D constraints to this object's body, freezing rotation by
 * default.
 */
using UnityEngine;

public class FreezeRigidBodyRotation : MonoBehaviour
{
    public RigidbodyConstraints2D freeze = RigidbodyConstraints2D.FreezeRotation;

	void Start ()
    {
        GetComponent<Rigidbody2D>().constraints = freeze;
	}
}
