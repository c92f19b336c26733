using UnityEngine;

/// <summary>
/// The event switches each joint the other way from how it started (e.g. a platform's holding
/// joints let go); a restart switches them back.
/// </summary>
public class LevelEventJoints : LevelEvent
{
	public Joint2D[] joints;

	// Taken the first time either call comes, because joints may be set after Awake.
	bool[] startEnabled;

	void RecordStart()
	{
		if (startEnabled != null && startEnabled.Length == joints.Length)
		{
			return;
		}
		startEnabled = new bool[joints.Length];
		for (int i = 0; i < joints.Length; i++)
		{
			startEnabled[i] = joints[i] != null && joints[i].enabled;
		}
	}

	public override void OnRestart()
	{
		RecordStart();
		for (int i = 0; i < joints.Length; i++)
		{
			if (joints[i] != null)
			{
				joints[i].enabled = startEnabled[i];
			}
		}
	}

	public override void OnEvent()
	{
		RecordStart();
		for (int i = 0; i < joints.Length; i++)
		{
			if (joints[i] != null)
			{
				joints[i].enabled = !startEnabled[i];
			}
		}
	}
}
