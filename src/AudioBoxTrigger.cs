/*
 * A trigger volume that plays a named audio cue when a 2D collider enters it. The cue goes either
 * through the music player or as a stinger. It can also raise the sound manager's shared last-ramp
 * flag, which Start clears again for each new scene load.
 */
using UnityEngine;
public class AudioBoxTrigger : MonoBehaviour {

	[SerializeField] private string soundStinger;
	[SerializeField] private bool setLastRampAudioFlag;
	[SerializeField] private bool useMusicPlayer;

	void Start() {
		if (SoundMgr.IsLoaded() && (UtilsMonoSceneSingleton<SoundMgr>.Instance != null)){
			UtilsMonoSceneSingleton<SoundMgr>.Instance.SetLastRampAudioFlag(false);
		}
	}

	void OnTriggerEnter2D(Collider2D other) {

		if(useMusicPlayer) {
			SoundMgr.MusicPlayer(soundStinger, false);
		}else if(SoundMgr.lastJumpAudioFlag && SoundMgr.audioGameState != "crashed"){
			SoundMgr.PlayStinger(soundStinger, true);
		}
		if(setLastRampAudioFlag){
			UtilsMonoSceneSingleton<SoundMgr>.Instance.SetLastRampAudioFlag(true);
		}
	}
}
