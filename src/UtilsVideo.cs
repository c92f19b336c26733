/*
 * Replay video calls for menus, over VideoReplay (Everyplay).
 */
public static class UtilsVideo
{
	public static void StopRecording()
	{
		VideoReplay.StopRecording();
	}

	/// <summary>
	/// Plays the last recording, ending any recording first.
	/// </summary>
	public static void ShowView()
	{
		VideoReplay.Show();
	}
}
