// Stand-in for UnityEngine.Transform and RectTransform: the parent/children tree with local and world
// position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps each transform's local position, rotation and scale and its child list, deriving world
	/// values up the parent chain; unlike Unity, lossyScale is a plain per-axis product that
	/// ignores rotation.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		Transform parentValue;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal void CopyLocal(Transform t) { localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale; }
		internal List<Transform> Children() { return new List<Transform>(children); }

		public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// Enumerates a copy of the children, so reparenting during a foreach still visits every
		/// child; Unity's enumerator walks the live list by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return Children().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		/// <summary>
		/// Unlike Unity, nothing here stops p from being this transform or one of its descendants.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			SetParentRaw(p);
			if (p == null && gameObject.Live) StandIn.AddRoot(gameObject);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (!gameObject.Live) return;
			if (!wasActive && gameObject.activeInHierarchy) gameObject.Wake();
			else if (wasActive && !gameObject.activeInHierarchy) gameObject.Sleep();
		}
		internal void SetParentRaw(Transform p)
		{
			if (parentValue != null) parentValue.children.Remove(this);
			else if (p != null) StandIn.RemoveRoot(gameObject);
			parentValue = p;
			if (p != null) p.children.Add(this);
		}

		public void SetSiblingIndex(int index)
		{
			// A root transform keeps its place here; Unity reorders root objects among the scene's
			// roots.
			if (parentValue == null) return;
			parentValue.children.Remove(this);
			parentValue.children.Insert(Mathf.Clamp(index, 0, parentValue.children.Count), this);
		}

		// A name, or a path of names separated by '/', below this transform (inactive children included).
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Inverse(parentValue.rotation) * value; }
		}
		public Vector3 lossyScale
		{
			get { Vector3 p = parentValue == null ? Vector3.one : parentValue.lossyScale; return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		// Setting right or up turns the transform about z to point that axis along the vector.
		public Vector3 right
		{
			get { return rotation * new Vector3(1f, 0f, 0f); }
			set { rotation = Quaternion.Euler(0f, 0f, (float)System.Math.Atan2(value.y, value.x) * Mathf.Rad2Deg); }
		}
		public Vector3 up
		{
			get { return rotation * new Vector3(0f, 1f, 0f); }
			set { rotation = Quaternion.Euler(0f, 0f, (float)System.Math.Atan2(-value.x, value.y) * Mathf.Rad2Deg); }
		}
		// Setting forward turns the transform to look along the vector, with no roll (as LookRotation with up = y).
		public Vector3 forward
		{
			get { return rotation * new Vector3(0f, 0f, 1f); }
			set
			{
				Vector3 d = value.normalized;
				rotation = Quaternion.Euler(-(float)System.Math.Asin(d.y) * Mathf.Rad2Deg, (float)System.Math.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0f);
			}
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + localRotation * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			return parentValue == null ? local : parentValue.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = parentValue == null ? p : parentValue.InverseTransformPoint(p);
			Vector3 v = Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
		// Translate and Rotate work in the transform's own axes, as Unity's do by default.
		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 axis, float angle)
		{
			Vector3 a = axis.normalized * Mathf.Sin(angle * Mathf.Deg2Rad / 2f);
			localRotation = localRotation * new Quaternion(a.x, a.y, a.z, Mathf.Cos(angle * Mathf.Deg2Rad / 2f));
		}

		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
	}

	/// <summary>
	/// Only sizeDelta is kept; Unity's anchors, pivot and rect are absent, so the corners come out
	/// centred whatever the pivot would be.
	/// </summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;

		// Corners in world space of a rect of sizeDelta centred on the transform: bottom-left, top-left, top-right, bottom-right.
		public void GetWorldCorners(Vector3[] corners)
		{
			float w = sizeDelta.x / 2f, h = sizeDelta.y / 2f;
			corners[0] = TransformPoint(new Vector3(-w, -h, 0f));
			corners[1] = TransformPoint(new Vector3(-w, h, 0f));
			corners[2] = TransformPoint(new Vector3(w, h, 0f));
			corners[3] = TransformPoint(new Vector3(w, -h, 0f));
		}
	}
}
