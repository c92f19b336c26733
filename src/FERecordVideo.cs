/*
 * Keeps the on/off setting for video replays in player prefs and shows it on a button label. The
 * first read, with no stored value, picks a default from the device class and generation and
 * stores it, so later reads and toggles use the saved value.
 */
using UnityEngine;

public class FERecordVideo : MonoBehaviour
{
    [SerializeField] private UIText buttonText;

    public static bool ShouldRecordVideo
    {
        get
        {
            // -1 marks that no choice was stored yet.
            int val = TDPlayerPrefs.GetInt("RecordVideoL", -1);
            if (val == -1) 
            {
                int deviceDefault = 0;
                int genVal = 1;
                int screenVal = 1;
                // For each listed device class the default is on only at or above that class's
                // generation threshold, for example an iPad value of 4 turns it on. Any other
                // class stays off.
                switch (EKAntialias.GetDevice(out genVal, out screenVal))
                {
                    case EKAntialias.DeviceClass.iPad:
                        if (genVal >= 4)
                        {
                            deviceDefault = 1;
                        }
                        break;
                    case EKAntialias.DeviceClass.iPod:
                        if (genVal >= 7)
                        {
                            deviceDefault = 1;
                        }
                        
                        break;
                    case EKAntialias.DeviceClass.iPhone:
                        if (genVal >= 6)
                        {
                            deviceDefault = 1;
                        }
                        break;
                }
                TDPlayerPrefs.SetInt("RecordVideoL", deviceDefault);
                val = deviceDefault;
            }
            // Any nonzero stored value means on.
            return val != 0;
        }
    }

    void OnEnable()
    {
        UpdateText();
    }

    void UpdateText()
    {
        buttonText.Text = "Video Replays " + (ShouldRecordVideo ? "On" : "Off") ;
    }

    public void Toggle()
    {
        DoToggle();
        UpdateText();
    }

    public static void DoToggle()
    {
        // Reading ShouldRecordVideo first stores a default if needed, then the inverse is written.
        TDPlayerPrefs.SetInt("RecordVideoL", ShouldRecordVideo ? 0 : 1);
    }
}
