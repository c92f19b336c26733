/*
 * Flashes the won trophy's time text while FETrophies.startTime is non-zero, then either starts
 * the coin animation or ends the screen, and slides the HUD and game camera out as the screen
 * leaves. All state is shared through the FETrophies statics wonTrophy, wonCoins, startTime and
 * leaving.
 */
using UnityEngine;

public class FETrophiesUpdate : MonoBehaviour
{
	private FETrophies	trophiesScreen;
	
	void	Awake ()
	{
		trophiesScreen = GetComponentInParent<FETrophies>();
		// Needs an FETrophies parent that has a UIScreenTransition, or Awake throws.
		trophiesScreen.GetComponent<UIScreenTransition>().onOffsetChanged += OffsetChanged;
	}

	private Vector3 gameOff = new Vector3(0, 2000, 0);
	

	void Update ()
	{
		if(FETrophies.wonTrophy >= 0 && FETrophies.startTime != 0.0f)
		{
			float d = (Time.time - FETrophies.startTime) / trophiesScreen.flashTimeDuration;
			// d runs from 0 to 1 over flashTimeDuration, and |cos| completes numFlashes cycles
			// over it. With 4 seconds and 10 flashes, the alpha drops to zero every 0.4 seconds.
			float f = Mathf.Abs(Mathf.Cos(d * Mathf.PI * trophiesScreen.numFlashes));
			
			trophiesScreen.trophies[FETrophies.wonTrophy].timeText.Color = trophiesScreen.trophies[FETrophies.wonTrophy].timeText.Color.ReplaceAlpha(f);
			
			if(d > 1)
			{
				// FinishFlashing zeroes startTime, so this branch runs once per flash.
				FinishFlashing();
				if(FETrophies.wonCoins > 0)
				{
					trophiesScreen.animator.SetTrigger("ShowOne");
				}
				else
				{
					trophiesScreen.AllShown();
				}
			}
		}
	}
	
	public void FinishFlashing()
	{
		if(FETrophies.wonTrophy >= 0)
		{
			if(trophiesScreen.trophies.Length > FETrophies.wonTrophy)
				trophiesScreen.trophies[FETrophies.wonTrophy].timeText.Color = trophiesScreen.trophies[FETrophies.wonTrophy].timeText.Color.ReplaceAlpha(1.0f);
			
			// OnEnter placed every panel just below fadeOut; this lifts only the won panel above
			// it.
			if(trophiesScreen.panels.Length > FETrophies.wonTrophy)
				trophiesScreen.panels[FETrophies.wonTrophy].SetSiblingIndex(trophiesScreen.fadeOut.GetSiblingIndex() + 1);
		}
		
		FETrophies.startTime = 0;
	}
	
	void OffsetChanged(float offset, UIScreenTransition st)
	{
		if(FETrophies.leaving)
		{
			// Doubling makes the HUD and camera reach the end at half the screen offset: -0.6
			// becomes -1.2 and is clamped to -1.
			offset = (offset * 2).Clamp(-1, 1);
			FEHUD.Instance.Transition(offset);
			trophiesScreen.gameCamTransition.UpdateCrop(offset, gameOff, false, false, false);
			
			// Once fully out, the crop is reset and the game camera is disabled.
			if(offset <= -1)
			{
				trophiesScreen.gameCamTransition.UpdateCrop(0, gameOff, false, false, false);
				trophiesScreen.gameCamTransition.GetComponent<Camera>().enabled = false;
				EKGame.SwitchLevelCamera(false);
			}
		}
	}
	
	void OnDisable()
	{
		if(trophiesScreen == null || trophiesScreen.transition == null)
		{
			return;
		}
		
		if(FETrophies.leaving)
		{
		}
	}
}
