/*
 * Chooses and maintains the control that the EventSystem selects for pad or keyboard navigation,
 * but only for the menu that UtilsHistory reports as current. Pad detection is static state shared
 * by every menu: DoCheck polls the joystick names and sets the next recheck five real seconds
 * ahead, and Update also treats Submit, Cancel or axis input as a pad. When the menu loses focus
 * it stores the last highlighted object, and regaining focus with move direction -1 makes the next
 * Update restore that object instead of the default. SetDefault tries the alternative, then
 * defaultSelection, then the backups in order.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Renrivan;

public class UIDefaultButton : MonoBehaviour
{
    public GameObject defaultSelection;
	public GameObject[] backups;
    public bool forceSelectionWithoutPad;
    /// <summary>
    /// Static, so one detection covers all menus; Update clears it when the selection is lost,
    /// which hands control back to the input-watching branch.
    /// </summary>
    public static bool haveJoystick = false;
    /// <summary>
    /// Set once navigation input has been seen; only then does the timed recheck run.
    /// </summary>
    static bool haveUsedAJoystick = false;
    bool backOccured = false;
    GameObject currentHighlight;
    GameObject previousSelection;
    /// <summary>
    /// Real-time stamp before which the recheck in Update is skipped; zero makes it run on the next
    /// eligible frame.
    /// </summary>
    static float nextCheck;

    void OnEnable()
    {
        DoCheck();
    }

    static void DoCheck()
    {
        if (!haveJoystick)
        {
            var joystickNames = Input.GetJoystickNames();
            if (joystickNames.Length > 0)
            {
                haveJoystick = true;
            }
        }
        // Uses real time, so the interval still elapses while Time.timeScale is zero.
        nextCheck = Time.realtimeSinceStartup + 5f;
    }

    void Update()
    {
        // We use a history of select/deselect events to decide who 'owns' the default control.
        bool weAreCurrent = (UtilsHistory.CurrentHistory() == gameObject);
        if (!weAreCurrent)
        {
            return;
        }

        EventSystem eventSystem = EventSystem.current;
        if (!haveJoystick)
        {
            // Disable selection until we see some input.
            if (!UIDisableInput.IsDisabled)
            {
                bool hadInput = false;
                // Without forceSelectionWithoutPad and with no touch recorded, hadInput is true
                // whatever is held, so the first Update on this path already assumes a pad.
                if (!forceSelectionWithoutPad && !UIInputType.Instance.hadTouch)
                {
                    hadInput = true;
                }
                if (hadInput ||
                    Input.GetButton("Cancel")|| 
                    Input.GetButton("Submit")||
                    Input.GetAxisRaw("Vertical") != 0f ||
                    Input.GetAxisRaw("Horizontal") != 0f)
                {
                    haveJoystick = true;
                    haveUsedAJoystick = true;
                }
                else if (haveUsedAJoystick && Time.realtimeSinceStartup > nextCheck)
                {
                    // After a pad was once used, the recheck assumes one again unless touch has
                    // been seen, even when no joystick is listed.
                    DoCheck();
                    if (!haveJoystick && !UIInputType.Instance.hadTouch)
                    {
                        haveJoystick = true;
                    }
                }
                if (haveJoystick || forceSelectionWithoutPad)
                {
                    if (!UIDisableInput.IsDisabled && backOccured)
                    {
                        if (previousSelection != null)
                        {
                            Debug.Log("Back to1 " + previousSelection.name);
                        }
                        SetDefault(previousSelection);
                        backOccured = false;
                    }
                    else
                    {
                        SetDefault();
                    }
                }
            }
        }
        else
        {
            if (backOccured)
            {
                if (previousSelection != null)
                {
                    Debug.Log("Back to2 " + previousSelection.name);
                }
                SetDefault(previousSelection);
                backOccured = false;
            }
            if (eventSystem)
            {
                GameObject selection = eventSystem.currentSelectedGameObject;
                // Losing the selection drops back to the no-pad branch, which reselects once input
                // arrives.
                if (!selection)
                {
                    if (haveJoystick)
                    {
                        nextCheck = 0f; // Force check next frame.
                    }
                    haveJoystick = false;
                }
                else
                {
                    Selectable sel = selection.GetComponent<Selectable>();
                    // A selection that became non-interactable or inactive, or any selection while
                    // input is disabled, is cleared so navigation never starts from a dead
                    // control.
                    if ((sel != null && !sel.IsInteractable())
                        || !selection.activeInHierarchy
                        || UIDisableInput.IsDisabled)
                    {
                        eventSystem.SetSelectedGameObject(null);
                        haveJoystick = false;
                    }
                }
            }
        }


        // Only non-null selections are kept, so OnLoseFocus stores the last real highlight.
        if ((eventSystem) && (eventSystem.currentSelectedGameObject != null))
        {
            currentHighlight = eventSystem.currentSelectedGameObject;
        }
    }

    void OnGainFocus(object data)
    {
        backOccured = UtilsHistory.LastMoveDirection == -1;
    }

    void OnLoseFocus()
    {
        backOccured = false;
        previousSelection = currentHighlight;
    }

    /// <summary>
    /// Objects with no Selectable on themselves or their children count as selectable; only the
    /// first Selectable found is checked.
    /// </summary>
    bool CanSelect(GameObject go)
    {
        if (go == null || !go.activeInHierarchy)
        {
            return false;
        }

        Selectable theSelectable = go.GetComponentInChildren<Selectable>();
        if (theSelectable != null)
        {
            if (!theSelectable.IsInteractable() || !theSelectable.enabled)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Example: alternative null, defaultSelection inactive, backups A (non-interactable) and B
    /// (active) selects B; if every candidate fails, the current selection is left unchanged.
    /// </summary>
    void SetDefault(GameObject tryAlternativeFirst=null)
    {
        if (haveJoystick || forceSelectionWithoutPad)
        {
            GameObject toSelect=defaultSelection;
            if (CanSelect(tryAlternativeFirst))
            {
                toSelect = tryAlternativeFirst;
            }
            int i = 0;
            while (!CanSelect(toSelect))
            {
                if (backups != null && i < backups.Length)
                {
                    toSelect = backups[i];
                    ++i;
                }
                else
                {
                    return;
                }
            }
            EventSystem eventSystem = EventSystem.current;
            if (eventSystem)
            {
                UIHighlightManager.clickOnChange = false;
                eventSystem.SetSelectedGameObject(toSelect);
            }
        }
    }
}
