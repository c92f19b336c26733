/*
 * Only stores an inspector-set array of target GameObjects and has no behaviour.
 */
using UnityEngine;

public class CombineColliders : MonoBehaviour {

    public GameObject[] targets;
}
