/*
 * Plays the camera white-out the first time a rider collider enters, unless the inherited crashed
 * flag is set. The flag is cleared on a full restart, saved at checkpoints and restored on rewind.
 * On level 950, with helmet 20, outfit 4 and bike 32 all selected, it also unlocks helmet 7.
 */
using UnityEngine;

[RequireComponent( typeof( BoxCollider2D ) )]
public class LevelCameraFlashTrigger : LevelTrigger
{
	bool flashTriggered = false;
	bool wasFlashTriggered;

	void OnTriggerEnter2D( Collider2D other )
	{
		if (crashed || flashTriggered)
			return;

		if (IsPridevel( other ))
		{
			EKGame.LevelFollowMan.PlayWhiteOut();
			flashTriggered = true;

			if( ( LevelMgr.CurrentLevel.numericID == 950 &&
			      EKHelmetMgr.CurSelectedHelmetID == 20 &&
			      EKOutfitMgr.CurSelectedOutfitID == 4 &&
			      EKBikeMgr.SelectedBikeID == 32 ) )
				EKHelmetMgr.UnlockHelmet( 7 );
		}
	}

	#region LevelTrigger interface
	protected override void HandleCrashed() { }
	protected override void HandleRestart() { flashTriggered = false; }
	void Restart() { }
	protected override void HandleCheckpoint() { wasFlashTriggered = flashTriggered; }
	protected override void HandleRestartCheckpoint() { flashTriggered = wasFlashTriggered; }
	#endregion
}
