/*
 * Stores whether fire is shown as an int pref and shows On or Off on a button; a missing pref
 * counts as on.
 */
using UnityEngine;

public class FEFireToggle : MonoBehaviour
{
    public static bool ShouldShowFire
    {
        get
        {
            return TDPlayerPrefs.GetInt("ShowFire", 1) != 0;
        }
    }

    [SerializeField] private UIText buttonText;

    private void OnEnable()
    {
        UpdateText();
    }

    private void UpdateText()
    {
        buttonText.Text = "Fire " + (ShouldShowFire ? "On" : "Off");
    }

    public void Toggle()
    {
        // Writes 0 when the stored value is 1 (or missing), else writes 1, and then refreshes the
        // label.
        TDPlayerPrefs.SetInt("ShowFire", TDPlayerPrefs.GetInt("ShowFire", 1) == 1 ? 0 : 1, TDPlayerPrefsSyncType.MostRecent);
        UpdateText();
    }
}
