/*
 * The game's strings by key. English is the only language: it is read once, on first use, from
 * Resources/Language.txt beside the built assembly, one "Key=Text" a line. Blank lines and lines
 * starting with # are skipped, and "\n" in a text stands for a line break. A key that is missing
 * gives the key itself, so the screen shows what is missing, with one warning per key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Language
{
	const string fileName = "Language.txt";

	static Dictionary<string, string> strings;
	static HashSet<string> warned = new HashSet<string>();

	public static string Get(string key)
	{
		if (key == null)
		{
			return string.Empty;
		}
		Load();
		string text;
		if (strings.TryGetValue(key, out text))
		{
			return text;
		}
		if (warned.Add(key))
		{
			Debug.LogWarning("Language: no text for key " + key);
		}
		return key;
	}

	public static bool Has(string key)
	{
		if (key == null)
		{
			return false;
		}
		Load();
		return strings.ContainsKey(key);
	}

	static void Load()
	{
		if (strings != null)
		{
			return;
		}
		strings = new Dictionary<string, string>();
		string path = FindFile();
		if (path == null)
		{
			Debug.LogWarning("Language: " + fileName + " not found; keys are shown as they are");
			return;
		}
		foreach (string line in File.ReadAllLines(path))
		{
			if (line.Length == 0 || line[0] == '#')
			{
				continue;
			}
			// Only the first = splits, so a text may hold = itself.
			int split = line.IndexOf('=');
			if (split <= 0)
			{
				continue;
			}
			strings[line.Substring(0, split).Trim()] = line.Substring(split + 1).Replace("\\n", "\n");
		}
	}

	/// <summary>
	/// Looks beside the assembly first, then in the start folder, so both the game and the tests
	/// find the copy their build put next to them.
	/// </summary>
	static string FindFile()
	{
		string[] folders = { Path.GetDirectoryName(typeof(Language).Assembly.Location), AppContext.BaseDirectory };
		foreach (string folder in folders)
		{
			if (string.IsNullOrEmpty(folder))
			{
				continue;
			}
			string path = Path.Combine(folder, "Resources", fileName);
			if (File.Exists(path))
			{
				return path;
			}
		}
		return null;
	}
}
