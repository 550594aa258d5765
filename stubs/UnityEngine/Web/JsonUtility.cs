// Stand-in for UnityEngine.JsonUtility (Unity is not available here): JSON of the fields Unity serializes,
// written and read with Newtonsoft.Json. Serialized: instance fields that are public or [SerializeField],
// not [NonSerialized] or readonly, of supported types (primitives, enums as numbers, strings, [Serializable]
// classes and structs, UnityEngine structs, arrays and List<T> of those). Null strings are written as "",
// null lists and arrays as [], null [Serializable] objects as default ones; other fields are skipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var type = obj.GetType();
            using (var sw = new StringWriter())
            using (var writer = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
            {
                if (IsComposite(type) || obj is Object) WriteObject(writer, obj, type, 0);
                else { writer.WriteStartObject(); writer.WriteEndObject(); }
                writer.Flush();
                return sw.ToString();
            }
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            // An empty string gives a default instance for a struct type here. Unity returns null,
            // so its FromJson<T> fails on the cast when T is a struct.
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var target = Activator.CreateInstance(type, true);
            Populate(target, type, Parse(json), 0);
            return target;
        }

        static JObject Parse(string json)
        {
            try { return JObject.Parse(json); }
            catch (JsonException ex) { throw new ArgumentException("JSON parse error: " + ex.Message); }
        }

        // ---- which fields and types ----
        static bool IsComposite(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || typeof(Object).IsAssignableFrom(t)) return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return false;
            if (t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System."))) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        static bool IsSimple(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal); }

        static bool Supported(Type t)
        {
            if (IsSimple(t) || IsComposite(t) || typeof(Object).IsAssignableFrom(t)) return true;
            var e = ElementType(t);
            return e != null && ElementType(e) == null && (IsSimple(e) || IsComposite(e) || typeof(Object).IsAssignableFrom(e));
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !(typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (Supported(f.FieldType)) yield return f;
                }
        }

        // ---- writing ----
        static void WriteObject(JsonWriter w, object obj, Type type, int depth)
        {
            w.WriteStartObject();
            if (depth <= MaxDepth)
                foreach (var f in Fields(type))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
                }
            w.WriteEndObject();
        }

        static void WriteValue(JsonWriter w, object value, Type type, int depth)
        {
            if (type == typeof(string)) w.WriteValue((string)value ?? "");
            else if (type.IsEnum) w.WriteValue(Convert.ToInt64(value));
            else if (type == typeof(bool)) w.WriteValue((bool)value);
            else if (type == typeof(char)) w.WriteValue((int)(char)value);
            else if (IsSimple(type)) w.WriteValue(value);
            else if (typeof(Object).IsAssignableFrom(type))
            {
                w.WriteStartObject();
                w.WritePropertyName("instanceID");
                w.WriteValue(value is Object o && o ? o.GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else if (ElementType(type) is Type e)
            {
                w.WriteStartArray();
                if (value != null) foreach (var item in (IEnumerable)value) WriteValue(w, item, e, depth);
                w.WriteEndArray();
            }
            else WriteObject(w, value ?? Activator.CreateInstance(type, true), type, depth);
        }

        // ---- reading ----
        static void Populate(object target, Type type, JObject json, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (var f in Fields(type))
            {
                if (!json.TryGetValue(f.Name, out var token) || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                if (ReadValue(token, f.FieldType, f.GetValue(target), depth + 1, out var value)) f.SetValue(target, value);
            }
        }

        /// <summary>Converts a token to the field's type; false (the field keeps its value) when they don't match.</summary>
        static bool ReadValue(JToken token, Type type, object existing, int depth, out object value)
        {
            value = null;
            try
            {
                if (type == typeof(string))
                {
                    if (token.Type == JTokenType.Object || token.Type == JTokenType.Array) return false;
                    value = token.Type == JTokenType.Null ? "" : (string)token;
                    return true;
                }
                if (type.IsEnum)
                {
                    if (token.Type != JTokenType.Integer) return false;
                    value = Enum.ToObject(type, (long)token);
                    return true;
                }
                if (IsSimple(type))
                {
                    if (token.Type == JTokenType.Object || token.Type == JTokenType.Array || token.Type == JTokenType.Null) return false;
                    value = type == typeof(char) && token.Type == JTokenType.Integer ? (object)(char)(int)token : token.ToObject(type);
                    return true;
                }
                if (ElementType(type) is Type e)
                {
                    if (!(token is JArray arr)) return false;
                    var items = new List<object>();
                    foreach (var item in arr) items.Add(ReadValue(item, e, null, depth, out var v) ? v : (e.IsValueType ? Activator.CreateInstance(e) : null));
                    if (type.IsArray)
                    {
                        var a = Array.CreateInstance(e, items.Count);
                        for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                        value = a;
                    }
                    else
                    {
                        var list = (IList)Activator.CreateInstance(type);
                        foreach (var item in items) list.Add(item);
                        value = list;
                    }
                    return true;
                }
                if (!(token is JObject obj)) return false;
                var target = existing ?? Activator.CreateInstance(type, true);
                Populate(target, type, obj, depth);
                value = target;
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException || ex is ArgumentException || ex is JsonException)
            {
                return false;
            }
        }
    }
}
