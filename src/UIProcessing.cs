/*
 * A processing screen opened as a pop-up through UtilsHistory and closed with an optional
 * callback. Close stores the callback and goes back, and OnGotoCompleted runs it once this object
 * has been left.
 */
using UnityEngine;
using System;

public class UIProcessing : Renrivan.SingletonScene<UIProcessing>, FEDisableInfoBar
{
	FEInfoBar.InforBarAction FEDisableInfoBar.ShouldDisable(object sceneData)
	{
		return FEInfoBar.InforBarAction.leaveAsIs;
	}
	
	public override void Init()
	{
	
	}
	
	public void OnEnter()
	{
		UtilsHistory.OnFinishGoTo += OnGotoCompleted;
	}

	static System.Action onClosed = null;

	void OnGotoCompleted(GameObject from, GameObject to)
	{
		// Only leaving this screen counts; other navigations keep the handler subscribed.
		if(from != gameObject)
		{
			return;
		}

		UtilsHistory.OnFinishGoTo -= OnGotoCompleted;

		// Cleared before the call, so a Close made inside the callback can store a new one.
		System.Action temp = onClosed;
		onClosed = null;
		if(temp != null)
			temp();
	}

	public static void Close(System.Action onClosed = null)
	{
		UIProcessing.onClosed = onClosed;
		UtilsHistory.GoBack();
	}

	public static void Open()
	{
		UtilsHistory.PopUp(UIProcessing.Instance.gameObject, null);
	}
	
	void OnEnable()
	{
		FEGUIBarCam.ShowHide(true);
	}
	
	void OnDisable()
	{
		FEGUIBarCam.ShowHide(false);
	}
}
