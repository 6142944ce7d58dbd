// Part of the stand-in for the Unity engine: JsonUtility (public and [SerializeField] fields, arrays, lists, nested [Serializable] classes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class JsonUtility
    {
        [ThreadStatic] static bool s_Pretty;
        static readonly JsonDocumentOptions s_Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            s_Pretty = prettyPrint;
            WriteObject(sb, obj, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object obj = Activator.CreateInstance(type, true);
            // Malformed text makes this stub throw the JsonException of System.Text.Json, whereas
            // Unity's JsonUtility reports a parse error as an ArgumentException.
            using (var doc = JsonDocument.Parse(json, s_Options)) return ReadObject(doc.RootElement, obj);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            using (var doc = JsonDocument.Parse(json, s_Options)) ReadObject(doc.RootElement, objectToOverwrite);
        }

        // Reads a prefab's inspector values: fields of an object type too, each from the path that the resolver looks up.
        [ThreadStatic] static Func<string, Type, Object> s_References;
        internal static void ReadWithReferences(JsonElement e, object obj, Func<string, Type, Object> references)
        {
            s_References = references;
            try { ReadObject(e, obj); } finally { s_References = null; }
        }

        /// <summary>
        /// Fields whose type derives from Object are left out unless a reference resolver is set,
        /// so ToJson omits them and FromJson skips them; Unity's JsonUtility writes such references
        /// as an instance ID.
        /// </summary>
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            var chain = new List<Type>();
            for (; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour); t = t.BaseType) chain.Insert(0, t);
            foreach (var ct in chain)
                foreach (var f in ct.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Object.IsSerialized(f) && (s_References != null || !typeof(Object).IsAssignableFrom(f.FieldType))) yield return f;
        }

        // ---- reading ----
        static object ReadObject(JsonElement e, object obj)
        {
            if (e.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON parse error: an object was expected.");
            foreach (var f in Fields(obj.GetType()))
                if (e.TryGetProperty(f.Name, out var v)) f.SetValue(obj, ReadValue(v, f.FieldType, f.GetValue(obj)));
            (obj as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return obj;
        }

        static object ReadValue(JsonElement e, Type t, object current)
        {
            if (typeof(Object).IsAssignableFrom(t)) return s_References != null && e.ValueKind == JsonValueKind.String ? s_References(e.GetString(), t) : null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? null : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (t.IsEnum) return Enum.ToObject(t, e.ValueKind == JsonValueKind.Number ? e.GetInt64() : 0);
            if (t.IsPrimitive)
            {
                if (e.ValueKind != JsonValueKind.Number) return Activator.CreateInstance(t);
                if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
                return Convert.ChangeType(decimal.Parse(e.GetRawText(), NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
            }
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                if (e.ValueKind != JsonValueKind.Array) return Array.CreateInstance(et, 0);
                var a = Array.CreateInstance(et, e.GetArrayLength());
                int i = 0;
                foreach (var item in e.EnumerateArray()) a.SetValue(ReadValue(item, et, null), i++);
                return a;
            }
            if (Object.IsList(t))
            {
                Type et = t.GetGenericArguments()[0];
                var l = (IList)Activator.CreateInstance(t);
                if (e.ValueKind == JsonValueKind.Array) foreach (var item in e.EnumerateArray()) l.Add(ReadValue(item, et, null));
                return l;
            }
            if (e.ValueKind != JsonValueKind.Object) return current ?? Activator.CreateInstance(t, true);
            return ReadObject(e, t.IsValueType ? (current ?? Activator.CreateInstance(t)) : Activator.CreateInstance(t, true));
        }

        // ---- writing ----
        static void WriteObject(StringBuilder sb, object obj, int indent)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            sb.Append('{');
            bool first = true;
            foreach (var f in Fields(obj.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                NewLine(sb, indent + 1);
                WriteString(sb, f.Name);
                sb.Append(s_Pretty ? ": " : ":");
                WriteValue(sb, f.GetValue(obj), f.FieldType, indent + 1);
            }
            if (!first) NewLine(sb, indent);
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type t, int indent)
        {
            if (t == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
            if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (t.IsEnum) { sb.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture)); return; }
            if (t == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(char)) { sb.Append(((int)(char)v).ToString(CultureInfo.InvariantCulture)); return; }
            if (t.IsPrimitive) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            if (t.IsArray || Object.IsList(t))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                sb.Append('[');
                bool first = true;
                if (v != null)
                    foreach (var item in (IEnumerable)v)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        NewLine(sb, indent + 1);
                        WriteValue(sb, item, et, indent + 1);
                    }
                if (!first) NewLine(sb, indent);
                sb.Append(']');
                return;
            }
            WriteObject(sb, v ?? Activator.CreateInstance(t, true), indent);
        }

        static void NewLine(StringBuilder sb, int indent) { if (s_Pretty) sb.Append('\n').Append(' ', indent * 4); }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default: if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c); break;
                }
            }
            sb.Append('"');
        }
    }
}
