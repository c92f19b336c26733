/*
 * Suspends UI input with a nesting counter: the first Disable stops navigation events, turns off
 * every enabled UIPointerInputModule on the current EventSystem and toggles the EventSystem to
 * release what it holds, while matching Enable calls only lower the counter. Update restores input
 * once the counter is at zero and no touch, left mouse button, Submit, Cancel or Escape is held,
 * so the press that ended the disabled period is not delivered. Application pause adds one Disable
 * and resume removes it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Renrivan;

public class UIDisableInput : UtilsMonoSingleton<UIDisableInput>
{
    /// <summary>
    /// Only modules this class turned off, so modules disabled elsewhere stay off when input
    /// returns.
    /// </summary>
    static List<UIPointerInputModule> disabled = new List<UIPointerInputModule>();
    static int disableCount = 0;
    static bool inputEnabled = true;
    public static GameObject selectedWhenDisabled = null;

    public static bool IsDisabled
    {
        get
        {
            return disableCount > 0;
        }
    }

    /// <summary>
    /// Limits the pause handler to one Disable per pause, so repeated pause events raise the
    /// counter at most once.
    /// </summary>
    bool disabledOnPause = false;

    public void OnApplicationPause(bool paused)
    {
        Debug.Log("OAP OnApplicationPause " + paused + " " + disabledOnPause);
        if (paused)
        {
            if (!disabledOnPause)
            {
                Debug.Log("OAP Disable Input On Pause");
                Disable();
                disabledOnPause = true;
            }
        }
        else if (disabledOnPause)
        {
            Debug.Log("OAP Enable Input On Pause");
            Enable();
            disabledOnPause = false;
        }
    }

    public override void Init()
    {
    }

    public static void Disable()
    {
        // Post-increment: only the step from 0 to 1 acts, and two Disable calls need two Enable
        // calls before Update restores input.
        if (0 == disableCount++)
        {
            UpdateState(false);
        }
    }

    public static void Enable(bool enable=true)
    {
        if (!enable)
        {
            Disable();
        }
        else if (0 == --disableCount)
        {
            // Reaching zero restores nothing here; it only ensures the instance exists so its
            // Update can do it.
            Instance.EnsureInstanced();
        }
    }

    public void Update()
    {
        if (!inputEnabled && disableCount <=0 && Input.touchCount == 0 && !Input.GetMouseButton(0) && !Input.GetButton("Submit") && !Input.GetButton("Cancel") && !Input.GetButton("Escape"))
        {
            UpdateState(true);
        }
    }

    static void UpdateState(bool enabled)
    {
        Debug.Log("Disable Input inputEnabled = " + enabled);

        inputEnabled = enabled;
        // Runs on both paths, so a disable starts from an empty list and re-collects the modules.
        for (int i = 0 ; i < disabled.Count ; ++i)
        {
            if (disabled[i])
            {
                disabled[i].enabled = true;
            }
        }
        disabled.Clear();
        EventSystem es = EventSystem.current;
        if (es == null)
        {
            return;
        }
        if (!enabled)
        {
            selectedWhenDisabled = es.currentSelectedGameObject;
        }
        es.sendNavigationEvents = enabled;
        if (!enabled)
        {
            UIPointerInputModule[] modules = es.GetComponents<UIPointerInputModule>();
            if (modules != null)
            {
                for (int i = 0; i < modules.Length; ++i)
                {
                    UIPointerInputModule module = modules[i];
                    if (module.enabled)
                    {
                        module.enabled = false; // Disable our ability to select things on input.
                        disabled.Add(module);
                    }
                }
            }
            es.enabled = false; // Ungrab stuff, must reenable to clear it..
            es.enabled = true;
        }
        else
        {
            // Zeroes held axes for a frame so input still down from before is not read as new.
            Input.ResetInputAxes();
        }
    }
}
