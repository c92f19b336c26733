// Stand-in for Prime31.FlurryAnalytics (Prime31 Flurry plug-in): sends nothing, logs each call.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	/// <summary>
	/// Each call here only logs and drops its arguments, whereas Prime31's plug-in passes sessions
	/// and events on to Flurry.
	/// </summary>
	public static class FlurryAnalytics
	{
		public static void startSession(string apiKey, bool enableCrashReporting)
		{
			Debug.Log("Flurry: startSession");
		}

		public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
		{
			Debug.Log("Flurry: logEvent " + eventName + (isTimed ? " (timed)" : ""));
		}

		public static void endTimedEvent(string eventName, Dictionary<string, string> parameters)
		{
			Debug.Log("Flurry: endTimedEvent " + eventName);
		}
	}
}
