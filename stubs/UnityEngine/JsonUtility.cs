// Stand-in for the Unity engine, written from the project's own calls, not from Unity's source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// JSON over the public and [SerializeField] fields, with nested [Serializable] classes,
    /// lists, arrays and enums (as numbers).
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null)
                return "";
            StringBuilder sb = new StringBuilder();
            WriteObject(sb, obj);
            return sb.ToString();
        }

        public static T FromJson<T>(string json)
        {
            // Any type is created here, including a MonoBehaviour or ScriptableObject, which then
            // has no GameObject. Unity throws an ArgumentException for those types and requires
            // FromJsonOverwrite on an existing instance.
            object target = Activator.CreateInstance(typeof(T), true);
            return (T)ReadObject(Parse(json), target);
        }

        static JsonElement Parse(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                return doc.RootElement.Clone();
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                        yield return f;
        }

        static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return true;
            if (type.IsArray)
                return IsSerializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(type.GetGenericArguments()[0]);
            if (typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.IsGenericType)
                return false;
            return type.IsDefined(typeof(SerializableAttribute), false) || (type.IsValueType && type.Namespace == "UnityEngine");
        }

        static void WriteObject(StringBuilder sb, object obj)
        {
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (!first)
                    sb.Append(',');
                first = false;
                sb.Append(JsonSerializer.Serialize(f.Name)).Append(':');
                WriteValue(sb, f.FieldType, f.GetValue(obj));
            }
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, Type type, object value)
        {
            if (type == typeof(string))
                sb.Append(JsonSerializer.Serialize((string)value ?? ""));
            else if (type == typeof(bool))
                sb.Append((bool)value ? "true" : "false");
            else if (type.IsEnum)
                sb.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
            else if (type == typeof(float))
                sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            else if (type == typeof(double))
                sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            else if (type.IsPrimitive)
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            else if (typeof(IList).IsAssignableFrom(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                sb.Append('[');
                if (value != null)
                {
                    bool first = true;
                    foreach (object item in (IList)value)
                    {
                        if (!first)
                            sb.Append(',');
                        first = false;
                        WriteValue(sb, element, item);
                    }
                }
                sb.Append(']');
            }
            else
                WriteObject(sb, value ?? Activator.CreateInstance(type, true));
        }

        static object ReadObject(JsonElement json, object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                JsonElement value;
                if (json.TryGetProperty(f.Name, out value))
                    f.SetValue(target, ReadValue(value, f.FieldType, f.GetValue(target)));
            }
            return target;
        }

        static object ReadValue(JsonElement json, Type type, object existing)
        {
            if (type == typeof(string))
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.ToString();
            if (type == typeof(bool))
                return json.GetBoolean();
            if (type.IsEnum)
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt64());
            if (type.IsPrimitive)
                return Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                Array array = Array.CreateInstance(element, json.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in json.EnumerateArray())
                    array.SetValue(ReadValue(item, element, null), i++);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                Type element = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in json.EnumerateArray())
                    list.Add(ReadValue(item, element, null));
                return list;
            }
            return ReadObject(json, existing ?? Activator.CreateInstance(type, true));
        }
    }
}
