/*
 * Registers this camera with every UIUser while enabled; the default mask -1 sets all bits.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    [SerializeField, HideInInspector]
    int userMask = -1;
    
    [ExposeProperty]
    public int UserMask
    {
        get { return userMask; }
        set
        {
            if (value != userMask)
            {
                // The camera is removed before the mask changes and re-added after while enabled,
                // so its registration follows the new mask.
                UIUser.RemoveCameraFromAllUsers(this);
                userMask = value;
                if (isActiveAndEnabled)
                    UIUser.AddCameraToAllUsers(this);
            }
        }
    }

    void OnEnable()
    {
        UIUser.AddCameraToAllUsers(this);
    }

    void OnDisable()
    {
        UIUser.RemoveCameraFromAllUsers(this);
    }
 }
