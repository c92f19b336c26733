/*
 * Builds a vertex-colored background mesh around a shape given by left and right edge polylines.
 * UpdateMesh writes three parts into one vertex and index buffer: a triangle fan filling the
 * shape, side strips from the edge vertices to offset points taken from distOffset, and band quads
 * that project the bottom edges to each Section's pos. It then sets the bounds and baseCenter and
 * raises onMeshUpdated. CreateMesh runs on enable and provides the filter, renderer and mesh.
 * GetHCenterAtY repeats the edge walk to find a horizontal center without touching the mesh.
 */
using System;
using UnityEngine;

// A "bounding box" type background that tightly fits a shape defined by keypoints and creates a background mesh for it.
// If the shape is complicated, build an array of these and line them up like sections.
[ExecuteInEditMode]
public class EKTextBackground : MonoBehaviour
{
  // Verticies from bottom to top with nonzero y value!
  public Vector2[] leftVerts;
  public Vector2[] rightVerts;

  // "Keypoints" of how to fade from inside to outside of background.
  public Color32[] colors;
  /// <summary>
  /// Section i (from 1) sets band i's far y, while the band's color comes from entry i - 1, so the
  /// first pos and the last color are never read.
  /// </summary>
  public Section[] horizontalSections;
  /// <summary>
  /// Matched by index to edge vertices. x is mirrored per side (added to leftVerts[0].x, subtracted
  /// from rightVerts[0].x), y is used as given, and entry 0's y becomes baseCenter.y.
  /// </summary>
  public Vector2[] distOffset;
  public Action onMeshUpdated;

  //After using this background to create a mesh, use this point as the Center of your object (e.g. where its anchor is)
  [NonSerialized]
  public Vector2 baseCenter;

  Mesh mesh;
  MeshRenderer meshRenderer;

  int[] indices;
  Color32[] colors32;
  Vector3[] vertices;
  public Vector2[][] endVerts = new Vector2[2][];

  private Bounds bounds = new Bounds();

  void OnEnable()
  {
    CreateMesh();
  }

  /// <summary>
  /// Reuses an existing sharedMesh, so re-enabling does not allocate a new mesh.
  /// </summary>
  protected void CreateMesh()
  {
    MeshFilter filter = gameObject.GetComponent<MeshFilter>();
    if (!filter)
    {
      gameObject.AddComponent<MeshFilter>();
      filter = gameObject.GetComponent<MeshFilter>();
    }
    if (filter.sharedMesh == null)
    {
      mesh = new Mesh();
      mesh.hideFlags = HideFlags.DontSave; //keep from getting blown away if we repackage
      mesh.name = name;
      filter.sharedMesh = mesh;
    }
    else
    {
      mesh = filter.sharedMesh;
    }

    meshRenderer = gameObject.GetComponent<MeshRenderer>();
    if (meshRenderer == null)
    {
      gameObject.AddComponent<MeshRenderer>();
      meshRenderer = gameObject.GetComponent<MeshRenderer>();
    }

    UpdateMesh();
  }

