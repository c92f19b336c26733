/*
 * Fills one stats page, using the page index both as the stat index and as an EKStats.StatType
 * value. Agility, charisma and strength pages show a slider set to the profile stat's current and
 * max values. All other pages show the name and value text.
 */
using UnityEngine;

public class FEStatPage : MonoBehaviour
{
	int curIndex;
	public UIText nameText;
	public UIText valueText;
	public UnityEngine.UI.Image toggleRow;
	public UnityEngine.UI.Slider slider;
	public UIText shortNameText;

	EKProfileStat stat;

	void OnSetUpPage (UIPages.SetupPage setupPage) {
		curIndex = setupPage.page;
        valueText.Text = EKStats.GetStatValueString(curIndex);
		string name = EKStats.GetStatName(curIndex);
		nameText.Text = name;
		shortNameText.Text = name;
		// Odd page indices enable the row background, which gives alternating rows.
		toggleRow.enabled = (curIndex&1)==1;

		EKStats.StatType st = (EKStats.StatType)curIndex;
		bool needSlider = (st == EKStats.StatType.agility 
						|| st == EKStats.StatType.charisma 
						|| st == EKStats.StatType.strength);

		slider.gameObject.SetActive(needSlider);
		shortNameText.gameObject.SetActive(needSlider);
		nameText.gameObject.SetActive(!needSlider);
		valueText.gameObject.SetActive(!needSlider);
		stat = null;
		if(needSlider) {
			switch(st) {
			case EKStats.StatType.agility:
				stat = EKProfileMgr.GetStat(EKProfileStats.Agility);
				break;
			case EKStats.StatType.charisma:
				stat = EKProfileMgr.GetStat(EKProfileStats.Carisma);
				break;
			case EKStats.StatType.strength:
				stat = EKProfileMgr.GetStat(EKProfileStats.Strength);
				break;
			}
			slider.maxValue = stat.max;
			slider.value = stat.CurValue;
		}
	}

	public void OnValueChanged() {
		// Puts the slider back to the stat's current value, so the shown value follows the profile
		// rather than the input.
		slider.value = stat.CurValue;
	}
}
