/*
 * Calls onTransformChanged from LateUpdate whenever the world position, rect center or rect size
 * differs from the last values seen, after storing the new values.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
public class UIForwardTransformChanges : UIBehaviour
{
    public System.Action onTransformChanged;
    public RectTransform rectT;
    
    /// <summary>
    /// Not set in Awake, so the first LateUpdate fires unless the object sits at the world origin.
    /// </summary>
    Vector3 prevPosition;
    Vector2 center;
    Vector2 size;

    protected override void Awake()
    {
        rectT = transform as RectTransform;
        center = rectT.rect.center;
        size = rectT.rect.size;
    }

    void LateUpdate()
    {
        Vector3 myPosition = transform.position;
        if (myPosition != prevPosition || center != rectT.rect.center || size != rectT.rect.size)
        {
            prevPosition = myPosition;
            center = rectT.rect.center;
            size = rectT.rect.size;
            if (onTransformChanged != null)
            {
                onTransformChanged();
            }
        }
    }
}
