/*
 * Brings the labels of the screen being shown up to date: each time it is enabled, every UIText
 * under the current screen pushes its text to what draws it again and tells its listeners, so
 * backgrounds and embedded icons are re-measured. Disable then Enable refreshes on demand.
 */
using UnityEngine;

public class UIUpdate : UtilsMonoSceneSingleton<UIUpdate>
{
	public void Enable()
	{
		enabled = true;
	}

	public void Disable()
	{
		enabled = false;
	}

	void OnEnable()
	{
		GameObject screen = UtilsHistory.CurrentHistory();
		if (screen == null)
		{
			return;
		}
		UIText[] texts = screen.GetComponentsInChildren<UIText>();
		for (int i = 0; i < texts.Length; ++i)
		{
			texts[i].UpdateText(true);
		}
	}
}
