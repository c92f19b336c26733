using UnityEngine;

/// <summary>
/// Marks the bike's body collider; the tutorial copy of the rider switches it off with the other
/// physics scripts.
/// </summary>
public class EKBikeCollider : MonoBehaviour
{
}
