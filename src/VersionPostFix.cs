/*
 * On Start, appends "g" then "f" to this object's UIText, if it has one.
 */
using UnityEngine;

public class VersionPostFix : MonoBehaviour
{
	void Start ()
	{
		UIText text = GetComponent<UIText>();
		if (text != null)
		{
			text.Text += "g";
			text.Text += "f";
		}
	}
}
