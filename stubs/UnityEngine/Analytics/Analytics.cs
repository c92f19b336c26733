// Stand-in for UnityEngine.Analytics.Analytics (Unity engine): custom events go nowhere and report Ok; each is logged with its data.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Debug.Log("Analytics: CustomEvent " + customEventName + (eventData != null ? " " + string.Join(", ", eventData) : ""));
			return AnalyticsResult.Ok;
		}
	}

	public enum AnalyticsResult
	{
		Ok = 0,
	}
}
