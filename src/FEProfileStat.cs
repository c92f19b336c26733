/*
 * Binds one profile stat to a slider, a value label and an increase button. FEProfile calls Init
 * with an increase callback in upgrade mode or null in view mode. UpdateSlider shows the increase
 * button only when a callback exists and enables it while the stat is below its maximum and shared
 * stars remain. OnIncrease spends one of FEProfile.starsToSpend per successful increase and then
 * notifies the profile.
 */
using UnityEngine;
using Prime31;

public class FEProfileStat : MonoBehaviour {

	public EKProfileStats statType;
	public UIText nameText;
	public UIText valueText;
	public UnityEngine.UI.Slider slider;
	public UnityEngine.UI.Button incButton;
	private System.Action onIncrease;
	private EKProfileStat stat;

	public int CurrentStars
	{
		// Reads the live value from the manager each time instead of the cached stat.
		get { return EKProfileMgr.GetStat(statType).CurValue; }
	}

	public void Awake()
	{
		slider.interactable = false;
	}

	public void Init(System.Action onIncrease)
	{
		this.onIncrease = onIncrease;
		stat = EKProfileMgr.GetStat(statType);
		slider.maxValue = stat.max;
		nameText.Text = Language.Get("PStat" + statType) + "<color=#00000000>_<space=40>|";
		UpdateSlider();
	}

	public void UpdateSlider()
	{
		int val = stat.CurValue;
		slider.value = val;
		incButton.gameObject.SetActive(onIncrease != null);
		if (onIncrease != null)
		{
			// Enabled only below the maximum and while stars remain. A 5/5 stat, or no stars left,
			// disables it.
			incButton.interactable = (val < stat.max && FEProfile.starsToSpend > 0);
		}
		if (valueText)
		{
			valueText.Text = stat.CurValue + "/" + slider.maxValue;
		}
	}
	
	public void OnValueChanged(float value)
	{
		int newValue = Mathf.RoundToInt(value);
		if (value != stat.CurValue)
		{
			stat.CurValue = newValue;
			UpdateSlider();
		}
	}

	public void OnIncrease()
	{
		if (FEProfile.starsToSpend <= 0)
		{
			return;
		}
		// A star is spent only when the stat accepted the increase.
		if (stat.Increase())
		{
			FEProfile.starsToSpend--;
			UpdateSlider();
			if (onIncrease != null)
			{
				onIncrease();
			}
		}
    }


    public void OnInfo()
    {
        UIQuestionCharacter.Ask(Language.Get("PInfo" + statType ),
                                                  Language.Get("ButtonOk"), UIQuestionCharacter.ButtonIcon.none);
    }
}