  public void UpdateMesh()
  {
    if (mesh == null)
    {
      return;
    }

    // Leaves the mesh untouched unless there are at least two sections, two vertices per edge, and
    // at least one color and one offset.
    if (horizontalSections == null || horizontalSections.Length < 2 || leftVerts.Length <= 1 || rightVerts.Length <= 1 || colors.Length == 0 || distOffset.Length == 0)
    {
      return;
    }

    endVerts[0] = leftVerts;
    endVerts[1] = rightVerts;

    // A side's strip count follows the longer of its edge and distOffset; the clamped lookups
    // below repeat the last entry of any shorter array.
    int leftLen = Math.Max(leftVerts.Length, distOffset.Length);
    int rightLen = Math.Max(rightVerts.Length, distOffset.Length);
    int topLen = horizontalSections.Length;
    int quadGridCount = leftVerts.Length + rightVerts.Length;
    // These are upper bounds: each side and the band stack use one quad slot fewer than counted,
    // so six index triples are never written. They stay 0 and collapse into degenerate triangles.
    int numVert = (leftLen + rightLen + topLen) * 4 + (quadGridCount + 1);
    int numTri = (leftLen + rightLen + topLen) * 2 + quadGridCount;

    if (vertices == null || vertices.Length != numVert)
    {
      vertices = new Vector3[numVert];
      colors32 = new Color32[numVert];
    }
    if (indices == null || indices.Length != numTri * 3)
    {
      indices = new int[numTri * 3];
    }

    int v = 0;
    int t = 0;

    float minX = 0;
    float maxX = 0;
    float maxY = Mathf.Max(endVerts[0][0].y, endVerts[1][0].y);

    float baseY = distOffset[0].y;
    Color32 currentColor = colors[colors.Length - 1];
    int middle = v;
    // The fan center averages the bottom and top vertex of each edge. The fan runs from
    // rightVerts[0] to leftVerts[0], up the left edge, across the top and down the right edge,
    // closing at rightVerts[0], all in the innermost color.
    vertices[v] = (leftVerts[0] + rightVerts[0] + leftVerts[leftVerts.Length - 1] + rightVerts[rightVerts.Length - 1]) / 4;
    colors32[v++] = currentColor;
    vertices[v] = rightVerts[0];
    colors32[v++] = currentColor;
    for (int lIndex = 0; lIndex < leftVerts.Length; lIndex++)
    {
      vertices[v] = leftVerts[lIndex];
      colors32[v++] = currentColor;
      indices[t++] = middle;
      indices[t++] = v - 2;
      indices[t++] = v - 1;
    }
    for (int rIndex = rightVerts.Length - 1; rIndex >= 0; rIndex--)
    {
      vertices[v] = rightVerts[rIndex];
      colors32[v++] = currentColor;
      indices[t++] = middle;
      indices[t++] = v - 2;
      indices[t++] = v - 1;
    }

    Vector2 lvStart = Vector2.zero;
    Vector2 loStart = Vector2.zero;

    for (int side = 0; side < 2; side++)
    {
      int len = leftLen;
      if (side != 0)
      {
        len = rightLen;
      }
      Vector2[] edgeVerts = endVerts[side];

      // If its dropping off the page, split the displacement based on direction of vert
      for (int lIndex = len - 1; lIndex >= 0; lIndex--)
      {
        currentColor = colors[lIndex < colors.Length ? lIndex : colors.Length - 1];
        Vector2 newLv = edgeVerts[lIndex < edgeVerts.Length ? lIndex : edgeVerts.Length - 1];
        Vector2 newLo = distOffset[lIndex < distOffset.Length ? lIndex : distOffset.Length - 1];

        if (side == 0) //left
        {
          newLo.x = endVerts[0][0].x + newLo.x;
          // minX and maxX start at 0 and widen only with the previous step's edge vertex, so the
          // local origin always lies within the range that baseCenter.x halves.
          minX = Mathf.Min(minX, lvStart.x);
        }
        else //right
        {
          newLo.x = endVerts[1][0].x - newLo.x;
          maxX = Mathf.Max(maxX, lvStart.x);
        }

        maxY = Mathf.Max(maxY, lvStart.y);

        // The first step of each side only seeds lvStart and loStart. Each later step emits one
        // quad between consecutive edge vertices and their offset points in the single color
        // colors[lIndex], so the fade changes in steps.
        if (lIndex < len - 1)
        {
          vertices[v] = lvStart; colors32[v++] = currentColor;
          vertices[v] = newLv; colors32[v++] = currentColor;
          vertices[v] = loStart; colors32[v++] = currentColor;
          vertices[v] = newLo; colors32[v++] = currentColor;
          indices[t++] = v - 4; indices[t++] = v - 3; indices[t++] = v - 2;
          indices[t++] = v - 2; indices[t++] = v - 3; indices[t++] = v - 1;
        }
        lvStart = newLv;
        loStart = newLo;
      }
    }

    baseCenter.x = (minX + maxX) / 2f;
    minX = Mathf.Min(minX, endVerts[0][0].x);
    maxX = Mathf.Max(maxX, endVerts[1][0].x);

    Vector3 startPosL = endVerts[0][0];
    Vector3 startPosR = endVerts[1][0];
    Vector3 endPosL = startPosL;
    Vector3 endPosR = startPosR;
    // This is the direction from each bottom edge vertex to its base offset point, scaled so that
    // y is 1. distOffset[0].y must therefore differ from the bottom vertices' y. Example:
    // leftVerts[0] = (-1, 0.5) and distOffset[0] = (0.2, 0) give (0.2, -0.5), scaled to (-0.4, 1).
    Vector3 baseDelta = distOffset[0];
    baseDelta.x = endVerts[0][0].x + baseDelta.x;
    Vector3 baseDeltaR = distOffset[0];
    baseDeltaR.x = endVerts[1][0].x - baseDeltaR.x;

    baseDelta -= endPosL;
    baseDeltaR -= endPosR;
    baseDelta /= baseDelta.y;
    baseDeltaR /= baseDeltaR.y;
    // for each section; first is not used
    for (int i = 1; i < horizontalSections.Length; i++)
    {
      currentColor = horizontalSections[i - 1].color;
      float targetY = horizontalSections[i].pos;
      // Projects from the fixed bottom vertex to the section's y. With the example above and pos
      // -0.5, this gives (-1, 0.5) + (-0.4, 1) * (-1) = (-0.6, -0.5).
      Vector3 endPos = endPosL + baseDelta * (targetY - endPosL.y);
      Vector3 endPosR2 = endPosR + baseDeltaR * (targetY - endPosR.y);

      vertices[v] = startPosL; colors32[v++] = currentColor;
      vertices[v] = startPosR; colors32[v++] = currentColor;
      vertices[v] = endPos; colors32[v++] = currentColor;
      vertices[v] = endPosR2; colors32[v++] = currentColor;

      indices[t++] = v - 4;
      indices[t++] = v - 3;
      indices[t++] = v - 2;
      indices[t++] = v - 2;
      indices[t++] = v - 3;
      indices[t++] = v - 1;

      startPosL = endPos;
      startPosR = endPosR2;
    }

    // Clearing first lets the vertex count change without the old triangles indexing past the new
    // array.
    mesh.Clear();
    mesh.vertices = vertices;
    mesh.colors32 = colors32;
    mesh.SetTriangles(indices, 0);

    //mesh might be disabled
    meshRenderer.enabled = true;

    baseCenter.y = baseY;
    bounds.extents = new Vector3(Mathf.Abs(maxX - minX) / 2f, Mathf.Abs((maxY - baseY)) / 2f, 1);
    bounds.center = new Vector3((maxX + minX) / 2f, (baseY + maxY) / 2f, 0);
    mesh.bounds = bounds;
    if (onMeshUpdated != null)
    {
      onMeshUpdated();
    }
  }

