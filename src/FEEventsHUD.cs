/*
 * Button handlers for the in-game HUD: pause, resume, restart, rewind, quit, start-position
 * cycling, auto-accelerate and the invincibility power-up. A power-up is paid for first with a
 * free use, then with coins, and otherwise leads to a buy-coins dialog. Control is turned off for
 * that dialog and given back when it ends.
 */
using UnityEngine;

public class FEEventsHUD : MonoBehaviour
{
    public static System.Action onUseInvincibility;

	public void OnQuitBtn()
	{
		EKGame.Quit(true, false);
	}

	/// <summary>
	/// The game pauses on app pause only while the HUD is showing, pausing is allowed, the game is
	/// not already paused or quitting, and the crash screen is closed.
	/// </summary>
	public void OnApplicationPause(bool paused)
	{
		if (UtilsHistory.ShowingScene != null &&
			UtilsHistory.ShowingScene.name.Equals("HUD") &&
			EKGameState.CanUserRestartOrPause() && !EKGameState.IsPaused() && !EKGameState.IsQuitting() && !FECrashed.IsOpen())
		{
			EKGameState.Pause(true);
		}
	}

	public void OnPause()
	{
		if (EKGameState.CanUserRestartOrPause())
		{
			EKGameState.Pause(true);
		}
	}

	public void OnResume()
	{
		EKGameState.Pause(false);
	}

	public void OnRestart()
	{
		if (EKGameState.CanUserRestartOrPause())
		{
            EKGameState.Restart(true);
        }
	}

	public void OnRewind()
	{
		if (EKGameState.CanUserRestartOrPause())
		{
            EKGameState.Rewind();
		}
	}

	public void CycleStartPos()
	{
		// Wraps to 0 after the last start; with 3 starts, index 2 goes to 3 and then back to 0,
		// and the run restarts from the new start.
		LevelMgr.CurrentLevelSetup.curStart++;
		if (LevelMgr.CurrentLevelSetup.curStart >= LevelMgr.CurrentLevelSetup.starts.Count)
		{
			LevelMgr.CurrentLevelSetup.curStart = 0;
		}
		OnRestart();
	}

	public void OnQuit()
	{
		if(!UtilsHistory.IsInputDisabled)
		{
			EKGame.Quit(true, false);
		}
	}

	public void OnAutoAccelerate()
	{
        // Sets full input before toggling, so turning it on always auto-accelerates at 1.
        EKGame.Pridevel.Bike.autoInput = 1f;
        EKGame.Pridevel.Bike.autoInputEnabled = !EKGame.Pridevel.Bike.autoInputEnabled;
	}

    public void OnUsePowerUp()
    {
        if (UtilsMonoSceneSingleton<FEHUD>.Instance.OwedFreePowerUp())
        {
            EKGame.Pridevel.Man.IsInvincible = true;
            UtilsMonoSceneSingleton<FEHUD>.Instance.ShowPowerUpBtn(false, false);
            if (onUseInvincibility != null)
            {
                onUseInvincibility();
            }
            UtilsMonoSceneSingleton<FEHUD>.Instance.UseFreePowerUp();
        }
        else if (CurrencyManager.Spend(Currencies.Coins, FEHUD.powerUpCost, "Power Up"))
        {
            UtilsMonoSceneSingleton<FEHUD>.Instance.coins.UpdateCoinLoss(FEHUD.powerUpCost);
            EKGame.Pridevel.Man.IsInvincible = true;
            UtilsMonoSceneSingleton<FEHUD>.Instance.ShowPowerUpBtn(false, false);
            if (onUseInvincibility != null)
            {
                onUseInvincibility();
            }
        }
        else
        {
            // Player control is turned off for the dialog and given back in OnFinishedBuyCoins.
            EKControl.allowControl = false;
            UtilsMonoSceneSingleton<FEHUD>.Instance.PrepareForPopUp();
            UIQuestionCharacter.Ask(Language.Get("NotEnoughCoins"), Language.Get("BtnBuyCoins"), UIQuestionCharacter.ButtonIcon.none,
                Language.Get("ButtonCancel"), UIQuestionCharacter.ButtonIcon.none, OnBuyCoinsAnswer);
        }
    }

    private void OnBuyCoinsAnswer(int answer)
    {
        // Answer 1 is the first button, Buy Coins; any other answer ends the dialog without
        // opening the shop.
        if (answer == 1)
        {
            FEShop.PopUp(Currencies.Coins, OnFinishedBuyCoins);
        }
        else
        {
            OnFinishedBuyCoins();
        }
    }

    private void OnFinishedBuyCoins()
    {
        EKControl.allowControl = true;
        UtilsMonoSceneSingleton<FEHUD>.Instance.ShowStartHUD();
    }
}
