/*
 * The version shown on the front end. LoadVersion reads it once at boot; a label with FEVersion
 * and a UIText shows it. It sets the text in Awake so that VersionPostFix can append to it in
 * Start.
 */
using UnityEngine;

public class FEVersion : MonoBehaviour
{
	const string defaultVersion = "1.0";

	static string version;

	static string Version
	{
		get
		{
			LoadVersion();
			return version;
		}
	}

	/// <summary>
	/// A "Version" text asset, when the build provides one, overrides the built-in number.
	/// </summary>
	public static void LoadVersion()
	{
		if (version != null)
		{
			return;
		}
		TextAsset asset = Resources.Load("Version") as TextAsset;
		version = asset != null ? asset.text.Trim() : defaultVersion;
	}

	void Awake()
	{
		UIText text = GetComponent<UIText>();
		if (text != null)
		{
			text.Text = Version;
		}
	}
}
