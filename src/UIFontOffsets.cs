/*
 * Stores, per character, point lists for its left and right outline and turns them into the edges
 * of a text line. The serialized list holds the data, and OnEnable rebuilds from it a char-keyed
 * dictionary that GetOffsets and SetOffset use. GetExtent takes the first glyph and the last
 * visible glyph of a TextMeshPro's first line, scales each character's stored points by font size
 * over 1000, moves them to the glyph corners and grows a Rect around all points.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using TMPro;

[Serializable]
public class UIFontOffsets : RenrivanObject<UIFontOffsets>
{
    [Serializable]
    private class CharOffset
    {
        public Int32 character;
        public Vector2[] lOffsets;
        public Vector2[] rOffsets;
        public CharOffset(char c, Vector2[] l, Vector2[] r)
        {
            character = c;
            lOffsets = l;
            rOffsets = r;
        }
    }
    [SerializeField]
    List<CharOffset> offsets = new List<CharOffset>();
    /// <summary>
    /// Unity does not serialize it, so it must be rebuilt from offsets; a character listed twice
    /// makes Add throw.
    /// </summary>
    Dictionary<char, CharOffset> offsetsByChar = new Dictionary<char, CharOffset>();

    public Vector4 meshMargin;
	
	void OnEnable()
    {
        offsetsByChar.Clear();
        for (int i = 0; i < offsets.Count; ++i)
        {
            offsetsByChar.Add((char)offsets[i].character, offsets[i]);
        }
    }

    /// <summary>
    /// An index of 0 gives the left points and any other value the right points; an unknown
    /// character gets a new single zero point, and a known one gets its stored array.
    /// </summary>
    public Vector2[] GetOffsets(int i, char c)
    {
        CharOffset o;
        if (offsetsByChar.ContainsKey(c))
        {
            o = offsetsByChar[c];
            if (i == 0)
            {
                return o.lOffsets;
            }
            else
            {
                return o.rOffsets;
            }
        }
        else
        {
            return new Vector2[] { Vector2.zero };
        }
    }

    public void SetOffset(char c, Vector2[] lOffsets, Vector2[] rOffsets)
    {
        if (offsetsByChar.ContainsKey(c))
        {
            offsetsByChar[c].lOffsets = lOffsets;
            offsetsByChar[c].rOffsets = rOffsets;
        }
        else
        {
            // New entries go into both collections so they are also kept in the serialized list.
            CharOffset o = new CharOffset(c, lOffsets, rOffsets);
            offsetsByChar.Add(c, o);
            offsets.Add(o);
        }
    }

    public TMP_TextInfo GetExtentOffsets(TextMeshPro textMesh, out Vector2 left, out Vector2 right, out float scale, out char firstChar, out char lastChar)
    {
        if (textMesh != null && textMesh.text.Length >= 1)
        {
            var info = textMesh.textInfo;
            if ((info != null) && (info.characterInfo != null) && (info.characterCount > 0) && (info.lineCount > 0))
            {
                firstChar = RemoveAccent(info.characterInfo[info.lineInfo[0].firstCharacterIndex].character);
                left = info.characterInfo[info.lineInfo[0].firstCharacterIndex].bottomLeft;
                int r = info.lineInfo[0].lastCharacterIndex;
                // Steps back over invisible glyphs such as a trailing space but never past the
                // first one: for "Hi " it stops on 'i'.
                while (r > info.lineInfo[0].firstCharacterIndex && !info.characterInfo[r].isVisible)
                {
                    --r;
                }
                lastChar = RemoveAccent(info.characterInfo[r].character);
                right = info.characterInfo[r].topRight;
                // Example: fontSize 10 gives 0.01, so a meshMargin.x of 50 moves left.x by 0.5.
                scale = textMesh.fontSize / 1000f;
                left.x += meshMargin.x * scale;
                left.y += meshMargin.y * scale;
                right.x += meshMargin.z * scale;
                // The right point takes its y from the last glyph's bottom, not its top, plus the
                // same margin as the left.
                right.y = info.characterInfo[r].bottomLeft.y + meshMargin.y * scale;
                return info;
            }
        }

        left = Vector2.zero;
        right = Vector2.zero;
        scale = 0f;
        lastChar = '\0';
        firstChar = '\0';
        return null;
    }

    static char RemoveAccent(char txt)
    {
        // Canonical decomposition splits a letter such as é into e and a combining mark, so
        // accented letters reuse their base letter's offsets.
        string strFormD = txt.ToString().Normalize(System.Text.NormalizationForm.FormD);
        char ch = strFormD[0];
        return ch;
    }

    public Rect GetExtent(TextMeshPro textMesh, out Vector2[] left, out Vector2[] right)
    {
        Vector2 leftChar;
        Vector2 rightChar;
        float scale;
        char firstChar;
        char lastChar;
        TMP_TextInfo info = GetExtentOffsets(textMesh, out leftChar, out rightChar, out scale, out firstChar, out lastChar);
        // Starts as the zero rect at the origin and only grows, so the result always contains
        // (0,0).
        Rect result = new Rect();
        if (info != null)
        {
            Vector2[] edge = GetOffsets(0, firstChar);
            left = MoveAndScaleEdge(ref result, leftChar, scale, edge);
            edge = GetOffsets(1, lastChar);
            right = MoveAndScaleEdge(ref result, rightChar, scale, edge);
            return result;
        }
        left = new Vector2[1] { Vector2.zero };
        right = new Vector2[1] { Vector2.zero };
        return result;
    }

    public static Vector2[] MoveAndScaleEdge(ref Rect result, Vector2 moveBy, float scale, Vector2[] edge)
    {
        Vector2[] res = new Vector2[edge.Length];
        for (int j = 0; j < res.Length; ++j)
        {
            // Example: edge point (10,-5), scale 0.01 and moveBy (2,1) give (2.1,0.95).
            res[j] = edge[j] * scale + moveBy;
            if (res[j].x < result.xMin) result.xMin = res[j].x;
            if (res[j].x > result.xMax) result.xMax = res[j].x;
            if (res[j].y < result.yMin) result.yMin = res[j].y;
            if (res[j].y > result.yMax) result.yMax = res[j].y;
        }
        return res;
    }
}
