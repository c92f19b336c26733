/*
 * Adds no behaviour of its own; it only makes an Animator required on its object.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]

public class UIScreenDisableAnim : MonoBehaviour {
}
