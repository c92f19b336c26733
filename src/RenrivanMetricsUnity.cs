/*
 * Sends metrics events to Unity Analytics as custom events and registers with RenrivanMetrics on Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class RenrivanMetricsUnity : MonoBehaviour, RenrivanMetricsPlatform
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
	/// Without native timing, RenrivanMetrics times timed events and sends their end through LogEvent.
	/// </summary>
	public bool HasNativeTimedSupport() { return false; }
	
	public void LogEvent(string eventName, Dictionary<string, object> parameters, bool isTimed = false)
	{
        Analytics.CustomEvent(eventName, parameters);
	}
	
	public void EndEvent(string eventName, Dictionary<string, object> parameters)
	{
        Analytics.CustomEvent(eventName, parameters);
	}
}
