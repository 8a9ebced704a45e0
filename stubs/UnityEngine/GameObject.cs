// Stand-in for UnityEngine.GameObject: a named node holding components, with active state, tag, layer,
// lookups by name and tag, and the lifecycle calls Unity makes when it is created, activated or deactivated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keptOnLoad;
		internal bool asset;
		string tagValue = "Untagged";

		public int layer;
		public string tag { get { return tagValue; } set { tagValue = value; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { if (!asset) StandIn.AddRoot(this); }
		internal GameObject(string name, bool detached)
		{
			this.name = name;
			asset = StandIn.buildingAssets;
			var t = new Transform();
			t.Attach(this);
			components.Add(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		internal bool Live { get { return !destroyed && !transform.root.gameObject.asset; } }

		public bool CompareTag(string t) { return tagValue == t; }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (!Live) return;
			if (!was && activeInHierarchy) Wake();
			else if (was && !activeInHierarchy) Sleep();
		}

		internal void Wake()
		{
			if (!Live || !activeInHierarchy) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) mb.Activate();
			foreach (Transform child in transform.Children()) child.gameObject.Wake();
		}

		internal void Sleep()
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb) mb.Deactivate(true);
			foreach (Transform child in transform.Children())
				if (child.gameObject.activeSelf) child.gameObject.Sleep();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			var c = (Component)Activator.CreateInstance(type, true);
			SerializationDefaults(c);
			c.Attach(this);
			components.Add(c);
			if (c is MonoBehaviour mb && Live && activeInHierarchy) mb.Activate();
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.Children()) Collect(child.gameObject, includeInactive, found);
		}
		public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var found = new List<T>();
			for (Transform t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents<T>());
			return found.ToArray();
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject root in StandIn.Roots())
				{
					if (root.name != parts[0]) continue;
					Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return StandIn.AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return StandIn.AllGameObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (Live && activeInHierarchy) Sleep();
			foreach (Transform child in transform.Children()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) c.DestroyNow();
			transform.SetParentRaw(null);
			StandIn.RemoveRoot(this);
			destroyed = true;
		}
	}
}
