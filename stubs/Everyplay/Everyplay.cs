// Stand-in for Everyplay (Everyplay replay-recording plug-in): recording is not supported, so nothing is
// ever recorded and its events never fire.
using System;
using UnityEngine;

public static class Everyplay
{
	public static event Action<bool> ReadyForRecording;
	public static event Action RecordingStarted;
	public static event Action RecordingStopped;

	public static bool IsSupported()
	{
		return false;
	}

	public static bool IsRecordingSupported()
	{
		return false;
	}

	public static bool IsRecording()
	{
		return false;
	}

	public static bool IsPaused()
	{
		return false;
	}

	public static void SetDisableSingleCoreDevices(bool disable)
	{
	}

	public static void StartRecording()
	{
		Debug.Log("Everyplay: StartRecording (not supported)");
	}

	public static void StopRecording()
	{
		Debug.Log("Everyplay: StopRecording");
	}

	public static void PauseRecording()
	{
	}

	public static void ResumeRecording()
	{
	}

	public static void TakeThumbnail()
	{
	}

	public static void PlayLastRecording()
	{
		Debug.Log("Everyplay: PlayLastRecording (no video)");
	}
}
