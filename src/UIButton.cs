/*
 * Tracks which users press or hover over a button as bitmasks of UIUser.UserID bits; each callback
 * sets or clears that user's bits and recomputes state over all users. GetState checks pressed
 * before over, so any pressing user outranks hovering ones. Enabling or disabling clears both
 * masks.
 */
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public enum UIButtonState
    {
        Normal,
        Over,
        Pressed,
    }

    public UIButtonState state;

    int pressedUsers;
    int overUsers;

    public int buttonMask = 1;

    public UIButtonState State
    {
        get { return state; }
    }

    void UpdateState()
    {
        state = GetState(-1);
    }

    /// <summary>
    /// Example: user 1 hovering and user 2 pressing give overUsers 1 and pressedUsers 2, so
    /// GetState(1) is Over, GetState(2) is Pressed, and state, using mask -1, is Pressed.
    /// </summary>
    public UIButtonState GetState(int userMask)
    {
        UIButtonState s;
        if ((pressedUsers & userMask) != 0)
        {
            s = UIButtonState.Pressed;
        }
        else if ((overUsers & userMask) != 0)
        {
            s = UIButtonState.Over;
        }
        else
        {
            s = UIButtonState.Normal;
        }

        return s;
    }

    public void OnPress(UIUser user)
    {
        pressedUsers |= user.UserID;
        UpdateState();
    }

    public void OnCancel(UIUser user)
    {
        pressedUsers &= ~user.UserID;
        UpdateState();
    }

    public void OnRelease(UIUser user)
    {
        pressedUsers &= ~user.UserID;
        UpdateState();
    }

    public void OnOver(UIUser user)
    {
        overUsers |= user.UserID;
        UpdateState();
    }

    public void OnLoseOver(UIUser user)
    {
        overUsers &= ~user.UserID;
        UpdateState();
    }

    public void OnDisable()
    {
        overUsers = 0;
        pressedUsers = 0;
        state = UIButtonState.Normal;
    }

    public void OnEnable()
    {
        overUsers = 0;
        pressedUsers = 0;
        state = UIButtonState.Normal;
    }

}
