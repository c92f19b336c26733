/*
 * Keeps a tree of labelled bind entries under a static root, plus a static dictionary of saved
 * values keyed by slash-joined label paths. Load, run once by the static constructor, fills the
 * dictionary from stored preferences and pushes the values into the tree. AddChild applies any
 * saved value to each new item. Save walks the tree to refresh the dictionary and writes it back
 * as JSON, and onChangeList is invoked after adds and loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BindItem
{
	/// <summary>
	/// The root's label is empty, so it adds nothing to any path.
	/// </summary>
	public static BindItem root = new BindItem(string.Empty);

	public static Action onChangeList = null;
	public List<BindItem> children;
	public string label;
	public Bind bind;
	protected bool overwriteSavedData;
	private BindItem parent;

	/// <summary>
	/// Keys look like "Player/speed". Entries remain after their items are removed, and Save writes
	/// them out again.
	/// </summary>
	private static Dictionary<string, object> dict = new Dictionary<string, object>();

	public BindItem(string label)
	{
		this.label = label;
	}
	static BindItem()
	{
		Load();
	}
	public void AddChild(BindItem item)
	{
		item.parent = this;
		if (children == null)
			children = new List<BindItem>();
		children.Add(item);
		item.UpdateFromDict();
		if (onChangeList != null)
			onChangeList();
	}
	public void RemoveChild(BindItem item)
	{
		if (children != null && children.Contains(item))
		{
			children.Remove(item);
			if (children.Count == 0)
				children = null;
		}
		else
		{
			Debug.LogError("Tried to remove " + item.label + " but does not exist");
		}
	}
	public void Clear()
	{
		if (children != null)
		{
			children.Clear();
			children = null;
		}
	}
	public virtual string GetValueText()
	{
		return string.Empty;
	}
	private string GetPath()
	{
		string path = label;
		BindItem checkItem = parent;
		// Stops at the first empty label, so the root never contributes. An item "speed" under
		// "Player" under the root gives "Player/speed".
		while (checkItem != null && checkItem.label.Length > 0)
		{
			path = checkItem.label + "/" + path;
			checkItem = checkItem.parent;
		}
		return path;
	}
	public static void Save()
	{
		root.Save(string.Empty);
		string text = RenrivanMiniJSON.Serialize(dict);
		TDPlayerPrefs.SetString("BindItems", text, TDPlayerPrefsSyncType.MostRecent);
	}
	private void Save(string path)
	{
		// Because path already carries the ancestors' labels, the keys built here match those from
		// GetPath.
		if (bind != null)
			dict[path + label] = bind.GetValue();
		if (label.Length > 0)
			path = path + label + "/";
		if (children != null)
		{
			foreach (BindItem item in children)
			{
				item.Save(path);
			}
		}
	}
	public static void Load()
	{
		object json = RenrivanMiniJSON.Deserialize(TDPlayerPrefs.GetString("BindItems", "{}"));
		Dictionary<string, object> loadedItemDictionary = json as Dictionary<string, object>;
		// Anything that does not deserialize to a dictionary clears the saved values instead.
		if (loadedItemDictionary != null)
			dict = loadedItemDictionary;
		else
			dict.Clear();
		root.UpdateFromDict();
		if (onChangeList != null)
			onChangeList();
	}
	virtual public void SetReference(System.Object o)
	{
	}
	public void UpdateFromDict()
	{
		if (label != null && bind != null && !overwriteSavedData)
		{
			string path = GetPath();
			if (dict.ContainsKey(path))
			{
				object val = dict[path];
				// The saved value also becomes the reference, so a BindFloat shows it as
				// unchanged.
				bind.SetValue(val);
				SetReference(val);
			}
		}
		if (children != null)
		{
			foreach (BindItem item in children)
			{
				item.UpdateFromDict();
			}
		}
	}
}
