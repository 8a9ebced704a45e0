// Stand-in for UnityEngine.Object: identity, names, destruction with Unity's "destroyed equals null",
// and Instantiate, which clones a GameObject's whole tree with its components' serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int id = ++nextId;
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName ?? ""; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return id; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			StandIn.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { if (obj) obj.DestroyNow(); }

		internal virtual void DestroyNow() { destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keptOnLoad = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return StandIn.AllObjects<T>().ToArray();
		}
		public static T FindObjectOfType<T>() where T : Object
		{
			return StandIn.AllObjects<T>().FirstOrDefault();
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			// The array's element type is the type asked for, as Unity's is, so callers may cast it.
			Object[] found = StandIn.AllObjects<Object>().Where(type.IsInstanceOfType).ToArray();
			var typed = (Object[])Array.CreateInstance(type, found.Length);
			Array.Copy(found, typed, found.Length);
			return typed;
		}

		public static T Instantiate<T>(T original) where T : Object { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Clone(original, true, position, rotation);
		}

		static T Clone<T>(T original, bool place, Vector3 position, Quaternion rotation) where T : Object
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.objectName = original.name + "(Clone)";
				copy.id = ++nextId;
				return (T)copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(source, map);
			root.name = source.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			Transform rt = root.transform;
			if (place) { rt.position = position; rt.rotation = rotation; }
			StandIn.AddRoot(root);
			root.Wake();
			return original is GameObject ? (T)(Object)root : (T)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, true);
			map[src] = go;
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfValue = src.activeSelf;
			map[src.transform] = go.transform;
			go.transform.CopyLocal(src.transform);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Type t = c.GetType();
				Component copy = IsStandIn(t) ? (Component)c.MemberwiseClone() : (Component)Activator.CreateInstance(t, true);
				copy.ResetIdentity(go);
				if (copy is Behaviour b) b.enabledValue = ((Behaviour)c).enabled;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform)
			{
				GameObject cc = CopyTree(child.gameObject, map);
				cc.transform.SetParentRaw(go.transform);
			}
			return go;
		}

		internal void ResetIdentity(GameObject owner)
		{
			id = ++nextId;
			destroyed = false;
			if (this is Component comp) comp.Attach(owner);
		}

		static bool IsStandIn(Type t) { return t.Assembly == typeof(Object).Assembly; }

		// Unity's serialized fields: public ones and [SerializeField] ones, not static, readonly or [NonSerialized].
		static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] SerializedFields(Type t)
		{
			if (serialized.TryGetValue(t, out var fs)) return fs;
			var list = new List<FieldInfo>();
			for (Type k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(object); k = k.BaseType)
				foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (IsStandIn(k) || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
				}
			return serialized[t] = list.ToArray();
		}

		// What Unity's serializer gives a new script's empty serialized fields: "" for a string, an empty array
		// or List, and a new instance of a [Serializable] class.
		internal static void SerializationDefaults(object o, int depth = 0)
		{
			if (IsStandIn(o.GetType()) || depth > 7) return;
			foreach (var f in SerializedFields(o.GetType()))
			{
				Type t = f.FieldType;
				if (f.GetValue(o) != null || !Serializable(t)) continue;
				if (t == typeof(string)) f.SetValue(o, "");
				else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType) f.SetValue(o, Activator.CreateInstance(t));
				else if (!typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
				{
					object inst = Activator.CreateInstance(t);
					SerializationDefaults(inst, depth + 1);
					f.SetValue(o, inst);
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsSerializable && t.Assembly != typeof(object).Assembly && !t.IsAbstract && !t.IsInterface && t != typeof(object) && !typeof(Delegate).IsAssignableFrom(t));
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
		{
			bool standIn = IsStandIn(src.GetType());
			foreach (var f in SerializedFields(src.GetType()))
			{
				if (standIn && (f.Name == "owner" || f.DeclaringType == typeof(Object))) continue;
				object v = f.GetValue(src);
				if (standIn && v is Delegate) { f.SetValue(dst, null); continue; }
				if (standIn && !(v is Object) && !(v is IList)) continue;
				if (CopyValue(v, f.FieldType, map, depth, out object copy)) f.SetValue(dst, copy);
			}
		}

		static bool CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth, out object copy)
		{
			copy = v;
			if (v == null || v is string || type.IsPrimitive || type.IsEnum) return true;
			if (v is Object o) { if (map.TryGetValue(o, out var m)) copy = m; return true; }
			if (v is Delegate || depth > 7) return false;
			if (v is Array arr && arr.Rank == 1)
			{
				Type et = arr.GetType().GetElementType();
				var na = Array.CreateInstance(et, arr.Length);
				for (int i = 0; i < arr.Length; i++)
				{
					CopyValue(arr.GetValue(i), et, map, depth + 1, out object e);
					na.SetValue(e, i);
				}
				copy = na;
				return true;
			}
			Type vt = v.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = vt.GetGenericArguments()[0];
				var nl = (IList)Activator.CreateInstance(vt);
				foreach (object item in (IList)v)
				{
					CopyValue(item, et, map, depth + 1, out object e);
					nl.Add(e);
				}
				copy = nl;
				return true;
			}
			if (vt.IsValueType) return true;
			if (!vt.IsSerializable || vt.IsGenericType) return false;
			object inst = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(vt, true) : RuntimeHelpers.GetUninitializedObject(vt);
			CopyFields(v, inst, map, depth + 1);
			copy = inst;
			return true;
		}
	}

	public enum HideFlags { DontSave = 52 }
}
