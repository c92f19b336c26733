/*
 * UIText back end for a world-space TextMeshPro on the same object.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Init registers Create with UIText. A UIText looking for a back end calls Create on its own
/// object and gets null if no TextMeshPro is there; otherwise it gets a wrapper whose Text and
/// Color pass straight to that component.
/// </summary>
public class UITextTextMeshPro : UIText.Backend
{
	TextMeshPro textMesh;

	UITextTextMeshPro(TextMeshPro textMesh)
	{
		this.textMesh = textMesh;
	}

	public static void Init()
	{
		UIText.RegisterBackend(Create);
	}

	static UIText.Backend Create(GameObject obj)
	{
		TextMeshPro found = obj.GetComponent<TextMeshPro>();
		return found != null ? new UITextTextMeshPro(found) : null;
	}

	public override string Text
	{
		get { return textMesh.text; }
		set { textMesh.text = value; }
	}

	public override Color Color
	{
		get { return textMesh.color; }
		set { textMesh.color = value; }
	}
}
