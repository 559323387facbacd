// Stand-in for the Unity engine (not the real engine): JsonUtility by reflection over System.Text.Json, with Unity's field rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly JsonDocumentOptions docOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        // Unity's rules: public or [SerializeField] instance fields, not [NonSerialized], not readonly/const, base class fields first.
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && !(t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t)); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!Supported(f.FieldType)) continue;
                    yield return f;
                }
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null; }
        static bool IsNested(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface
                && !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }
        static bool Supported(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            // Fields that hold an engine object are skipped here, whereas Unity's JsonUtility
            // writes them as an instance id.
            if (typeof(Object).IsAssignableFrom(t)) return false;
            var e = ElementType(t);
            if (e != null) return (t.IsArray ? t.GetArrayRank() == 1 : true) && ElementType(e) == null && Supported(e);
            return IsNested(t);
        }

        // ---------- ToJson ----------
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, obj.GetType(), 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
        {
            w.WriteStartObject();
            if (depth < 10)
                foreach (var f in SerializedFields(type))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, obj == null ? null : f.GetValue(obj), f.FieldType, depth);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float) || t == typeof(double))
            {
                double d = Convert.ToDouble(v);
                string s = t == typeof(float) ? ((float)v).ToString("R", CultureInfo.InvariantCulture) : d.ToString("R", CultureInfo.InvariantCulture);
                if (double.IsNaN(d) || double.IsInfinity(d)) s = "0.0";
                else if (s.IndexOfAny(new[] { '.', 'E', 'e' }) < 0) s += ".0";
                w.WriteRawValue(s);
            }
            else if (t == typeof(char)) w.WriteNumberValue((char)v);
            else if (t.IsPrimitive) w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture));
            else if (ElementType(t) != null)
            {
                w.WriteStartArray();
                if (v != null) foreach (var x in (IEnumerable)v) WriteValue(w, x, ElementType(t), depth);
                w.WriteEndArray();
            }
            else WriteObject(w, v, t, depth + 1);
        }

        // ---------- FromJson ----------
        public static T FromJson<T>(string json) { var r = FromJson(json, typeof(T)); return r == null ? default(T) : (T)r; }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var obj = New(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json, docOptions); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                ReadObject(doc.RootElement, objectToOverwrite, objectToOverwrite.GetType(), 0);
            }
        }

        static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        static object ReadObject(JsonElement e, object obj, Type type, int depth)
        {
            var props = new Dictionary<string, JsonElement>();
            if (e.ValueKind == JsonValueKind.Object) foreach (var p in e.EnumerateObject()) props[p.Name] = p.Value;
            foreach (var f in SerializedFields(type))
            {
                object cur = f.GetValue(obj);
                if (props.TryGetValue(f.Name, out var v) && TryRead(v, f.FieldType, cur, depth, out var r)) f.SetValue(obj, r);
                else if (cur == null && depth < 10 && !f.FieldType.IsValueType && f.FieldType != typeof(string)) f.SetValue(obj, Empty(f.FieldType, depth));
            }
            return obj;
        }

        // A fresh nested value (a list, an array, a serializable class) for a field the JSON lacks.
        static object Empty(Type t, int depth)
        {
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            return ReadObject(default(JsonElement), New(t), t, depth + 1);
        }

        static bool TryRead(JsonElement v, Type t, object cur, int depth, out object result)
        {
            result = null;
            var k = v.ValueKind;
            try
            {
                if (t == typeof(string)) { if (k != JsonValueKind.String) return false; result = v.GetString(); return true; }
                if (t == typeof(bool)) { if (k != JsonValueKind.True && k != JsonValueKind.False) return false; result = v.GetBoolean(); return true; }
                if (t.IsEnum || t.IsPrimitive)
                {
                    if (k != JsonValueKind.Number) return false;
                    var nt = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
                    object n;
                    if (nt == typeof(float)) n = v.GetSingle();
                    else if (nt == typeof(double)) n = v.GetDouble();
                    else if (v.TryGetInt64(out long l)) n = Convert.ChangeType(l, nt, CultureInfo.InvariantCulture);
                    else n = Convert.ChangeType(Math.Truncate(v.GetDouble()), nt, CultureInfo.InvariantCulture);
                    result = t.IsEnum ? Enum.ToObject(t, n) : n;
                    return true;
                }
                var et = ElementType(t);
                if (et != null)
                {
                    if (k != JsonValueKind.Array) return false;
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                    foreach (var x in v.EnumerateArray())
                        list.Add(TryRead(x, et, null, depth, out var item) ? item : (et.IsValueType ? Activator.CreateInstance(et) : et == typeof(string) ? "" : IsNested(et) ? Empty(et, depth) : null));
                    if (t.IsArray) { var a = Array.CreateInstance(et, list.Count); list.CopyTo(a, 0); result = a; }
                    else result = list;
                    return true;
                }
                if (k != JsonValueKind.Object) return false;
                if (depth >= 10) return false;
                result = ReadObject(v, cur ?? New(t), t, depth + 1);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException) { return false; }
        }
    }
}
