/*
 * Forwards analytics and A/B-test calls from C# to a static Java plugin class through one shared
 * AndroidJavaClass handle. Init must run first: it sets the static initialized flag, creates a
 * persistent GameObject carrying this component so it receives pause callbacks, and calls the
 * plugin's Initialise. The project-variable getters return the caller's default until
 * ProjectsReceived has raised projectsReceived, and also when not running on Android. Events are
 * flattened into delimited strings before crossing to Java.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class AmazonInsightsBinding : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Set once by Init and never cleared in this class; every public method checks it, and pause
    /// forwarding is gated on it.
    /// </summary>
    static bool initialized = false;
    static AmazonInsightsBinding instance = null;
    /// <summary>
    /// Raised by ProjectsReceived; GetProjectInt and GetProjectFloat return their default while it
    /// is false.
    /// </summary>
    private static bool projectsReceived = false;

    private static AndroidJavaClass pluginClass = new AndroidJavaClass("com.tactile.amazoninsights.Plugin");

    #endregion

    /// <summary>
    /// Raises projectsReceived so the project getters stop returning defaults; the incoming string
    /// is only logged.
    /// </summary>
    void ProjectsReceived(String projects)
    {
        Debug.Log("Projects received at unity:" + projects);
        projectsReceived = true;
    }

    public static void AddDimensionAsFloat(string dimName, float number)
    {
        if (!initialized)
        {
            InitErr();
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            pluginClass.CallStatic("AddDimensionAsFloat", dimName, number);
        }
    }

    public static void AddDimensionAsInt(string dimName, int number)
    {
        if (!initialized)
        {
            InitErr();
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            pluginClass.CallStatic("AddDimensionAsInt", dimName, number);
        }
    }

    public static void AddDimensionAsString(string dimName, string stringValue)
    {
        if (!initialized)
        {
            InitErr();
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            pluginClass.CallStatic("AddDimensionAsString", dimName, stringValue);
        }
    }

    public static void RequestProjects(string commaSeperatedProjects)
    {
        if (!initialized)
        {
            InitErr();
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            pluginClass.CallStatic("RequestProjects", commaSeperatedProjects);
        }
    }

    /// <summary>
    /// Returns false with an error log when Init has not run or no project data has arrived yet.
    /// </summary>
    public static bool CheckProjectsReceived(string projectName)
    {
        if (!initialized)
        {
            InitErr();
            return false;
        }
        if (!projectsReceived)
        {
            Debug.LogError("GetProject value called before receiving data back from server");
            return false;
        }
        return true;
    }

    public static int GetProjectInt(string projectName, string varName, int defaultValue)
    {
        if (!CheckProjectsReceived(projectName))
            return defaultValue;

        if (Application.platform == RuntimePlatform.Android)
        {
            return pluginClass.CallStatic<int>("GetProjectInt", projectName, varName, defaultValue);
        }

        // Reached off Android, returning the default unchanged.
        return defaultValue;
    }

    public static float GetProjectFloat(string projectName, string varName, float defaultValue)
    {
        if (!CheckProjectsReceived(projectName))
            return defaultValue;

        if (Application.platform == RuntimePlatform.Android)
        {
            return pluginClass.CallStatic<float>("GetProjectFloat", projectName, varName, defaultValue);
        }

        return defaultValue;
    }

    public static void Init(string appKey, string privateKey)
    {
        Debug.Log("AmazonInsightsBiniding.Init");
        // Repeat calls return here, so only one GameObject and one Initialise call are made.
        if (initialized)
        {
            return;
        }
        initialized = true;
        // The component added here receives OnApplicationPause, and DontDestroyOnLoad keeps it
        // across scene loads so pauses keep being reported.
        GameObject gameObject = new GameObject("AmazonInsightsBinding");
        instance = gameObject.AddComponent<AmazonInsightsBinding>();
        DontDestroyOnLoad(gameObject);

        if (Application.platform == RuntimePlatform.Android)
        {
            pluginClass.CallStatic("Initialise", appKey, privateKey, true);
        }

        // Runs after initialized is set, so this event passes RecordEvent's check without an error
        // log.
        RecordEvent("TestAndroidEvent");
    }

    private static void InitErr()
    {
        Debug.LogError("You must call AmazonInsightsBinding.Init before any other AmazonInsightsBinding functions");
    }

	void OnApplicationPause(bool paused)
	{
        Debug.Log("Insights OnApplicationPause" + paused);
        if (initialized && Application.platform == RuntimePlatform.Android)
        {
            pluginClass.CallStatic("UnityPaused", paused);
        }
	}

    public static void RecordEvent(string eventName, Dictionary<string, string> attributes = null, Dictionary<string, object> metrics = null)
	{
        Debug.Log("Insights RecordEvent " + eventName);
		if (!initialized)
		{
            InitErr();
		}
        if (Application.platform == RuntimePlatform.Android)
        {
            // Attributes are joined as key||value pairs separated by |-| in dictionary enumeration
            // order; for example {a:"1", b:"2"} becomes a||1|-|b||2, and a null or empty
            // dictionary gives an empty string.
            StringBuilder attributeString = new StringBuilder(String.Empty);
            bool first = true;
            if (attributes != null)
            {
                foreach (KeyValuePair<string, string> entry in attributes)
                {
                    if (!first)
                    {
                        attributeString.Append("|-|");
                    }
                    // Clearing first here means the separator is only skipped before the first
                    // pair.
                    first = false;
                    attributeString.AppendFormat("{0}||{1}", entry.Key, entry.Value);
                }
            }

            StringBuilder metricString = new StringBuilder(String.Empty);
            if (metrics != null)
            {
                // Reset because the attribute loop may have cleared it.
                first = true;
                foreach (KeyValuePair<string, object> entry in metrics)
                {
                    if (!first)
                    {
                        metricString.Append("|-|");
                    }
                    first = false;
                    // Values are converted with ToString, so a metric score of 5 becomes score||5.
                    metricString.AppendFormat("{0}||{1}", entry.Key, entry.Value.ToString());
                }
            }

            Debug.Log("Android Insights RecordEvent " + eventName + ", " + attributeString.ToString() + ", " + metricString.ToString());

            // Both strings are passed even when empty.
            pluginClass.CallStatic("RecordEvent", eventName, attributeString.ToString(), metricString.ToString());
        }
	}
}
