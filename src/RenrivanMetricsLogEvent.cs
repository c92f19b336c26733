/*
 * Logs the set event name, without parameters, to the registered platforms.
 */
using UnityEngine;

public class RenrivanMetricsLogEvent : MonoBehaviour
{
	public string eventName;
	public void LogEvent()
	{
		RenrivanMetrics.LogEvent(eventName);
	}
}
