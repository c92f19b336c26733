using UnityEngine;
using System.Collections.Generic;
using System;

public class RenrivanMetrics
{
	static List<RenrivanMetricsPlatform> platforms = new List<RenrivanMetricsPlatform>();

	static Dictionary<string, TimedEvent> timedEvents = new Dictionary<string, TimedEvent>();
	static bool timeEventsRequired = false;

	public static void Register(RenrivanMetricsPlatform platform)
	{
		platforms.Add(platform);
		if (!platform.HasNativeTimedSupport())
			timeEventsRequired = true;
	}

	static Dictionary<string, object> nullParameters = new Dictionary<string, object>();

	public static void LogEvent(string eventName, Dictionary<string, object> parameters = null, bool isTimed = false)
	{
		LogEvent(eventName, -1, parameters, isTimed);
	}
	
	public static void LogEvent(string eventName, int includeMask, Dictionary<string, object> parameters = null, bool isTimed = false)
	{
		if (platforms.Count == 0)
		{
 #if UNITY_EDITOR || UNITY_STANDALONE
			Debug.Log("You must register platforms to handle metrics before calling LogEvent with timed events");
	        return;
 #endif
		}

		if (parameters == null)
			parameters = nullParameters;

		for (int i = 0; i < platforms.Count; i++)
		{
			if (!isTimed || platforms[i].HasNativeTimedSupport())
				if ((includeMask & platforms[i].IncludeMask()) != 0)
					platforms[i].LogEvent(eventName, parameters, isTimed);
		}
        
        if (isTimed && timeEventsRequired)
        {
            TimedEvent tevent = null;
            timedEvents.TryGetValue(eventName, out tevent);

            if (tevent == null)
            {
                tevent = new TimedEvent();
                timedEvents[eventName] = tevent;
			}

            if (tevent.startTime != DateTime.MinValue)
                Debug.LogWarning("Warning timed event " + eventName + " started more times than it's ended");

            tevent.startTime = DateTime.Now;
			
			// Only do the allocation if we're storing the parameters, otherwise you're consuming memory for no reason
			if (parameters != null && parameters.Count > 0)
				tevent.parameters = new Dictionary<string,object>(parameters);
			else
				tevent.parameters = null;
		}
	}

	public static void EndEvent(string eventName, Dictionary<string, object> parameters = null)
	{
		EndEvent(eventName, -1, parameters);
	}
	
	public static void EndEvent(string eventName, int includeMask, Dictionary<string, object> parameters)
	{
		if (platforms.Count == 0)
			return;

        TimedEvent tevent = null;
        if (timeEventsRequired)
        {
            timedEvents.TryGetValue(eventName, out tevent);
            if (tevent == null)
            {
#if UNITY_EDITOR || UNITY_STANDALONE
                Debug.LogWarning("EndEvent " + eventName + " called when one hasn't been started - ignored");
#endif
                return;
            }
				
			if (parameters != null)
			{				
				// Want to add any parameters if the start parameters dictionary was empty
				if (tevent.parameters == null)
					tevent.parameters = new Dictionary<string,object>(parameters);
				else
				{
					// Want to merge the two
					foreach (var item in parameters)
						tevent.parameters[item.Key] = item.Value;
				}
			}
			else if (tevent.parameters == null)
				tevent.parameters = new Dictionary<string, object>();
			
			tevent.parameters["Duration"] = (DateTime.Now - tevent.startTime).Duration().TotalMilliseconds;
			
			tevent.startTime = DateTime.MinValue;
        }


		for (int i = 0; i < platforms.Count; i++)
		{
			if ((includeMask & platforms[i].IncludeMask()) != 0)
			{
				if (platforms[i].HasNativeTimedSupport())
					platforms[i].EndEvent(eventName, parameters);
				else
					platforms[i].LogEvent(eventName, tevent.parameters, false);
			}
		}
	}

    private class TimedEvent
    {
        public Dictionary<string, object> parameters;
	    public DateTime startTime = DateTime.MinValue;
	}

	static Dictionary<string, string> globalDict = new Dictionary<string, string>();
    public static Dictionary<string, string> ConvertDict(string eventName, Dictionary<string, object> parameters, int maxParameters = 0)
	{
		if (parameters == null)
			return null;

		int i = 0;
		globalDict.Clear();

        foreach (var item in parameters)
        {
            if (i < (maxParameters > 0 ? maxParameters : 10) && item.Value != null)
                globalDict.Add(item.Key, item.Value.ToString());

            i++;
        }
        if (i > maxParameters && maxParameters > 0)
        {
            Debug.LogError("Flurry event " + eventName + " called with " + i + " only first " + maxParameters + " sent");
        }
        return globalDict;
    }
}
