/*
 * Wraps a System.Type in a form Unity can serialize by storing its name, assembly-qualified name
 * and assembly name as strings. The Type itself is not serialized. SystemType resolves it again
 * from the assembly-qualified name on first access and caches it. Equality compares the resolved
 * types, so two wrappers built from the same type are equal.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SerializableSystemType
{
    [SerializeField]
    private string m_Name;
    [SerializeField]
    private string m_AssemblyQualifiedName;
    [SerializeField]
    private string m_AssemblyName;
    private Type m_SystemType;

    /// <summary>
    /// The argument must not be null, because its members are read at once.
    /// </summary>
    public SerializableSystemType (Type _SystemType)
    {
        m_SystemType = _SystemType;
        m_Name = _SystemType.Name;
        m_AssemblyQualifiedName = _SystemType.AssemblyQualifiedName;
        m_AssemblyName = _SystemType.Assembly.FullName;
    }

    public string Name {
        get { return m_Name; }
    }
    public string AssemblyQualifiedName {
        get { return m_AssemblyQualifiedName; }
    }
    public string AssemblyName {
        get { return m_AssemblyName;}
    }
    public Type SystemType {
        get {
            if (m_SystemType == null)
            {
                GetSystemType();
            }
            return m_SystemType;
        }
    }

    private void GetSystemType()
    {
        // Type.GetType returns null when the name cannot be resolved, and SystemType then tries
        // again on each access.
        m_SystemType = Type.GetType(m_AssemblyQualifiedName);
    }

    public override bool Equals (object obj)
    {
        var _Object = obj as SerializableSystemType;
        if (ReferenceEquals(_Object, null))
        {
            return false;
        }
        return Equals(_Object);
    }

    public bool Equals (SerializableSystemType _Object)
    {
        // _Object must not be null here; the object overload and operator == check that before
        // calling.
        return _Object.SystemType.Equals(SystemType);
    }

    public static bool operator == (SerializableSystemType a, SerializableSystemType b)
    {
        // This covers two nulls and the same instance; if only one side is null, the next check
        // returns false.
        if (ReferenceEquals(a, b))
        {
            return true;
        }
        if (((object)a == null) ||
        ((object)b == null))
        {
            return false;
        }
        return a.Equals(b);
    }

    public static bool operator != (SerializableSystemType a, SerializableSystemType b)
    {
        return !(a == b);
    }
}
