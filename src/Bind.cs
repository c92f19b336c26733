/*
 * Resolves a dotted path of public property or field names, starting from a given object and
 * static type, down to one final member. It remembers that member and the object that owns it, so
 * the value can be read or written later. Create walks the path once, and GetValue and the three
 * SetValue overloads reuse the cached owner and member without walking again, except that a write
 * re-reads struct values below the nearest class instance and copies them back after. Writes convert the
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
	/// <summary>
	/// Object at the start of each path step and the member that step read (null if none), used
	/// to copy a changed struct back into its owners.
	/// </summary>
	System.Object[] stepOwners;
	MemberInfo[] stepMembers;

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
		System.Object[] owners = new System.Object[parts.Length];
		MemberInfo[] members = new MemberInfo[parts.Length];
		startingIndex = 0;
		for (int i = startingIndex; i < parts.Length; i++)
		{
			// These are overwritten on every step, so after the loop they hold the owner of the
			// last segment. For example, path "a.b" on o leaves parentO = o.a.
			parentType = type;
			parentO = o;
			owners[i] = o;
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
						members[i] = fieldInfo;
						// Each step continues from the runtime type of the value found, so members
						// declared on a subclass are reachable. A null value makes GetType throw,
						// and the catch below reports it.
						o = fieldInfo.GetValue(Convert.ChangeType(o, type));
						type = o.GetType();
					}
				}
				else
				{
					members[i] = propInfo;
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
		Bind bind = new Bind(parentO, parentType, propInfo, fieldInfo, type);
		bind.stepOwners = owners;
		bind.stepMembers = members;
		return bind;
	}
	private System.Object GetStep(int i)
	{
		PropertyInfo p = stepMembers[i] as PropertyInfo;
		return p != null ? p.GetValue(stepOwners[i], null) : ((FieldInfo)stepMembers[i]).GetValue(stepOwners[i]);
	}
	private void RefreshStructs()
	{
		if (parentO == null || !parentO.GetType().IsValueType)
			return;
		int k = stepOwners.Length - 2;
		while (k > 0 && (stepMembers[k] == null || stepOwners[k].GetType().IsValueType))
			k--;
		for (int i = Math.Max(k, 0); i < stepOwners.Length - 1; i++)
			stepOwners[i + 1] = stepMembers[i] != null ? GetStep(i) : stepOwners[i];
		parentO = stepOwners[stepOwners.Length - 1];
	}
	private void WriteBackStructs()
	{
		for (int i = stepOwners.Length - 2; i >= 0 && stepOwners[i + 1].GetType().IsValueType; i--)
		{
			PropertyInfo p = stepMembers[i] as PropertyInfo;
			if (p != null && !p.CanWrite)
				break;
			if (p != null)
				p.SetValue(stepOwners[i], stepOwners[i + 1], null);
			else if (stepMembers[i] != null)
				((FieldInfo)stepMembers[i]).SetValue(stepOwners[i], stepOwners[i + 1]);
		}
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
		RefreshStructs();
		if (propInfo != null)
			propInfo.SetValue(parentO, Convert.ChangeType(newValue, valueType), null);
		else if (fieldInfo != null)
		{
			System.Object fieldValue = Convert.ChangeType(newValue, valueType);
			fieldInfo.SetValue(parentO, fieldValue);
		}
		WriteBackStructs();
	}
    public void SetValue(System.Object newValue)
    {
        RefreshStructs();
        if (propInfo != null)
            propInfo.SetValue(parentO, Convert.ChangeType(newValue, valueType), null);
        else if (fieldInfo != null)
        {
            System.Object fieldValue = Convert.ChangeType(newValue, valueType);
            fieldInfo.SetValue(parentO, fieldValue);
        }
        WriteBackStructs();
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
		RefreshStructs();
		if (propInfo != null)
			propInfo.SetValue(parentO, Convert.ChangeType(newValue, valueType), null);
		else if (fieldInfo != null)
		{
			System.Object fieldValue = Convert.ChangeType(newValue, valueType);
			fieldInfo.SetValue(parentO, fieldValue);
		}
		WriteBackStructs();
	}
}
