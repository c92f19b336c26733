/*
 * Once, at Start, moves the object to a fractional viewport position of a camera: the override
 * camera if set, else the "GUICamera" entry of UtilsPrefabSingleton.instances. (0, 0) is the
 * viewport's bottom-left and (1, 1) its top-right. Clearing EffectX or EffectY keeps that axis's
 * current coordinate.
 */
using UnityEngine;


public class UIAnchor : MonoBehaviour
{
    public Camera overrideCamera;
    public Vector2 anchorViewPortPos;
    public bool useLocal;
    public bool EffectX = true;
    public bool EffectY = true;

    void Start()
    {
        Camera viewCam = overrideCamera != null ? overrideCamera : UtilsPrefabSingleton.instances["GUICamera"].GetComponent<Camera>();
        Vector3 newPos = viewCam.ViewportToWorldPoint(anchorViewPortPos);
        newPos.z = transform.position.z;
        if(useLocal)
        {
            // With useLocal, the point is made relative to the camera's position and written as a
            // local position.
            newPos.x -= viewCam.transform.position.x;
            newPos.y -= viewCam.transform.position.y;            
        }
        if (useLocal)
        {
            newPos.z = transform.localPosition.z;
            if(!EffectX)
            {
                newPos.x = transform.localPosition.x;
            }
            if (!EffectY)
            {
                newPos.y = transform.localPosition.y;
            }
                
            transform.localPosition = newPos;
        }
        else
        {
            if (!EffectX)
            {
                newPos.x = transform.position.x;
            }
            if (!EffectY)
            {
                newPos.y = transform.position.y;
            }

            transform.position = newPos;
        }
    }
}
