using UnityEngine;

public class EKTouch : UtilsMonoSingleton<EKTouch>
{
  public enum ScreenTouch
  {
    left,
    right,
    max,
  }

  /// <summary>
  /// One flag per screen half, rebuilt every physics step.
  /// </summary>
  private bool[] touchStates = new bool[(int)EKTouch.ScreenTouch.max]; // added to reset when no touch state detected

  public override void Init()
  {
    ResetScreenTouch();
  }

  private void FixedUpdate()//visual lag on touch with update
  {
    Vector2 pos = Vector2.zero;
    int first = 0; 
    // Slot 0 is the mouse, and slots 1 and up map to touches 0 and up.
    int numTouch = 1 + Input.touchCount;
    pos.Set(float.NaN, float.NaN);

    // Clearing first means a released touch never leaves its half stuck as pressed.
    ResetScreenTouch();  // added to ensure screen state return when no touches are detected

    for (int t = first; t < numTouch; ++t)
    {
      if (t == 0)
      {
        //only handles 3 mouse buttons, thus 3 final touches
        pos = Input.mousePosition;

        for (int i = 0; i < 3; i++)
        {
          if (Input.GetMouseButton(i))
          {
            UpdateTouchState(pos);
          }
        }
      }
      else
      {
        Touch t2 = Input.GetTouch(t - 1);
        pos = t2.position;
        // ignore the touch if it was cancelled
        if (t2.phase != TouchPhase.Canceled)
        {
          UpdateTouchState(pos);          
        }
      }
    }
  }

  private void ResetScreenTouch()
  {
    for (int ind = 0; ind < touchStates.Length; ind++)
      touchStates[ind] = false;
  }

  private void UpdateTouchState(Vector2 touchPos)
  {
    EKTouch.ScreenTouch touchState = GetTouchPress(touchPos);
    
    if (touchState != EKTouch.ScreenTouch.max)
    {
      touchStates[(int)touchState] = true;
    }
  }

  private EKTouch.ScreenTouch GetTouchPress(Vector2 touchPos)
  {
    // While the debug GUI shows, presses in the upper half are ignored.
    if (FEDebugGUI.visible && touchPos.y > Screen.height /  2)
    {
      return EKTouch.ScreenTouch.max;
    }

    if (touchPos.x < Screen.width / 2)
    {
      return EKTouch.ScreenTouch.left;
    }
    // A press exactly on the centre line counts as neither side.
    if (touchPos.x > Screen.width / 2)
    {
      return EKTouch.ScreenTouch.right;
    }
    return EKTouch.ScreenTouch.max;
  }

  public static bool GetScreenTouch(EKTouch.ScreenTouch screenTouch)
  {
    return UtilsMonoSingleton<EKTouch>.Instance.touchStates[(int)screenTouch];
  }
}
