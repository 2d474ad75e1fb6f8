// Stand-in for the Unity engine (UnityEngine): JsonUtility, handing on to System.Text.Json. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>
    /// FromJsonOverwrite is not defined here; Unity's JsonUtility also offers it.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions compact = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly JsonSerializerOptions pretty = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, WriteIndented = true };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? "" : WriteObject(obj, obj.GetType(), 0).ToJsonString(prettyPrint ? pretty : compact);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            JsonNode node;
            try
            {
                node = JsonNode.Parse(json ?? "");
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            if (!(node is JsonObject))
                throw new ArgumentException("JSON must represent an object type.");
            // Types derived from UnityEngine.Object are not checked here; Unity's FromJson throws
            // ArgumentException for MonoBehaviour and ScriptableObject types.
            return ReadObject(node, type, null);
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            IEnumerable<FieldInfo> own = t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))));
            return t.BaseType == null || t.BaseType == typeof(object) || t.BaseType == typeof(ValueType) ? own : Fields(t.BaseType).Concat(own);
        }

        static bool IsList(Type t) { return t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }
        static bool IsComposite(Type t) { return t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(IEnumerable).IsAssignableFrom(t); }

        static JsonObject WriteObject(object v, Type t, int depth)
        {
            JsonObject o = new JsonObject();
            foreach (FieldInfo f in Fields(t))
            {
                JsonNode n = Write(f.GetValue(v), f.FieldType, depth + 1);
                if (n != null)
                    o[f.Name] = n;
            }
            return o;
        }

        static JsonNode Write(object v, Type t, int depth)
        {
            if (t == typeof(string))
                return JsonValue.Create((string)v ?? "");
            if (t.IsEnum)
                return JsonValue.Create(Convert.ToInt64(v));
            if (t.IsPrimitive)
                switch (Type.GetTypeCode(t))
                {
                    case TypeCode.Boolean: return JsonValue.Create((bool)v);
                    case TypeCode.Single: return JsonValue.Create((float)v);
                    case TypeCode.Double: return JsonValue.Create((double)v);
                    case TypeCode.UInt64: return JsonValue.Create((ulong)v);
                    default: return JsonValue.Create(Convert.ToInt64(v));
                }
            if (typeof(Object).IsAssignableFrom(t))
                return new JsonObject { ["instanceID"] = v == null ? 0 : v.GetHashCode() };
            if (IsList(t) && !IsList(ElementType(t)))
            {
                JsonArray a = new JsonArray();
                foreach (object x in (IEnumerable)v ?? new object[0])
                    a.Add(Write(x, ElementType(t), depth + 1));
                return a;
            }
            if (IsComposite(t) && depth <= 10)
                return WriteObject(v ?? Activator.CreateInstance(t, true), t, depth);
            return null;
        }

        static object Read(JsonNode n, Type t, object current)
        {
            if (t == typeof(string))
                return n == null ? null : n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
            if (t.IsEnum || t.IsPrimitive)
            {
                if (n == null || n is JsonObject || n is JsonArray)
                    return current;
                JsonValueKind kind = n.GetValueKind();
                if (t == typeof(bool))
                    return kind == JsonValueKind.True || (kind == JsonValueKind.Number && n.GetValue<double>() != 0);
                string text = kind == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
                if (!decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal d))
                    return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double dd) && !t.IsEnum ? Convert.ChangeType(dd, t) : current;
                return t.IsEnum ? Enum.ToObject(t, (long)d) : Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(t))
                return current;
            if (IsList(t))
            {
                Type et = ElementType(t);
                IList items = new List<object>();
                foreach (JsonNode x in n as JsonArray ?? new JsonArray())
                    items.Add(Read(x, et, et.IsValueType ? Activator.CreateInstance(et) : null));
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(et, items.Count);
                    items.CopyTo(a, 0);
                    return a;
                }
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object x in items)
                    list.Add(x);
                return list;
            }
            return IsComposite(t) ? ReadObject(n, t, current) : current;
        }

        static object ReadObject(JsonNode n, Type t, object current)
        {
            object o = current ?? Activator.CreateInstance(t, true);
            if (n is JsonObject obj)
                foreach (FieldInfo f in Fields(t))
                    if (obj.TryGetPropertyValue(f.Name, out JsonNode value))
                        f.SetValue(o, Read(value, f.FieldType, f.GetValue(o)));
            return o;
        }
    }
}
