/*
 * Shows or hides a debug panel. The choice is kept in a static field, so later instances start in
 * the same state, and the list is refreshed each time it is shown.
 */
using UnityEngine;

public class FEDebugGUI : MonoBehaviour
{
    public static bool visible = false;

    public GameObject visiblilityObject;
    public BindUGUIList list;

    void Start()
    {
        visiblilityObject.SetActive(visible);
    }

    public void ToggleVisibility()
    {
        visible = !visible;

        if (visible)
        {
            list.UpdateList(true);
        }
        visiblilityObject.SetActive(visible);
    }
}