  // Get the center of this object(at the bottom of the mesh) at the given YPos(a world position)
  public float GetHCenterAtY(float yWorldPos)
  {
    if (horizontalSections == null || horizontalSections.Length < 2 || leftVerts.Length <= 1 || rightVerts.Length <= 1 || colors.Length == 0 || distOffset.Length == 0)
    {
      return 0;
    }

    // figure out what the line looks like
    float localY = transform.InverseTransformPoint(new Vector3(0, yWorldPos, 0)).y;

    float minX = 0;
    float maxX = 0;

    endVerts[0] = leftVerts;
    endVerts[1] = rightVerts;

    int leftLen = Math.Max(leftVerts.Length, distOffset.Length);
    int rightLen = Math.Max(rightVerts.Length, distOffset.Length);
    for (int side = 0; side < 2; side++)
    {
      int len = leftLen;
      if (side != 0)
      {
        len = rightLen;
      }
      Vector2[] edgeVerts = endVerts[side];

      // If its dropping off the page, split the displacement based on direction of vert
      for (int lIndex = len - 1; lIndex >= 0; lIndex--)
      {
        Vector2 newLv = edgeVerts[lIndex < edgeVerts.Length ? lIndex : edgeVerts.Length - 1];
        Vector2 newLo = distOffset[lIndex < distOffset.Length ? lIndex : distOffset.Length - 1];

        if (side == 0) //left
        {
          newLo.x = endVerts[0][0].x + newLo.x;
        }
        else //right
        {
          newLo.x = endVerts[1][0].x - newLo.x;
        }

        // Evaluates the line through the offset point and the edge vertex at localY. With offset
        // (-0.8, 0), vertex (-1, 0.5) and localY -0.5, the ratio is -0.4 and targetX is -0.8 + 0.2
        // = -0.6.
        Vector2 delta = newLv - newLo;
        float ratio = delta.x / delta.y;
        ratio *= localY - newLo.y;
        float targetX = newLo.x + ratio;

        if (side == 0) //left
        {
          // The leftmost crossing on the left and the rightmost on the right, both starting from
          // 0, give the midpoint returned in world x.
          minX = Mathf.Min(minX, targetX);
        }
        else //right
        {
          maxX = Mathf.Max(maxX, targetX);
        }
      }
    }

    return transform.TransformPoint(new Vector3((minX + maxX) / 2, localY, 0)).x;
  }

  // Quads that indicate the sections of the stack
  [Serializable]
  public class Section
  {
    public float pos;
    public Color32 color;
  }
}
