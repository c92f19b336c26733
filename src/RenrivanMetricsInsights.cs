/*
 * Forwards metrics events to Insights.RecordEvent; on Awake it registers with RenrivanMetrics and calls
 * Insights.Request.
 */
using UnityEngine;
using System.Collections.Generic;

public class RenrivanMetricsInsights : MonoBehaviour, RenrivanMetricsPlatform
{
	public string abProjects = string.Empty;
    
    public int includeMask = -1;
    public int IncludeMask()
    {
        return includeMask;
    }

	private void Awake()
	{
		RenrivanMetrics.Register(this);
		// An empty inspector value falls back to the comma-separated list "Coins,Retries" before
		// the request.
		if (abProjects.Length == 0)
			abProjects = "Coins,Retries";
		Insights.Request(abProjects);
	}

	public bool HasNativeTimedSupport() { return false; }
	
	public void LogEvent(string eventName, Dictionary<string, object> parameters, bool isTimed = false)
	{
		Insights.RecordEvent(eventName, parameters);
	}
	
	public void EndEvent(string eventName, Dictionary<string, object> parameters)
	{
		Insights.RecordEvent(eventName, parameters);
	}
}
