/*
 * Sets the first fill colour of a RageSpline on this object and rebuilds its mesh; it does nothing
 * if none is present.
 */
using UnityEngine;

public class ShadowRageFillColor : MonoBehaviour {
    public void ApplyColor(Color c)
    {
        RageSpline splineCmp = GetComponent<RageSpline>();
        if (splineCmp)
        {
            splineCmp.fillColor1 = c;
            splineCmp.RefreshMeshInEditor(true, true, true);
            splineCmp.RefreshMesh();
        }
    }
}
