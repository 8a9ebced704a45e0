// Stand-in for UnityEngine.JsonUtility: Unity's field rules (public or [SerializeField] instance fields that are not
// readonly or [NonSerialized]; primitives, strings, enums as ints, arrays and List<T>, nested [Serializable] types
// and Unity structs such as Vector2), read and written with System.Text.Json.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldsOf = new ConcurrentDictionary<Type, FieldInfo[]>();
		static readonly Assembly engine = typeof(JsonUtility).Assembly;

		public static string ToJson(object obj)
		{
			if (obj == null) return "";
			var stream = new MemoryStream();
			using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				WriteObject(w, obj, obj.GetType(), 0);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) return default;
			try
			{
				using JsonDocument doc = JsonDocument.Parse(json);
				if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
				return (T)ReadObject(doc.RootElement, typeof(T));
			}
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
		}

		// The fields Unity serializes, base class first; the engine's own classes (MonoBehaviour…) add none.
		static FieldInfo[] Fields(Type type)
		{
			return fieldsOf.GetOrAdd(type, t =>
			{
				var chain = new List<Type>();
				for (Type c = t; c != null && c != typeof(object) && c != typeof(ValueType); c = c.BaseType)
					if (c.IsValueType || c.Assembly != engine) chain.Insert(0, c);
				return chain.SelectMany(c => c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					.Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serialized(f.FieldType))
					.ToArray();
			});
		}

		static bool Serialized(Type t)
		{
			if (Element(t) is Type e) return !(Element(e) is Type) && Plain(e);
			return Plain(t);
		}

		static bool Plain(Type t)
		{
			if (t.IsPrimitive) return t != typeof(char) && t != typeof(IntPtr) && t != typeof(UIntPtr);
			if (t == typeof(string) || t.IsEnum) return true;
			if (t.IsValueType && t.Assembly == engine) return true;
			if (t.Assembly == typeof(object).Assembly || t.IsAbstract || t.IsGenericTypeDefinition || typeof(Object).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		// The element type of an array or List<T>, else null.
		static Type Element(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
			return null;
		}

		static object New(Type t)
		{
			if (t.IsValueType) return Activator.CreateInstance(t);
			ConstructorInfo c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return c != null ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
		}

		// --- writing ---
		static void WriteObject(Utf8JsonWriter w, object obj, Type t, int depth)
		{
			w.WriteStartObject();
			if (obj == null && depth <= 10) obj = New(t);
			if (obj != null)
				foreach (FieldInfo f in Fields(t))
				{
					w.WritePropertyName(f.Name);
					WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
				}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
		{
			if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
			else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
			else if (t == typeof(float)) w.WriteRawValue(Number((float)v));
			else if (t == typeof(double)) w.WriteRawValue(Number((double)v));
			else if (t.IsEnum) w.WriteRawValue(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture));
			else if (t.IsPrimitive) w.WriteRawValue(((IFormattable)v).ToString(null, CultureInfo.InvariantCulture));
			else if (Element(t) is Type e)
			{
				w.WriteStartArray();
				if (v != null) foreach (object item in (IEnumerable)v) WriteValue(w, item, e, depth);
				w.WriteEndArray();
			}
			else WriteObject(w, v, t, depth);
		}

		// Round-trippable, and with a decimal point on whole numbers as Unity prints them (1.0).
		static string Number(double d)
		{
			string s = d.ToString("R", CultureInfo.InvariantCulture);
			return s.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0 ? s + ".0" : s;
		}
		static string Number(float f)
		{
			string s = f.ToString("R", CultureInfo.InvariantCulture);
			return s.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0 ? s + ".0" : s;
		}

		// --- reading: unknown keys are ignored, missing or mismatched ones keep the defaults ---
		static object ReadObject(JsonElement e, Type t)
		{
			object obj = New(t);
			FieldInfo[] fields = Fields(t);
			foreach (JsonProperty p in e.EnumerateObject())
			{
				FieldInfo f = Array.Find(fields, x => x.Name == p.Name);
				if (f != null && Read(p.Value, f.FieldType, out object v)) f.SetValue(obj, v);
			}
			return obj;
		}

		static bool Read(JsonElement e, Type t, out object v)
		{
			v = null;
			switch (e.ValueKind)
			{
				case JsonValueKind.String:
					if (t == typeof(string)) v = e.GetString();
					else if (t.IsEnum && Enum.TryParse(t, e.GetString(), out object en)) v = en;
					break;
				case JsonValueKind.True:
				case JsonValueKind.False:
					if (t == typeof(bool)) v = e.GetBoolean();
					break;
				case JsonValueKind.Number:
					if (t == typeof(float)) v = (float)e.GetDouble();
					else if (t == typeof(double)) v = e.GetDouble();
					else if (t.IsEnum) v = Enum.ToObject(t, e.TryGetInt64(out long n) ? n : (long)e.GetDouble());
					else if (t.IsPrimitive && t != typeof(bool))
						v = Convert.ChangeType(e.TryGetInt64(out long i) ? i : (long)e.GetDouble(), t, CultureInfo.InvariantCulture);
					break;
				case JsonValueKind.Array:
					if (Element(t) is Type et)
					{
						var items = new List<object>();
						foreach (JsonElement x in e.EnumerateArray())
							items.Add(Read(x, et, out object item) ? item : (et.IsValueType ? Activator.CreateInstance(et) : null));
						if (t.IsArray)
						{
							Array a = Array.CreateInstance(et, items.Count);
							for (int k = 0; k < items.Count; k++) a.SetValue(items[k], k);
							v = a;
						}
						else
						{
							var list = (IList)Activator.CreateInstance(t);
							foreach (object item in items) list.Add(item);
							v = list;
						}
					}
					break;
				case JsonValueKind.Object:
					if (!t.IsPrimitive && t != typeof(string) && !t.IsEnum && Element(t) == null) v = ReadObject(e, t);
					break;
			}
			return v != null;
		}
	}
}
