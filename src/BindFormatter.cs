/*
 * Scene component that turns a bound value into the object that BindTextMesh formats for display.
 */
using UnityEngine;

public abstract class BindFormatter : MonoBehaviour
{
	abstract public System.Object Format(System.Object o);
}
