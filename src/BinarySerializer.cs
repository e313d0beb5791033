/*
 * Converts ISerializable objects to BinaryFormatter byte arrays and back. Deserialize sends every
 * type named in the stream through RestrictedBinder. The binder accepts a type only if it is
 * declared in the assembly that holds BinarySerializer, is a primitive, enum, string, decimal,
 * DateTime, TimeSpan or Guid, or lies in System.Collections.Generic. Arrays and generic types are
 * judged by their element and argument types, and any other type makes deserialization throw a
 * SerializationException.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class BinarySerializer
{
    /// <summary>
    /// MemoryStream.ToArray still returns the buffer's contents after the stream is closed, so the
    /// bytes survive the Close call.
    /// </summary>
    public static byte[] Serialize<T>(T data) where T : ISerializable
    {
        var bf = new BinaryFormatter ();
        var ms = new MemoryStream();
        bf.Serialize( ms , data );
        ms.Position = 0;
        ms.Close();
        return ms.ToArray();
    }

    public static T Deserialize<T>(byte[] data) where T : ISerializable
    {
        MemoryStream ms = new MemoryStream();
        BinaryFormatter bf = new BinaryFormatter();
        // With this binder set, each type named in the stream goes through BindToType before the
        // formatter uses it.
        bf.Binder = new RestrictedBinder(typeof(BinarySerializer).Assembly);
        ms.Write( data , 0 , data.Length );
        ms.Position = 0;
        ms.Seek( 0 , SeekOrigin.Begin );
        // The cast throws InvalidCastException if the root object in the stream is not a T.
        T final = (T) bf.Deserialize(ms);
        ms.Close();

        return final;
    }

    private sealed class RestrictedBinder : SerializationBinder
    {
        private readonly Assembly allowedAssembly;

        public RestrictedBinder(Assembly allowedAssembly)
        {
            this.allowedAssembly = allowedAssembly;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Joins the stream's type and assembly names into an assembly-qualified name. A name
            // that does not resolve gives null and is rejected like a disallowed type.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Type not allowed: " + typeName);
            }
            return type;
        }

        private bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                // Arrays are judged by their element type, so int[][] recurses twice down to int.
                return IsAllowed(type.GetElementType());
            }

            if (type.IsGenericType)
            {
                foreach (Type arg in type.GetGenericArguments())
                {
                    if (!IsAllowed(arg))
                    {
                        return false;
                    }
                }
                // After every argument passes, the open definition is checked too. For example,
                // List<T> with T from the allowed assembly checks T first, then List<>, which
                // passes by namespace.
                type = type.GetGenericTypeDefinition();
            }

            if (type.Assembly == allowedAssembly)
            {
                return true;
            }

            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid))
            {
                return true;
            }

            // Any type in this namespace passes, whichever assembly declares it.
            return type.Namespace == "System.Collections.Generic";
        }
    }
}
