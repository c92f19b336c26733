using UnityEngine;
using Prime31;
using System.Collections.Generic;

public class RenrivanMetricsFlurryAndroid : MonoBehaviour, RenrivanMetricsPlatform
{
#if UNITY_ANDROID
	public string apiKey = "YOUR_FLURRY_ANDROID_API_KEY";
#else
	public string apiKey = "YOUR_FLURRY_API_KEY";
#endif
	public bool warnTooManyParameters = true;
    
    public int includeMask = -1;
    public int IncludeMask()
    {
        return includeMask;
    }

	private void Awake()
	{
		Prime31.FlurryAnalytics.startSession(apiKey, false);

		RenrivanMetrics.Register(this);
	}
	
	public bool HasNativeTimedSupport() { return true; }

	public void LogEvent(string eventName, Dictionary<string, object> parameters, bool isTimed = false)
	{

        Dictionary<string, string> convertedParameters = RenrivanMetrics.ConvertDict(eventName, parameters, (warnTooManyParameters ? 10 : 0));
        FlurryAnalytics.logEvent(eventName, convertedParameters, isTimed);
	}
	
	public void EndEvent(string eventName, Dictionary<string, object> parameters)
	{
        Dictionary<string, string> convertedParameters = RenrivanMetrics.ConvertDict(eventName, parameters, (warnTooManyParameters ? 10 : 0));
        FlurryAnalytics.endTimedEvent(eventName, convertedParameters);
	}
}

public class RenrivanMetricsFlurryiOS : MonoBehaviour, RenrivanMetricsPlatform
{
	public string apiKey = "YOUR_FLURRY_IOS_API_KEY";
	public bool warnTooManyParameters = true;
    
    public int includeMask = -1;
    public int IncludeMask()
    {
        return includeMask;
    }

	private void Awake()
	{
#if PLATFORM_IOS
		FlurryBinding.Init(apiKey);
		RenrivanMetrics.Register(this);
#endif
	}

	public bool HasNativeTimedSupport() { return true; }
	
	public void LogEvent(string eventName, Dictionary<string, object> parameters, bool isTimed = false)
	{
#if PLATFORM_IOS
        Dictionary<string, string> convertedParameters = RenrivanMetrics.ConvertDict(eventName, parameters, (warnTooManyParameters ? 10 : 0));
        FlurryBinding.LogEvent(eventName, convertedParameters, isTimed);
#endif
	}
	
	public void EndEvent(string eventName, Dictionary<string, object> parameters)
	{
#if PLATFORM_IOS
        Dictionary<string, string> convertedParameters = RenrivanMetrics.ConvertDict(eventName, parameters, (warnTooManyParameters ? 10 : 0));
        FlurryBinding.EndTimedEvent(eventName, convertedParameters);
#endif
	}
}
