/*
 * The game's side of Amazon Insights: events and A/B project values, over AmazonInsightsBinding.
 * Request starts the binding once and asks for the named projects. Project values only come from
 * the Android plug-in; anywhere else, or before Request, the caller's default is the answer.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Insights
{
	const string appKey = "YOUR_INSIGHTS_APP_KEY";
	const string privateKey = "YOUR_INSIGHTS_PRIVATE_KEY";

	static bool requested;

	public static void Request(string commaSeparatedProjects)
	{
		AmazonInsightsBinding.Init(appKey, privateKey);
		AmazonInsightsBinding.RequestProjects(commaSeparatedProjects);
		requested = true;
	}

	/// <summary>
	/// Numbers go as metrics and everything else as text attributes, as Insights keeps them apart;
	/// null values are left out.
	/// </summary>
	public static void RecordEvent(string eventName, Dictionary<string, object> parameters)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>();
		Dictionary<string, object> metrics = new Dictionary<string, object>();
		if (parameters != null)
		{
			foreach (KeyValuePair<string, object> entry in parameters)
			{
				if (entry.Value == null)
				{
					continue;
				}
				if (entry.Value is int || entry.Value is long || entry.Value is float || entry.Value is double)
				{
					metrics[entry.Key] = entry.Value;
				}
				else
				{
					attributes[entry.Key] = entry.Value.ToString();
				}
			}
		}
		AmazonInsightsBinding.RecordEvent(eventName, attributes, metrics);
	}

	/// <summary>
	/// The binding would only log that no projects have arrived when asked off Android, so it is
	/// not asked there.
	/// </summary>
	public static float GetProjectFloat(string projectName, string varName, float defaultValue)
	{
		if (!requested || Application.platform != RuntimePlatform.Android)
		{
			return defaultValue;
		}
		return AmazonInsightsBinding.GetProjectFloat(projectName, varName, defaultValue);
	}
}
