using UnityEngine;

/// <summary>
/// A place the bike starts from; LevelSetup finds them all and restarts at the current one.
/// </summary>
public class LevelStart : MonoBehaviour
{
}
