/*
 * Starts the assigned EKFlames on request, and does nothing if none is assigned.
 */
using UnityEngine;

public class EKFlamable : MonoBehaviour
{
    public EKFlames flames;

    public void SetAlight()
    {
        if( flames != null )
        {
            flames.StartFire();   
        }
    }
}
