/*
 * Resolves a dotted path of public property or field names, starting from a given object and
 * static type, down to one final member. It remembers that member and the object that owns it, so
 * the value can be read or written later. Create walks the path once, and GetValue and the three
 * SetValue overloads reuse the cached owner and member without walking again. Writes convert the
 * incoming value to the runtime type found at the end of the path.
 */
using System;
using System.Reflection;
using UnityEngine;

public class Bind
{
	/// <summary>
	/// Owner of the final member, captured at the last path step. All writes go to this instance.
	/// </summary>
	System.Object parentO;
	Type parentType;
	/// <summary>
	/// Runtime type of the value at the end of the path, used as the conversion target for every
	/// write.
	/// </summary>
	Type valueType;

	PropertyInfo propInfo;
	FieldInfo fieldInfo;

	private Bind(object o, Type parentType, PropertyInfo property, FieldInfo field, Type type)
	{
		parentO = o;
		valueType = type;
		this.parentType = parentType;
		propInfo = property;
		fieldInfo = field;
	}
	public Type ValueType
	{
		get { return valueType; }
	}
	static public Bind Create(System.Object o, Type type, string path)
	{
		PropertyInfo propInfo = null;
		FieldInfo fieldInfo = null;
		System.Object parentO = null;
		Type parentType = type;

		int startingIndex = 1;
		string[] parts = path.Split(new char[] { '.' });
		startingIndex = 0;
		for (int i = startingIndex; i < parts.Length; i++)
		{
			// These are overwritten on every step, so after the loop they hold the owner of the
			// last segment. For example, path "a.b" on o leaves parentO = o.a.
			parentType = type;
			parentO = o;
			propInfo = type.GetProperty(parts[i], BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
			try
			{
				// A segment that names neither a property nor a field leaves o and type unchanged,
				// so the next segment is looked up on the same object.
				if (propInfo == null)
				{
					fieldInfo = type.GetField(parts[i], BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
					if (fieldInfo != null)
					    {
						// Each step continues from the runtime type of the value found, so members
						// declared on a subclass are reachable. A null value makes GetType throw,
						// and the catch below reports it.
						o = fieldInfo.GetValue(Convert.ChangeType(o, type));
						type = o.GetType();
					}
				}
				else
				{
					o = propInfo.GetValue(Convert.ChangeType(o, type), null);
					type = o.GetType();
				}
			}
			catch (Exception ex)
			{
				// Rebuilds the path up to the failing segment, giving for example "a.b" when
				// parts[1] failed.
				string curPath = string.Empty;
				for (int j = 0; j <= i; j++)
				{
					if (j > 0)
					{
						curPath += ".";
					}
					curPath += parts[j];
				}
				Debug.LogError("When trying to Bind '" + curPath + "' " + ex.Message + "\n" + ex.StackTrace);
				return null;
			}
		}
		// Both infos may be null here, in which case reads return null and writes do nothing.
		return new Bind(parentO, parentType, propInfo, fieldInfo, type);
	}
	public System.Object GetValue()
	{
		if (propInfo != null)
			return propInfo.GetValue(Convert.ChangeType(parentO, parentType), null);
		else if (fieldInfo != null)
			return fieldInfo.GetValue(Convert.ChangeType(parentO, parentType));
		else
			return null;
	}
	/// <summary>
	/// The text is converted with Convert.ChangeType to valueType. Text that cannot be converted
	/// throws out of this method.
	/// </summary>
	public void SetValue(string newValue)
	{
		if (propInfo != null)
			propInfo.SetValue(parentO, Convert.ChangeType(newValue, valueType), null);
		else if (fieldInfo != null)
		{
			System.Object fieldValue = Convert.ChangeType(newValue, valueType);
			fieldInfo.SetValue(parentO, fieldValue);
		}
	}
    public void SetValue(System.Object newValue)
    {
        if (propInfo != null)
            propInfo.SetValue(parentO, Convert.ChangeType(newValue, valueType), null);
        else if (fieldInfo != null)
        {
            System.Object fieldValue = Convert.ChangeType(newValue, valueType);
            fieldInfo.SetValue(parentO, fieldValue);
        }
    }
	public float GetValueAsFloat()
	{
		System.Object val = GetValue();
		if (val != null)
			return (float)Convert.ToDouble(val);
		else
			return 0;
	}
	public void SetValue(float newValue)
	{
		if (propInfo != null)
			propInfo.SetValue(parentO, Convert.ChangeType(newValue, valueType), null);
		else if (fieldInfo != null)
		{
			System.Object fieldValue = Convert.ChangeType(newValue, valueType);
			fieldInfo.SetValue(parentO, fieldValue);
		}
	}
}
