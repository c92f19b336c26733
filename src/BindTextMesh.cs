/*
 * Shows a value reached by a dotted path on a TextMesh or UI Text on the same object, and can
 * write typed-in text back to that value. The first path segment names a GameObject listed in
 * BindRoot, whose component of the listed type is the starting object. The remaining segments are
 * walked as public instance properties or fields. Every enabled instance registers in a static
 * list so UpdateBinds can refresh them all at once. UpdateToText, NewValue and GetValueAsFloat
 * each walk the path anew rather than caching it.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class BindTextMesh : MonoBehaviour
{
	/// <summary>
	/// Last object reached by UpdateToText's walk. It is null before any walk, when the path is
	/// null, or when no listed object matched.
	/// </summary>
	public System.Object boundValue;
	private TextMesh textMesh;
	private Text uiText;
	public string path;
	public string format = "{0}";
	public string text = string.Empty;
	public bool allowEdit;
	public BindFormatter formatter;

	/// <summary>
	/// Uses whichever text component Start found, preferring the TextMesh. With neither component,
	/// reads return empty text and writes are dropped.
	/// </summary>
	private string CurrentText
	{
		get
		{
			if (textMesh != null)
				return textMesh.text;
			else if (uiText != null)
				return uiText.text;
			else
				return string.Empty;
		}
		set
		{
			if (textMesh != null)
			{
				// Assigns only when the text differs, so an unchanged value does not re-set the
				// component on every refresh.
				if (textMesh.text.CompareTo(value) != 0)
					textMesh.text = value;
			}
			else if (uiText != null)
			{
				if (uiText.text.CompareTo(value) != 0)
					uiText.text = value;
			}
		}
	}

	private void CacheBinding()
	{
	}

	// Use this for initialization
	void Start()
	{
		// The components are looked up here, so an UpdateToText call before Start fills text but
		// leaves the display unchanged.
		textMesh = GetComponent<TextMesh>();
		uiText = GetComponent<Text>();
		UpdateToText();
	}
	void Awake()
	{
	}

	/// <summary>
	/// Shared by all instances. OnEnable and OnDisable keep it limited to the enabled ones.
	/// </summary>
	static public List<BindTextMesh> enabledBinds = new List<BindTextMesh>();

	void OnEnable()
	{
		enabledBinds.Add(this);
	}

	void OnDisable()
	{
		enabledBinds.Remove(this);
	}

	/// <summary>
	/// Nothing in this class refreshes on its own after Start, so displays change only through this
	/// or direct UpdateToText calls.
	/// </summary>
	static public void UpdateBinds()
	{
		foreach (BindTextMesh bind in enabledBinds)
		{
			bind.UpdateToText();
		}
	}

	public void UpdateToText()
	{
		boundValue = null;
		if (path == null)
			return;
		int i = 1;
		string[] parts = path.Split(new char[] { '.' });
		BindRoot root = BindRoot.Instance;
		if (root && parts.Length > 0 && root.bindableObjects != null)
		{
			// Matches the first segment against GameObject names. The first match wins, and
			// entries whose object is destroyed are skipped.
			BindRoot.Bindable bindable = root.bindableObjects.Find((BindRoot.Bindable a) => { return a.gameObject && a.gameObject.name == parts[0]; });
			System.Object o = null;
			Type type = null;
			if (bindable != null)
			{
				type = Type.GetType(bindable.type);
				Component comp = bindable.gameObject.GetComponent(type);
				o = comp;
				i = 1;
				// For path "Player.stats.hp", the walk starts at Player's component, reads stats,
				// then reads hp from the runtime type of stats.
				for (; i < parts.Length; i++)
				{
					PropertyInfo prop = type.GetProperty(parts[i], BindingFlags.Public | BindingFlags.Instance);
					try
					{
						if (prop == null)
						{
							FieldInfo field = type.GetField(parts[i], BindingFlags.Public | BindingFlags.Instance);
							if (field != null)
							{
								o = field.GetValue(Convert.ChangeType(o, type));
								type = o.GetType();
							}
						}
						else
						{
							o = prop.GetValue(Convert.ChangeType(o, type), null);
							type = o.GetType();
						}
					}
					catch (Exception ex)
					{
						// The error is logged and the walk goes on, so later segments are looked
						// up on the last object reached.
						string curPath = string.Empty;
						for (int j = 0; j <= i; j++)
						{
							if (j > 0)
							{
								curPath += ".";
							}
							curPath += parts[j];
						}
						Debug.LogError("When trying to BindText '" + curPath + "' " + ex.Message);
					}
				}
			}
			boundValue = o;
			if (o == null)
			{
				// type stays null only when no entry matched the first segment, and then the text
				// is cleared rather than formatted.
				if (type == null)
					text = string.Empty;
				else
					text = string.Format(format, "null (" + type.ToString() + ")");
			}
			else
			{
				if (formatter)
				{
					// With a formatter, an empty format shows the formatter's result as is.
					if (format != null && format.Length > 0)
						text = string.Format(format, formatter.Format(o));
					else
						text = formatter.Format(o).ToString();
				}
				else
				{
					text = string.Format(format, o);
				}
			}
			CurrentText = text;
		}
		else
		{
			Debug.LogWarning("BindTextMesh.UpdateToText called but no bindable root found");
		}
	}

	/// <summary>
	/// Walks the path like UpdateToText, but also keeps the owner of the last segment. It converts
	/// the text to the runtime type of the current value, writes it, and then refreshes the
	/// display.
	/// </summary>
	public void NewValue(string newText)
	{
		if (path == null)
			return;
		int i = 1;
		string[] parts = path.Split(new char[] { '.' });
		BindRoot root = BindRoot.Instance;
		if (root && parts.Length > 0 && root.bindableObjects != null)
		{
			BindRoot.Bindable bindable = root.bindableObjects.Find((BindRoot.Bindable a) => { return a.gameObject && a.gameObject.name == parts[0]; });
			System.Object o = null, lastObject = null;
			Type type = null;
			PropertyInfo prop = null;
			FieldInfo field = null;
			if (bindable != null)
			{
				type = Type.GetType(bindable.type);
				Component comp = bindable.gameObject.GetComponent(type);
				lastObject = comp;
				o = comp;
				i = 1;
				for (; i < parts.Length; i++)
				{
					// lastObject trails o by one step, so after the loop it is the object that
					// owns prop or field.
					lastObject = o;
					prop = type.GetProperty(parts[i], BindingFlags.Public | BindingFlags.Instance);
					if (prop == null)
					{
						field = type.GetField(parts[i], BindingFlags.Public | BindingFlags.Instance);
						if (field != null)
						{
							o = field.GetValue(Convert.ChangeType(o, type));
							type = o.GetType();
						}
					}
					else
					{
						o = prop.GetValue(Convert.ChangeType(o, type), null);
						type = o.GetType();
					}

				}
			}
			try
			{
				if (prop != null)
					prop.SetValue(lastObject, Convert.ChangeType(newText, type), null);
				else if (field != null)
				{
					System.Object fieldValue = Convert.ChangeType(newText, type);
					field.SetValue(lastObject, fieldValue);
				}
			}
			catch (FormatException ex)
			{
				Debug.LogError("When trying to set '" + path + "' " + ex.Message);
			}
			// Refreshing afterwards shows the value as it was stored after conversion.
			UpdateToText();
		}
	}

	/// <summary>
	/// Walks the path the same way as UpdateToText, but returns the final value as a number.
	/// </summary>
	public float GetValueAsFloat()
	{
		if (path == null)
			return 0;
		int i = 1;
		string[] parts = path.Split(new char[] { '.' });
		BindRoot root = BindRoot.Instance;
		if (root && parts.Length > 0 && root.bindableObjects != null)
		{
			BindRoot.Bindable bindable = root.bindableObjects.Find((BindRoot.Bindable a) => { return a.gameObject && a.gameObject.name == parts[0]; });
			System.Object o = null;
			Type type = null;
			PropertyInfo prop = null;
			FieldInfo field = null;
			if (bindable != null)
			{
				type = Type.GetType(bindable.type);
				o = bindable.gameObject.GetComponent(type);
				i = 1;
				for (; i < parts.Length; i++)
				{
					prop = type.GetProperty(parts[i], BindingFlags.Public | BindingFlags.Instance);
					if (prop == null)
					{
						field = type.GetField(parts[i], BindingFlags.Public | BindingFlags.Instance);
						if (field != null)
						{
							o = field.GetValue(Convert.ChangeType(o, type));
							type = o.GetType();
						}
					}
					else
					{
						o = prop.GetValue(Convert.ChangeType(o, type), null);
						type = o.GetType();
					}

				}
			}
			return (float)Convert.ToDouble(o);
		}
		return 0;
	}
	/// <summary>
	/// Discards the typed text and shows the bound value again, then notifies other components on
	/// this GameObject that editing ended.
	/// </summary>
	private void OnLoseTextInput(string newText)
	{
		UpdateToText();
		gameObject.SendMessage("OnEndEditingText");
	}
}
