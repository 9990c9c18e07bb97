// Stand-in for the Unity engine (UnityEngine.JsonUtility): Unity's field-based JSON on System.Text.Json.
// Public and [SerializeField] fields; [Serializable] classes/structs, arrays and List<T>, enums as ints,
// Unity value types by their fields. Strings, arrays, lists and nested classes are never null after a read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		const int MaxDepth = 10;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly JsonDocumentOptions readOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		public static string ToJson(object obj) => ToJson(obj, false);

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			var ms = new MemoryStream();
			using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				// Engine objects are written like any other class in this stub; Unity's ToJson
				// throws ArgumentException for a UnityEngine.Object unless it is a MonoBehaviour
				// or ScriptableObject.
				Type t = obj.GetType();
				if (IsLeaf(t) || ElementType(t) != null) { w.WriteStartObject(); w.WriteEndObject(); }
				else WriteObject(w, obj, t, 0);
			}
			return System.Text.Encoding.UTF8.GetString(ms.ToArray());
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

		static object FromJson(string json, Type type)
		{
			if (type == null) throw new ArgumentNullException(nameof(type));
			if (string.IsNullOrWhiteSpace(json)) return null;
			if (IsEngineObject(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
			object obj = NewInstance(type);
			Read(json, obj, type);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
			if (string.IsNullOrWhiteSpace(json)) return;
			Read(json, objectToOverwrite, objectToOverwrite.GetType());
		}

		static void Read(string json, object target, Type type)
		{
			JsonDocument doc;
			try { doc = JsonDocument.Parse(json, readOptions); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
			using (doc)
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must be an object.");
				ReadFields(doc.RootElement, target, type, 0);
			}
		}

		// ---- what is serialized ----

		static bool IsEngineObject(Type t) => typeof(Object).IsAssignableFrom(t);

		static FieldInfo[] Fields(Type t)
		{
			if (fieldCache.TryGetValue(t, out FieldInfo[] cached)) return cached;
			var chain = new List<Type>();
			for (Type b = t; b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType)
			{
				if (IsEngineObject(b) && b.Namespace != null && b.Namespace.StartsWith("UnityEngine")) break;
				chain.Insert(0, b);
			}
			var list = new List<FieldInfo>();
			foreach (Type b in chain)
				list.AddRange(b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSupported(f.FieldType))
					.OrderBy(f => f.MetadataToken));
			return fieldCache[t] = list.ToArray();
		}

		static bool IsLeaf(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string);

		static bool IsComposite(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || t.IsAbstract || t.IsInterface || IsEngineObject(t)) return false;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>)) return false;
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t);
		}

		static Type ElementType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
			return null;
		}

		static bool IsSupported(Type t)
		{
			if (IsLeaf(t) || IsComposite(t)) return true;
			Type e = ElementType(t);
			return e != null && (IsLeaf(e) || IsComposite(e));
		}

		static object NewInstance(Type t)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			return Blank.New(t);
		}

		// Unity never leaves a serialized string, array, list or nested class null.
		static object Filled(object value, Type t, int depth)
		{
			if (value != null || t.IsValueType) return value;
			if (IsComposite(t))
			{
				if (depth >= MaxDepth) return null;
				object o = NewInstance(t);
				FillNulls(o, t, depth + 1);
				return o;
			}
			if (t == typeof(string) || ElementType(t) != null) return NewInstance(t);
			return null;
		}

		static void FillNulls(object obj, Type type, int depth)
		{
			foreach (FieldInfo f in Fields(type))
			{
				object v = f.GetValue(obj);
				if (v == null) f.SetValue(obj, Filled(null, f.FieldType, depth));
				else if (IsComposite(f.FieldType) && depth < MaxDepth && !f.FieldType.IsValueType) FillNulls(v, f.FieldType, depth + 1);
			}
		}

		// ---- writing ----

		static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
		{
			w.WriteStartObject();
			if (depth < MaxDepth)
				foreach (FieldInfo f in Fields(type))
				{
					w.WritePropertyName(f.Name);
					WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
				}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
		{
			if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
			if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); return; }
			if (t.IsPrimitive) { WritePrimitive(w, v); return; }
			Type e = ElementType(t);
			if (e != null)
			{
				w.WriteStartArray();
				if (v != null) foreach (object item in (IEnumerable)v) WriteValue(w, item, e, depth);
				w.WriteEndArray();
				return;
			}
			v = Filled(v, t, depth);
			if (v == null) { w.WriteStartObject(); w.WriteEndObject(); return; }
			WriteObject(w, v, t, depth);
		}

		static void WritePrimitive(Utf8JsonWriter w, object v)
		{
			switch (v)
			{
				case bool b: w.WriteBooleanValue(b); break;
				case float f: if (float.IsFinite(f)) w.WriteNumberValue(f); else w.WriteNumberValue(0); break;
				case double d: if (double.IsFinite(d)) w.WriteNumberValue(d); else w.WriteNumberValue(0); break;
				default: w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); break;
			}
		}

		// ---- reading ----

		static void ReadFields(JsonElement el, object obj, Type type, int depth)
		{
			foreach (FieldInfo f in Fields(type))
			{
				if (el.TryGetProperty(f.Name, out JsonElement v))
				{
					object current = f.GetValue(obj);
					f.SetValue(obj, ReadValue(v, f.FieldType, current, depth + 1));
				}
				else if (f.GetValue(obj) == null)
					f.SetValue(obj, Filled(null, f.FieldType, depth + 1));
			}
		}

		static object ReadValue(JsonElement v, Type t, object current, int depth)
		{
			if (t == typeof(string))
				return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? "" : v.GetRawText();
			if (t.IsEnum)
			{
				if (v.ValueKind == JsonValueKind.String) return Enum.Parse(t, v.GetString(), true);
				return Enum.ToObject(t, ToNumber(v, typeof(long)));
			}
			if (t.IsPrimitive) return ToNumber(v, t);
			Type e = ElementType(t);
			if (e != null)
			{
				var items = new List<object>();
				if (v.ValueKind == JsonValueKind.Array)
					foreach (JsonElement item in v.EnumerateArray()) items.Add(ReadValue(item, e, null, depth));
				if (t.IsArray)
				{
					Array a = Array.CreateInstance(e, items.Count);
					for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
					return a;
				}
				var list = (IList)Activator.CreateInstance(t);
				foreach (object item in items) list.Add(item);
				return list;
			}
			// composite
			if (depth > MaxDepth) return current;
			object obj = current ?? NewInstance(t);
			if (v.ValueKind == JsonValueKind.Object) ReadFields(v, obj, t, depth);
			else FillNulls(obj, t, depth);
			return obj;
		}

		static object ToNumber(JsonElement v, Type t)
		{
			double d;
			switch (v.ValueKind)
			{
				case JsonValueKind.True: d = 1; break;
				case JsonValueKind.False: d = 0; break;
				case JsonValueKind.Number:
					if (t == typeof(long) && v.TryGetInt64(out long l)) return l;
					d = v.GetDouble(); break;
				case JsonValueKind.String:
					string s = v.GetString();
					if (t == typeof(bool)) return bool.TryParse(s, out bool b) ? b : s != "0" && s != "";
					d = double.Parse(s, CultureInfo.InvariantCulture); break;
				default: return Activator.CreateInstance(t);
			}
			if (t == typeof(bool)) return d != 0;
			if (t == typeof(float)) return (float)d;
			if (t == typeof(double)) return d;
			return Convert.ChangeType(Math.Truncate(d), t, CultureInfo.InvariantCulture);
		}
	}
}
