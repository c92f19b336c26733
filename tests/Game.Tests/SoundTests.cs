using UnityEngine;
using Xunit;

public class SoundTests
{
	[Fact]
	public void TheIntrosEventsTheRagdollsBonesAndTheRunsEngineAudioSound()
	{
		if (Isolated.Run(this)) return;
		System.IO.StringWriter log = Play.CaptureLog();
		GameStart.Boot();
		Fabric.EventManager sounds = Fabric.EventManager.Instance;
		GameObject manager = GameObject.Find("SoundManager");
		Play.Run("frames 60", "send Intro PlayBikeSound Start", "send Intro PlayMusic MenuMusic", "send Intro PlayStinger Woosh");
		Assert.True(sounds.IsEventActive("ThrottleUp", manager));
		Assert.True(sounds.IsEventActive("MenuMusic", manager));
		// A stinger is a one-shot, over once played.
		Assert.Contains("Fabric: PlaySound Woosh", log.ToString());
		Play.Run("send Intro PlayBikeSound Stop");
		Assert.False(sounds.IsEventActive("ThrottleUp", manager));
		// Started again after a stop, the engine sounds again.
		Play.Run("send Intro PlayBikeSound Start");
		Assert.True(sounds.IsEventActive("ThrottleUp", manager));

		// Choosing the level makes a copy of the bike's engine audio.
		Play.Run("send Intro OnAnimEnd", "frames 120");
		EKTutorial.SpeedTutorialWatched = EKTutorial.RotationTutorialWatched = EKTutorial.SilverTutorialWatched = true;
		Play.Run("goto Levels", "frames 180", "send Levels OnPlay", "frames 90", "send SubLevels OnPlay", "frames 500");
		GameObject engine = SoundMgr.currentEngineAudio;
		Assert.Equal("Engine250(Clone)", engine.name);

		// Each bone's contact plays the ragdoll sound, as loud as the impact is fast, full from 25.
		string bone = "contact GameData/IxroTro/Man(Clone)/Body/Torso/";
		Play.Run(bone + "Arm Canyon1(Clone)/Ground 10");
		Assert.Equal(0.4f, sounds.volumes["RagDoll"], 3);
		Play.Run(bone + "Leg Canyon1(Clone)/Ground 40");
		Assert.Equal(1f, sounds.volumes["RagDoll"]);

		// A restart keeps the engine audio; the run's end destroys it.
		Play.Run("send HUD OnRestart", "frames 30");
		Assert.Same(engine, SoundMgr.currentEngineAudio);
		Play.Run("touch 100 980", "frames 60", "send Pause OnQuit", "frames 120");
		Assert.Null(SoundMgr.currentEngineAudio);
		Assert.False(engine);
	}
}
