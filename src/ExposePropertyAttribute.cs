/*
 * Attribute for properties only, carrying editing options: a minimum, named float choices, integer
 * or mask editing, read-only, a serialized property name, an interface type, a custom editor and
 * labels.
 */
using UnityEngine;
using System;

[AttributeUsage( AttributeTargets.Property )]
public class ExposePropertyAttribute : Attribute {

    public float minValue = float.MinValue;
    public float[] floatValues;
    public string[] floatNames;
    public bool editAsInt = false;
    public bool enumAsMask = false;
    public bool readOnly = false;
    public string serializedPropertyName;
    public Type interfaceType;
    public string customEditor;

    private string[] labels;

    public string[] Labels {
        get {
            return labels;
        }
        set {
            labels = value;
        }
    }
}
