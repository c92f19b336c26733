/*
 * Mirrors UtilsHistory's input enable and disable events onto UIDisableInput, catching up at Start
 * if input is already disabled.
 */
using UnityEngine;

public class UIRegisterDisableInputDuringGoTos : MonoBehaviour {
	
	void Start () 
	{
		UtilsHistory.onEnableDisableInput += OnDisableEnableInput;
		if(UtilsHistory.IsInputDisabled)
			OnDisableEnableInput(false);
	}
	
	void OnDestroy()
	{
		UtilsHistory.onEnableDisableInput -= OnDisableEnableInput;
	}
	
	void OnDisableEnableInput(bool enabled)
	{
		UIDisableInput.Enable(enabled);
	}
}
