/*
 * Debug buttons that save or load the bound items, or restart the run.
 */
using UnityEngine;

public class FEEventsDebugGUI : MonoBehaviour
{
    public void OnSave()
    {
        BindItem.Save();
    }

    public void OnLoad()
    {
        BindItem.Load();
    }

    public void OnRestart()
    {
        EKGameState.Restart(false);
    }
}
