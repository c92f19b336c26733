/*
 * Reports back as a one-frame pulse when Cancel or Escape is released, not when it is pressed.
 */
using UnityEngine;
using Renrivan;

public class RenrivanBackShortcut : SingletonScene<RenrivanBackShortcut>
{
    private const float debounceDuration = 0.2f;
    public static bool waitingForRelease; // It's possible we'll lose some of the keyboard commands when the controllers are polled so we use this.
    private float debounceStart;

    public static bool pressed = false;
    public override void Init()
    {
    }

    public void Update()
    {
        // Cleared each frame, so pressed stays true only until this Update runs again; readers
        // must poll once per frame.
        pressed = false;
        if (UIDisableInput.IsDisabled == false)
        {
            if (Input.GetButton("Cancel") || Input.GetButton("Escape"))
            {
                // Start looking for a release
                waitingForRelease = true;
                Debug.Log("Waiting for release = true");
            }
            else // or an actual release
            {
                if (waitingForRelease)
                {
                    Debug.Log("Release back");
                    pressed = true;
                    waitingForRelease = false;
                }
            }
        }
        else
        {
            // Dropping the pending release while input is disabled stops a hold made during that
            // time from firing once input returns.
            waitingForRelease = false;
        }
    }
}
