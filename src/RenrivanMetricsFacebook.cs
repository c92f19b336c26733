/*
 * Sends metrics events to Facebook app events and registers with RenrivanMetrics on Awake.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;

public class RenrivanMetricsFacebook : MonoBehaviour, RenrivanMetricsPlatform
{
    public int includeMask = -1;
    public int IncludeMask()
    {
        return includeMask;
    }

	private void Awake()
	{
		RenrivanMetrics.Register(this);
	}

	/// <summary>
	/// False makes RenrivanMetrics time timed events itself and deliver their end through LogEvent.
	/// </summary>
	public bool HasNativeTimedSupport() { return false; }
	
	public void LogEvent(string eventName, Dictionary<string, object> parameters, bool isTimed = false)
	{
		// Events are dropped while the SDK is not initialized.
		if (FB.IsInitialized)
            FB.LogAppEvent(eventName, 1.0f, parameters);
	}
	
	public void EndEvent(string eventName, Dictionary<string, object> parameters)
	{
        if (FB.IsInitialized)
            FB.LogAppEvent(eventName, 1.0f, parameters);
    }
}
