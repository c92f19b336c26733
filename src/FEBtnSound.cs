/*
 * Plays button sounds. OnClick picks a sound by the enum chosen on the component, while the other
 * handlers post named sound events directly. BackBtn also stops any stinger recorded in
 * SoundMgr.backButtonKiller, such as the one started when a bike is bought.
 */
using Fabric;
using UnityEngine;

public class FEBtnSound : MonoBehaviour 
{
	public enum ButtonSound
	{
		Generic,
		HUD,
		Carousel,
		SmallSelect,
		BigRed,
		Red,
		Back,
		Pause,
		
	}

	/// <summary>
	/// Chooses which sound OnClick plays; Back runs BackBtn instead of a plain sound.
	/// </summary>
	[SerializeField]public ButtonSound _buttonSound;
	[SerializeField]public bool killEngine;
	[SerializeField]public bool killPropList;

	public void OnClick()
	{
		switch(_buttonSound)
		{
		case ButtonSound.Generic:
		{
			SoundMgr.PlayButtonSound("GeneralButton");
			break;
		}
		case ButtonSound.HUD:
		{
			SoundMgr.PlayButtonSound("HUDButton");
			break;
		}
		case ButtonSound.Carousel:
		{
			SoundMgr.PlayButtonSound("NextPrevButton");
			break;
		}
		case ButtonSound.SmallSelect:
		{
			SoundMgr.PlayButtonSound("SmallSelectButton");
			break;
		}
		case ButtonSound.BigRed:
		{
			SoundMgr.PlayButtonSound("BigRedButton");
			break;
		}
		case ButtonSound.Red:
		{
			SoundMgr.PlayButtonSound("RedButton");
			break;
		}
		case ButtonSound.Back:
		{	
			BackBtn();
			break;
		}
		case ButtonSound.Pause:
		{
			SoundMgr.PlayButtonSound("PauseMenu");
			// Only the Pause choice reads killPropList, which also stops the crash prop sounds.
			if(killPropList)
			{
				SoundMgr.KillCrashPropList();
			}
			break;
		}
		
		}

	}

	public void OnAcceptRelease()
	{
		EventManager.Instance.PostEvent("GeneralButton", EventAction.PlaySound, null, gameObject);
		
	}

	public void OnBackRelease()
	{
		EventManager.Instance.PostEvent("GeneralButton", EventAction.PlaySound, null, gameObject);
	}

	public void OnStartButtonRelease()
	{
		EventManager.Instance.PostEvent("GeneralButton", EventAction.PlaySound, null, gameObject);
	}

	public void OnPauseMenuButton()
	{
		SoundMgr.PlayButtonSound("HUDButton");
	}

	public void OnRestart()
	{
		EventManager.Instance.PostEvent("GeneralButton", EventAction.PlaySound, null, gameObject);
	}

	public void OnNextButtonRelease()
	{
		EventManager.Instance.PostEvent("GeneralButton", EventAction.PlaySound, null, gameObject);
	}

	public void OnPlayButtonRelease()
	{
		EventManager.Instance.PostEvent("GeneralButton", EventAction.PlaySound, null, gameObject);
		// MenuMusic is posted as play and then as stop, in that order.
		EventManager.Instance.PostEvent("MenuMusic", EventAction.PlaySound, null, gameObject);
		EventManager.Instance.PostEvent("MenuMusic", EventAction.StopSound, null, gameObject);
	}

	public void OnReplayButtonRelease()
	{
		EventManager.Instance.PostEvent("GeneralButton", EventAction.PlaySound, null, gameObject);
		EventManager.Instance.PostEvent("MenuMusic", EventAction.PlaySound, null, gameObject);
		EventManager.Instance.PostEvent("MenuMusic", EventAction.StopSound, null, gameObject);
	}

	public void OnReturnToMainMenuButton()
	{
		EventManager.Instance.PostEvent("GeneralButton", EventAction.PlaySound, null, gameObject);
	}

	public void OnFEGeneralButton()
	{
		EventManager.Instance.PostEvent("GeneralButton", EventAction.PlaySound, null, gameObject);
	}
			
	public void OnNextPrev()
	{
		EventManager.Instance.PostEvent("NextPrevButton", EventAction.PlaySound, null, gameObject);
	}

	/// <summary>
	/// Static so other code can call it. The stored stinger is stopped and the field cleared, so a
	/// second back press stops nothing.
	/// </summary>
	public static void BackBtn()
	{
		SoundMgr.PlayButtonSound("BackButton");
		if(SoundMgr.backButtonKiller != null)
		{
			SoundMgr.StopStinger(SoundMgr.backButtonKiller);
			SoundMgr.backButtonKiller = null;
		}
	}



}
