/*
 * Keeps a camera enabled while more show than hide calls have been made. The count is static, so
 * calls made before Init take effect when Init finds the camera.
 */
using UnityEngine;

public class FEGUIBarCam : UtilsMonoSceneSingleton<FEGUIBarCam>
{
    private static Camera cam = null;

    public override void Init()
    {
        cam = GetComponent<Camera>();
        UpdateVisibility();
    }
    
    private static int enableCount = 0;

    /// <summary>
    /// Each show must be matched by a hide: two shows and one hide leave the count at 1, so the
    /// camera stays on.
    /// </summary>
    public static void ShowHide(bool enable = true)
    {
        if (enable)
            enableCount++;
        else
            enableCount--;
        UpdateVisibility();

    }

    private static void UpdateVisibility()
    {
        if (cam != null)
        {
            cam.enabled = enableCount > 0;
        }
    }
}
