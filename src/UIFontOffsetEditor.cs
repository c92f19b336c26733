/*
 * Edits one character's edge offsets. Apply works in two modes: when character differs from the
 * first letter of textMesh, it fills the text with that letter until the first line reaches
 * editWidth and loads its left and right offsets for editing; otherwise it writes the edited
 * arrays back into offsets. Either way the mesh is rebuilt and every textBackgrounds object is
 * sent UpdateMesh.
 */
using UnityEngine;

[ExecuteInEditMode]

[RequireComponent(typeof(MeshRenderer))]
public class UIFontOffsetEditor : MonoBehaviour
{
    MeshRenderer r;

    public UIFontOffsets offsets;
    public TMPro.TextMeshPro textMesh;
    public GameObject[] textBackgrounds;

    public float editWidth = 1500f;
    
    public string character;
    public Vector2[] hOffsetsLeft;
    public Vector2[] hOffsetsRight;

    public Vector4 deltaOffset;

    public void Apply()
    {
        if (textMesh != null)
        {
            if (character.Length > 1)
            {
                character = character.Substring(0, 1);
            }
            if (character.Length > 0)
            {
                if (string.IsNullOrEmpty(textMesh.text) || textMesh.text[0] != character[0])
                {
                    // Starts with 12 copies and appends one at a time; with glyphs 100 units wide,
                    // 12 give 1200 and three more reach 1500.
                    int c = 12;
                    textMesh.text = new string(character[0], c);
                    var info = textMesh.GetTextInfo(textMesh.text);
                    float lastLength = -1f;
                    while (info.lineInfo[0].lineLength < editWidth && info.lineInfo[0].lineLength > lastLength)
                    {
                        lastLength = info.lineInfo[0].lineLength;
                        textMesh.text += character[0];
                        info = textMesh.GetTextInfo(textMesh.text);
                    }
                    if (character.Length > 0 && offsets != null)
                    {
                        // For known characters these are the stored arrays themselves, so
                        // inspector edits change the asset directly even before Apply writes them
                        // back.
                        hOffsetsLeft = offsets.GetOffsets(0, character[0]);
                        hOffsetsRight = offsets.GetOffsets(1, character[0]);
                    }
                    else
                    {
                        hOffsetsLeft = new Vector2[1];
                        hOffsetsLeft[0] = Vector2.zero;
                        hOffsetsRight = new Vector2[1];
                        hOffsetsRight[0] = Vector2.zero;
                    }
                }
                else if (offsets != null)
                {
                    offsets.SetOffset(character[0], hOffsetsLeft, hOffsetsRight);
                }
            }
            textMesh.ForceMeshUpdate();
            UpdateMeshes();
        }
    }

    /// <summary>
    /// Copies into a new array so later edits to the left edge leave the stored offsets of from
    /// untouched.
    /// </summary>
    public void CopyLeft(char to, char from)
    {
        var o = offsets.GetOffsets(0, from);
        hOffsetsLeft = new Vector2[o.Length];
        o.CopyTo(hOffsetsLeft, 0);
    }

    public void CopyRight(char to, char from)
    {
        var o = offsets.GetOffsets(1, from);
        hOffsetsRight = new Vector2[o.Length];
        o.CopyTo(hOffsetsRight, 0);
    }

    void Start()
    {
        UpdateMeshes();
    }

    void UpdateMeshes()
    {
        if (textBackgrounds != null)
        {
            foreach (var t in textBackgrounds)
            {
                // SendMessage with its default options logs an error for an object that has no
                // UpdateMesh method.
                t.SendMessage("UpdateMesh");
            }
        }
    }
}
