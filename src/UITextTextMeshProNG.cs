/*
 * UIText back end for a TextMeshProUGUI (the canvas, "new GUI", TextMeshPro) on the same object.
 */
using TMPro;
using UnityEngine;

public class UITextTextMeshProNG : UIText.Backend
{
	TextMeshProUGUI textMesh;

	UITextTextMeshProNG(TextMeshProUGUI textMesh)
	{
		this.textMesh = textMesh;
	}

	public static void Init()
	{
		UIText.RegisterBackend(Create);
	}

	static UIText.Backend Create(GameObject obj)
	{
		TextMeshProUGUI found = obj.GetComponent<TextMeshProUGUI>();
		return found != null ? new UITextTextMeshProNG(found) : null;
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
