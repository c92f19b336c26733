/*
 * A text label that game code writes through one interface, whatever draws it: a TextMeshPro, a
 * TextMeshProUGUI or a uGUI Text on the same object. Each back end registers a factory once
 * (FESplash.Awake calls their Init), and a UIText asks the factories in turn for one that can
 * drive a component beside it. The text and colour are also kept here, so a label with no back end
 * (a blank placeholder) still reads back what was set. Every change of text raises onTextChanged,
 * which backgrounds, embeds and sub-titles use to follow the text's size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIText : MonoBehaviour
{
	/// <summary>
	/// What a back end does for a UIText: show a string in a colour.
	/// </summary>
	public abstract class Backend
	{
		public abstract string Text { get; set; }
		public abstract Color Color { get; set; }
	}

	/// <summary>
	/// Factories in registration order; each returns null when the object has no component it
	/// can drive.
	/// </summary>
	static List<Func<GameObject, Backend>> factories = new List<Func<GameObject, Backend>>();

	/// <summary>
	/// Raised with the new text after every change, and again by UpdateText(true).
	/// </summary>
	public Action<string> onTextChanged;

	Backend backend;
	string text;
	Color color = Color.white;

	/// <summary>
	/// Registering the same factory twice is ignored, so Init may run on every splash.
	/// </summary>
	public static void RegisterBackend(Func<GameObject, Backend> factory)
	{
		if (!factories.Contains(factory))
		{
			factories.Add(factory);
		}
	}

	void Awake()
	{
		FindBackend();
	}

	public string Text
	{
		get
		{
			if (backend == null)
			{
				FindBackend();
			}
			return text ?? string.Empty;
		}
		set
		{
			if (backend == null)
			{
				FindBackend();
			}
			string newText = value ?? string.Empty;
			if (newText == text)
			{
				return;
			}
			text = newText;
			if (backend != null)
			{
				backend.Text = text;
			}
			if (onTextChanged != null)
			{
				onTextChanged(text);
			}
		}
	}

	public Color Color
	{
		get
		{
			if (backend == null)
			{
				FindBackend();
			}
			return color;
		}
		set
		{
			if (backend == null)
			{
				FindBackend();
			}
			color = value;
			if (backend != null)
			{
				backend.Color = value;
			}
		}
	}

	/// <summary>
	/// Pushes the held text and colour to the back end again. Without force this only happens
	/// when the back end shows something else; with force the text is always pushed and
	/// onTextChanged raised, so listeners re-measure even if nothing changed.
	/// </summary>
	public void UpdateText(bool force)
	{
		if (backend == null)
		{
			FindBackend();
		}
		if (backend != null && (force || backend.Text != Text))
		{
			backend.Text = Text;
			backend.Color = color;
		}
		if (force && onTextChanged != null)
		{
			onTextChanged(Text);
		}
	}

	/// <summary>
	/// Looks for a back end until one is found, so a text component added after the UIText is
	/// still picked up. The first one found gives the starting text and colour, as set in the
	/// scene, unless game code has already set them.
	/// </summary>
	void FindBackend()
	{
		for (int i = 0; i < factories.Count && backend == null; ++i)
		{
			backend = factories[i](gameObject);
		}
		if (backend == null)
		{
			return;
		}
		if (text == null)
		{
			text = backend.Text ?? string.Empty;
			color = backend.Color;
		}
		else
		{
			backend.Text = text;
			backend.Color = color;
		}
	}
}
