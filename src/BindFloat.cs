/*
 * Wraps a path-bound numeric member as a tree item that remembers a reference value and shows the
 * live value next to it when the two differ.
 */
using System;
using UnityEngine;

public class BindFloat : BindItem
{
	public float min, max;
	public float reference;
	private BindFloat(Bind bind, float min, float max, string label)
		: base(label)
	{
		this.bind = bind;
		this.min = min;
		this.max = max;
	}
	/// <summary>
	/// Returns null when the path cannot be bound. The label defaults to the last path segment, so
	/// "Player.speed" gives "speed". The reference is read before saved data is applied, and
	/// UpdateFromDict may then replace both the value and the reference.
	/// </summary>
	public static BindFloat Create<T>(float min, float max, T o, string path, string label = "", bool overwriteSavedData = false)
	{
		BindFloat ret = null;
		Bind bind = Bind.Create(o, typeof(T), path);
		if (bind != null)
		{
			if (label == null || label.Length == 0)
				label = path.Substring(path.LastIndexOf('.') + 1);
			ret = new BindFloat(bind, min, max, label);
			ret.reference = bind.GetValueAsFloat();
			ret.overwriteSavedData = overwriteSavedData;
			if (!overwriteSavedData)
				ret.UpdateFromDict();
		}
		return ret;
	}
	public override string GetValueText()
	{
		if (bind == null)
			return string.Empty;
		float val = bind.GetValueAsFloat();
		// This is an exact float comparison. A differing value is shown with two decimals, with
		// the reference in red rich-text markup.
		if (val != reference)
			return string.Format("{0:0.00} / <color=#ff0000>{1:0.00}</color>", val, reference);
		else
			return string.Format("{0}", val);
	}
	public override void SetReference(object o)
	{
		if (o != null)
			reference = (float)Convert.ToDouble(o);
		else
			reference = 0f;
	}
}
