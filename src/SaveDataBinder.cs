/*
 * Limits which types BinaryFormatter may build when reading a save: each type named in the stream
 * must be a constructor type, bool, int or float, or an array or List<> made only of these, and
 * anything else throws SerializationException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/**
 * Restricts binary deserialization to the save data types and their lists
 **/
public sealed class SaveDataBinder : SerializationBinder
{
    private readonly HashSet<Type> allowedTypes;

    public SaveDataBinder (params Type[] types)
    {
        allowedTypes = new HashSet<Type> (types);
        allowedTypes.Add (typeof(bool));
        allowedTypes.Add (typeof(int));
        allowedTypes.Add (typeof(float));
    }

    public override Type BindToType (string assemblyName, string typeName)
    {
        Type type = Type.GetType (typeName + ", " + assemblyName, false);
        if (type == null || !IsAllowed (type))
            throw new SerializationException ("Type not allowed in save data: " + typeName);
        return type;
    }

    private bool IsAllowed (Type type)
    {
        if (type.IsArray)
            return IsAllowed (type.GetElementType ());
        // Checks recurse through nesting, so List<List<ItemData>> passes when ItemData is allowed,
        // while any generic other than List<> fails at once.
        if (type.IsGenericType) {
            if (type.GetGenericTypeDefinition () != typeof(List<>))
                return false;
            foreach (Type argument in type.GetGenericArguments ()) {
                if (!IsAllowed (argument))
                    return false;
            }
            return true;
        }
        return allowedTypes.Contains (type);
    }
}
