// Stand-in for UnityEngine.JsonUtility (Unity engine): working replacement; a reflection serializer with Unity's field rules, on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Serializes an object's serializable fields to JSON by reflection, and reads them back, using
    /// System.Text.Json. ToJson walks WriteObject and WriteValue, which recurse into nested values
    /// and write an engine object only as its instanceID. FromJson and FromJsonOverwrite go through
    /// Parse, which accepts only an object at the root, and then through ReadFields and ReadValue,
    /// which keep a field's value whenever the JSON does not fit its type. Each type's field list
    /// is built once and cached in a static dictionary guarded by a lock. Writing admits fewer
    /// types than reading does.
    /// </summary>
    public static class JsonUtility
    {
        // Unity stops following nested objects at this depth.
        private const int MaxDepth = 10;

        private static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        // The fields of obj as a JSON object; pretty printing indents by four spaces.
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            JsonWriterOptions options = new JsonWriterOptions
            {
                Indented = prettyPrint,
                IndentSize = 4,
                NewLine = "\n",
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            };
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms, options))
                {
                    WriteObject(w, obj, obj.GetType(), 0);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            object result = FromJson(json, typeof(T));
            return result == null ? default(T) : (T)result;
        }

        // A new object of type with the fields found in json; missing keys keep the type's defaults.
        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException("type");
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (IsScalar(type) || type.IsArray || IsList(type))
                throw new ArgumentException("JSON must represent an object type.");
            using (JsonDocument doc = Parse(json))
            {
                object target = CreateInstance(type);
                ReadFields(doc.RootElement, target, type);
                return target;
            }
        }

        // Writes the fields found in json into an existing object; other fields keep their values.
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException("objectToOverwrite");
            if (string.IsNullOrEmpty(json)) return;
            using (JsonDocument doc = Parse(json))
            {
                ReadFields(doc.RootElement, objectToOverwrite, objectToOverwrite.GetType());
            }
        }

        private static JsonDocument Parse(string json)
        {
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            if (doc.RootElement.ValueKind != JsonValueKind.Object)
            {
                doc.Dispose();
                throw new ArgumentException("JSON must represent an object type.");
            }
            return doc;
        }

        // ---- field rules ----

        // Instance fields that Unity serializes: public ones and [SerializeField] ones, not static, const, readonly or
        // [NonSerialized]; base class fields first. The engine's own base classes (Object, MonoBehaviour...) add none.
        private static List<FieldInfo> Fields(Type t)
        {
            lock (fieldCache)
            {
                List<FieldInfo> list;
                if (fieldCache.TryGetValue(t, out list)) return list;
                list = new List<FieldInfo>();
                List<Type> chain = new List<Type>();
                for (Type c = t; c != null && c != typeof(object) && c != typeof(ValueType); c = c.BaseType)
                {
                    if (typeof(Object).IsAssignableFrom(c) && IsEngineNamespace(c)) break;
                    chain.Insert(0, c);
                }
                foreach (Type c in chain)
                {
                    foreach (FieldInfo f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) continue;
                        bool marked = f.IsDefined(typeof(SerializeField), true);
                        if (!f.IsPublic && !marked) continue;
                        if (f.Name.StartsWith("<") && !marked) continue;
                        list.Add(f);
                    }
                }
                fieldCache[t] = list;
                return list;
            }
        }

        private static bool IsEngineNamespace(Type t)
        {
            return t.Namespace != null && (t.Namespace == "UnityEngine" || t.Namespace.StartsWith("UnityEngine."));
        }

        private static bool IsScalar(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            if (IsList(t)) return t.GetGenericArguments()[0];
            return null;
        }

        private static bool FromSystem(Type t)
        {
            return t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System."));
        }

        // Unity's rule for writing: scalars, engine objects and structs, [Serializable] classes, and one level of List/array.
        private static bool Writable(Type t)
        {
            if (IsScalar(t)) return t != typeof(decimal);
            if (typeof(Object).IsAssignableFrom(t)) return true;
            Type element = ElementType(t);
            if (element != null) return ElementType(element) == null && Writable(element);
            if (t.IsArray || t.IsAbstract || t.IsInterface || t.IsPointer || FromSystem(t)) return false;
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        // Reading is lenient: any concrete class or struct is filled.
        private static bool Readable(Type t)
        {
            if (IsScalar(t) || typeof(Object).IsAssignableFrom(t)) return true;
            Type element = ElementType(t);
            if (element != null) return Readable(element);
            if (t.IsArray || t.IsAbstract || t.IsInterface || t.IsPointer || FromSystem(t)) return false;
            return !typeof(Delegate).IsAssignableFrom(t);
        }

        private static object CreateInstance(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---- writing ----

        private static void WriteObject(Utf8JsonWriter w, object obj, Type t, int depth)
        {
            w.WriteStartObject();
            if (t == typeof(Rect))
            {
                Rect r = (Rect)obj;
                w.WritePropertyName("x"); WriteFloat(w, r.x, true);
                w.WritePropertyName("y"); WriteFloat(w, r.y, true);
                w.WritePropertyName("width"); WriteFloat(w, r.width, true);
                w.WritePropertyName("height"); WriteFloat(w, r.height, true);
            }
            else if (depth <= MaxDepth)
            {
                foreach (FieldInfo f in Fields(t))
                {
                    if (!Writable(f.FieldType)) continue;
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.FieldType, f.GetValue(obj), depth + 1);
                }
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, Type t, object v, int depth)
        {
            if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (t == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
            if (t == typeof(float)) { WriteFloat(w, (float)v, true); return; }
            if (t == typeof(double)) { WriteFloat(w, (double)v, false); return; }
            if (t == typeof(ulong)) { w.WriteNumberValue((ulong)v); return; }
            if (t == typeof(char)) { w.WriteNumberValue((int)(char)v); return; }
            if (t.IsEnum || t.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); return; }
            if (typeof(Object).IsAssignableFrom(t))
            {
                Object o = v as Object;
                w.WriteStartObject();
                w.WriteNumber("instanceID", o != null ? o.GetInstanceID() : 0);
                w.WriteEndObject();
                return;
            }
            Type element = ElementType(t);
            if (element != null)
            {
                w.WriteStartArray();
                if (v != null)
                    foreach (object item in (IEnumerable)v) WriteValue(w, element, item, depth);
                w.WriteEndArray();
                return;
            }
            // Unity has no null for serializable classes: a missing one is written with its default values.
            if (v == null)
            {
                if (depth > MaxDepth) { w.WriteStartObject(); w.WriteEndObject(); return; }
                v = CreateInstance(t);
            }
            WriteObject(w, v, t, depth);
        }

        // Shortest round-trip form, always with a decimal point as Unity writes it (1.0, 0.25, 1E+20).
        private static void WriteFloat(Utf8JsonWriter w, double v, bool single)
        {
            if (double.IsNaN(v) || double.IsInfinity(v))
            {
                w.WriteStringValue(double.IsNaN(v) ? "NaN" : v > 0 ? "Infinity" : "-Infinity");
                return;
            }
            string s = single ? ((float)v).ToString("R", CultureInfo.InvariantCulture) : v.ToString("R", CultureInfo.InvariantCulture);
            if (s.IndexOfAny(new[] { '.', 'E', 'e' }) < 0) s += ".0";
            w.WriteRawValue(s);
        }

        // ---- reading ----

        private static void ReadFields(JsonElement e, object target, Type t)
        {
            if (t == typeof(Rect))
                return;
            foreach (FieldInfo f in Fields(t))
            {
                JsonElement value;
                if (!Readable(f.FieldType) || !e.TryGetProperty(f.Name, out value)) continue;
                f.SetValue(target, ReadValue(value, f.FieldType, f.GetValue(target)));
            }
        }

        // The value of t read from e; when e does not fit t the existing value stays.
        private static object ReadValue(JsonElement e, Type t, object existing)
        {
            try
            {
                if (e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined) return existing;
                if (t == typeof(string))
                {
                    if (e.ValueKind == JsonValueKind.String) return e.GetString();
                    if (e.ValueKind == JsonValueKind.Number) return e.GetRawText();
                    return existing;
                }
                if (t == typeof(bool))
                {
                    if (e.ValueKind == JsonValueKind.True) return true;
                    if (e.ValueKind == JsonValueKind.False) return false;
                    if (e.ValueKind == JsonValueKind.Number) return e.GetDouble() != 0;
                    bool b;
                    if (e.ValueKind == JsonValueKind.String && bool.TryParse(e.GetString(), out b)) return b;
                    return existing;
                }
                if (t.IsEnum)
                {
                    if (e.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, ReadInteger(e));
                    object parsed;
                    if (e.ValueKind == JsonValueKind.String && Enum.TryParse(t, e.GetString(), true, out parsed)) return parsed;
                    return existing;
                }
                if (t == typeof(char))
                {
                    if (e.ValueKind == JsonValueKind.Number) return (char)ReadInteger(e);
                    if (e.ValueKind == JsonValueKind.String && e.GetString().Length > 0) return e.GetString()[0];
                    return existing;
                }
                if (t.IsPrimitive || t == typeof(decimal))
                {
                    double d;
                    if (e.ValueKind == JsonValueKind.Number) d = e.GetDouble();
                    else if (e.ValueKind == JsonValueKind.String && double.TryParse(e.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) { }
                    else if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) d = e.ValueKind == JsonValueKind.True ? 1 : 0;
                    else return existing;
                    if (t == typeof(float)) return (float)d;
                    if (t == typeof(double)) return d;
                    if (t == typeof(decimal)) return (decimal)d;
                    if (e.ValueKind == JsonValueKind.Number && t != typeof(ulong)) return Convert.ChangeType(ReadInteger(e), t, CultureInfo.InvariantCulture);
                    if (t == typeof(ulong) && e.ValueKind == JsonValueKind.Number && e.TryGetUInt64(out ulong u)) return u;
                    return Convert.ChangeType(Math.Truncate(d), t, CultureInfo.InvariantCulture);
                }
                // Engine object references ({"instanceID":n}) are not resolved: the field keeps its value.
                if (typeof(Object).IsAssignableFrom(t)) return existing;
                if (t == typeof(Rect))
                {
                    if (e.ValueKind != JsonValueKind.Object) return existing;
                    Rect r = existing is Rect ? (Rect)existing : new Rect();
                    JsonElement p;
                    if (e.TryGetProperty("x", out p)) r.x = (float)ReadValue(p, typeof(float), r.x);
                    if (e.TryGetProperty("y", out p)) r.y = (float)ReadValue(p, typeof(float), r.y);
                    if (e.TryGetProperty("width", out p)) r.width = (float)ReadValue(p, typeof(float), r.width);
                    if (e.TryGetProperty("height", out p)) r.height = (float)ReadValue(p, typeof(float), r.height);
                    return r;
                }
                Type element = ElementType(t);
                if (element != null)
                {
                    if (e.ValueKind != JsonValueKind.Array) return existing;
                    IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                    foreach (JsonElement item in e.EnumerateArray())
                        items.Add(ReadValue(item, element, element.IsValueType ? Activator.CreateInstance(element) : null));
                    if (!t.IsArray) return items;
                    Array array = Array.CreateInstance(element, items.Count);
                    items.CopyTo(array, 0);
                    return array;
                }
                if (e.ValueKind != JsonValueKind.Object) return existing;
                object target = existing ?? CreateInstance(t);
                ReadFields(e, target, t);
                return target;
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException)
            {
                return existing;
            }
        }

        private static long ReadInteger(JsonElement e)
        {
            long l;
            if (e.TryGetInt64(out l)) return l;
            return (long)Math.Truncate(e.GetDouble());
        }
    }
}
