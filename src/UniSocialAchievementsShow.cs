/*
 * Opens the platform achievement list from a UI release, but waits until the Submit button is no
 * longer held. On enable, it hides the given object when no platform can show achievements.
 */
using UnityEngine;

public class UniSocialAchievementsShow : MonoBehaviour {
    public GameObject hideIfCantShow;
    bool triggerWhenReleased = false;
	private void Update()
	{
        if(triggerWhenReleased && !Input.GetButton("Submit")) {
            DoRelease();
        }
    }
    public void OnEnable()
	{
        if(hideIfCantShow) {
            hideIfCantShow.SetActive(UniSocialAchievements.CanShow());
        }
    }
    public void OnRelease()
    {
        triggerWhenReleased = true;
    }
    void DoRelease() {
        triggerWhenReleased = false;
        UIDisableInput.Disable();
        UniSocialAchievements.Show();
	    UIDisableInput.Enable(true);

	}
}
