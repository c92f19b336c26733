/*
 * UIText back end for a uGUI Text on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Init hands Create to UIText, which ignores repeat registrations. Create returns null unless the
/// object has a uGUI Text; otherwise it returns a wrapper that forwards reads and writes of Text
/// and Color to it.
/// </summary>
public class UITextUGUI : UIText.Backend
{
	Text uguiText;

	UITextUGUI(Text uguiText)
	{
		this.uguiText = uguiText;
	}

	public static void Init()
	{
		UIText.RegisterBackend(Create);
	}

	static UIText.Backend Create(GameObject obj)
	{
		Text found = obj.GetComponent<Text>();
		return found != null ? new UITextUGUI(found) : null;
	}

	public override string Text
	{
		get { return uguiText.text; }
		set { uguiText.text = value; }
	}

	public override Color Color
	{
		get { return uguiText.color; }
		set { uguiText.color = value; }
	}
}
