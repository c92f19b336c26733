/*
 * Extension helpers that clamp ints and floats to an inclusive range, copy a color with a new
 * alpha, and build slash-separated paths of object names through the transform hierarchy.
 */
using UnityEngine;

public static class Extensions
{
    /// <summary>
    /// Either bound is returned once value reaches or passes it, so Clamp(15, 0, 10) gives 10 and
    /// Clamp(-3, 0, 10) gives 0.
    /// </summary>
    public static int Clamp(this int value, int inclusiveMinimum, int inclusiveMaximum)
    {
        if (value <= inclusiveMinimum) { return inclusiveMinimum; }
        if (value >= inclusiveMaximum) { return inclusiveMaximum; }
        return value;
    }

    public static float Clamp(this float value, float inclusiveMinimum, float inclusiveMaximum)
    {
        if (value <= inclusiveMinimum) { return inclusiveMinimum; }
        if (value >= inclusiveMaximum) { return inclusiveMaximum; }
        return value;
    }

    public static Color ReplaceAlpha(this Color c, float a)
    {
        c.a = a;
        return c;
    }

    public static string Path(this GameObject obj, GameObject relativeTo)
    {
        return Path(obj.transform, relativeTo.transform);
    }

    public static string Path(this GameObject obj)
    {
        return Path(obj.transform, null);
    }

    public static string Path(this Component comp)
    {
        return Path(comp.transform, null);
    }

    /// <summary>
    /// Walks up the parents, putting each name in front, and stops below relativeTo or at the root;
    /// for A/B/C, C gives "A/B/C", or "B/C" relative to A.
    /// </summary>
    public static string Path(this Transform t, Transform relativeTo)
    {
        if (t == relativeTo) { return string.Empty; }
        var path = t.name;
        while (t.parent != null && t.parent != relativeTo)
        {
            t = t.parent;
            path = t.name + "/" + path;
        }
        return path;
    }
}
