using System;
using System.Collections.Generic;
using UnityEngine;

// Update my size to reflect the size of the displayed text.
// Must have a UIFontOffsets which says how big the left and right edges are for arbitrary text.
// Links to a TMPro.TextMeshPro and a UIText.  The UIText is user to all you to change the text.
[ExecuteInEditMode]
[RequireComponent(typeof(EKTextBackground))]
public class EKTextBackgroundLinkToText : MonoBehaviour, UITextBackgroundI
{
  EKTextBackground background;
  public UIFontOffsets offsets;
  public TMPro.TextMeshPro textMesh;
  public UIText uiText;
  public float height;
  UIText registeredUIText;

  // Use this for initialization
  void Awake()
  {
    background = GetComponent<EKTextBackground>();
  }

  void OnEnable()
  {
    if (uiText != null)
    {
      registeredUIText = uiText;
      uiText.onTextChanged += StringChanged;
    }
    StringChanged(string.Empty);
  }

  void OnDisable()
  {
    if (registeredUIText)
    {
      registeredUIText.onTextChanged -= StringChanged;
    }
  }

  public void StringChanged(string newText)
  {
    if (textMesh != null && textMesh.isActiveAndEnabled)
    {
      textMesh.ForceMeshUpdate();
      UpdateMesh();
    }
  }

  public void UpdateMesh()
  {
    if (!offsets)
    {
      return;
    }

    Vector2[] leftVerts;
    Vector2[] rightVerts;

    offsets.GetExtent(textMesh, out leftVerts, out rightVerts);

    Vector2 lastLeft = leftVerts[leftVerts.Length - 1];
    Vector2 lastRight = rightVerts[rightVerts.Length - 1];
    // The backing is at least height × fontSize / 2000 tall, and never shorter than either edge.
    float newMaxH = Mathf.Max(height * textMesh.fontSize / 2000f, lastLeft.y);
    newMaxH = Mathf.Max(newMaxH, lastRight.y);//backing is too small, extend it!
    if (lastLeft.y < newMaxH)
    {
      leftVerts = Extend(newMaxH, leftVerts);
    }
    if (lastRight.y < newMaxH)
    {
      rightVerts = Extend(newMaxH, rightVerts);
    }

    background.leftVerts = leftVerts;
    background.rightVerts = rightVerts;
    background.UpdateMesh();
  }

  /// <summary>
  /// Adds one point at height h to an edge outline.
  /// </summary>
  Vector2[] Extend(float h, Vector2[] vi)
  {
    float hv = textMesh.fontSize / 2000f; // The minimum height
    Vector2[] newArray = new Vector2[vi.Length + 1];
    vi.CopyTo(newArray, 0);

    // A short or nearly flat last segment is extended straight up; a longer one keeps its slope.
    if (vi.Length == 1 || Mathf.Abs(vi[vi.Length - 1].y - vi[vi.Length - 2].y) < 15 * hv)
    {
      newArray[newArray.Length - 1] = vi[vi.Length - 1];
      newArray[newArray.Length - 1].y = h;
    }
    else
    {
      Vector2 startPos = vi[vi.Length - 2];
      Vector2 delta = vi[vi.Length - 1] - startPos;
      // Normalised so the step per unit of Y can be scaled to the target height.
      delta /= delta.y;
      newArray[newArray.Length - 1] = startPos + delta * (h - startPos.y);//linear interpolate
    }
    return newArray;
  }
}
