// Stand-in for TMPro.TMP_Text (TextMeshPro): text, size and a plain one-line-per-newline layout of its characters.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Text : MaskableGraphic
	{
		string textValue = "";
		TMP_TextInfo info;
		string infoText;
		float infoSize;

		public float fontSize = 36f;
		public float fontSizeMax = 72f;
		public bool enableAutoSizing;

		public string text
		{
			get { return textValue; }
			set { textValue = value ?? ""; }
		}

		// Laid out again whenever the text or size changed since the last look.
		public TMP_TextInfo textInfo
		{
			get
			{
				if (info == null || infoText != textValue || infoSize != fontSize)
					ForceMeshUpdate();
				return info;
			}
		}

		// Height of a line in local units; a world-space text (TextMeshPro) is a tenth of a canvas one.
		internal virtual float LineHeight
		{
			get { return fontSize; }
		}

		// Each character advances half a line height; a newline starts the next line below.
		public void ForceMeshUpdate()
		{
			infoText = textValue;
			infoSize = fontSize;
			info = new TMP_TextInfo();
			int count = textValue.Length;
			info.characterCount = count;
			info.characterInfo = new TMP_CharacterInfo[count];
			float h = LineHeight;
			float advance = h * 0.5f;
			int line = 0;
			int lineStart = 0;
			float x = 0f;
			List<TMP_LineInfo> lines = new List<TMP_LineInfo>();
			for (int i = 0; i < count; i++)
			{
				char c = textValue[i];
				float top = -line * h;
				TMP_CharacterInfo ci = new TMP_CharacterInfo();
				ci.character = c;
				ci.isVisible = !char.IsWhiteSpace(c);
				ci.bottomLeft = new Vector3(x, top - h, 0f);
				ci.topLeft = new Vector3(x, top, 0f);
				ci.topRight = new Vector3(x + advance, top, 0f);
				ci.bottomRight = new Vector3(x + advance, top - h, 0f);
				info.characterInfo[i] = ci;
				x += c == '\n' ? 0f : advance;
				if (c == '\n')
				{
					lines.Add(new TMP_LineInfo { firstCharacterIndex = lineStart, lastCharacterIndex = i, lineLength = x });
					line++;
					lineStart = i + 1;
					x = 0f;
				}
			}
			if (lineStart < count || count == 0)
				lines.Add(new TMP_LineInfo { firstCharacterIndex = lineStart, lastCharacterIndex = count - 1, lineLength = x });
			info.lineInfo = lines.ToArray();
			info.lineCount = count > 0 ? info.lineInfo.Length : 0;
		}

		public TMP_TextInfo GetTextInfo(string text)
		{
			this.text = text;
			ForceMeshUpdate();
			return info;
		}
	}
}
