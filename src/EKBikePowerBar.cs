using UnityEngine;

/// <summary>
/// Marks the bike's power bar, which moves on its own, so saved bike poses skip it.
/// </summary>
public class EKBikePowerBar : MonoBehaviour
{
}
