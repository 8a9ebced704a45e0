// Stand-in for UnityEngine.Physics2D (with RaycastHit2D, ContactFilter2D, LayerMask and Rigidbody2D): its queries
// answered from the live colliders' shapes, and the trigger messages sent each physics step; no simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics2D
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static bool autoSyncTransforms = true;

		// Nothing collides without a simulation, so there is nothing to ignore.
		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true) { }

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
		{
			return First(LinecastAll(start, end, layerMask));
		}
		public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
		{
			return Cast(start, end - start, (end - start).magnitude, 0f, layerMask);
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return First(RaycastAll(origin, direction, distance, layerMask));
		}
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, distance, 0f, layerMask);
		}

		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return First(CircleCastAll(origin, radius, direction, distance, layerMask));
		}
		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, distance, Math.Max(0f, radius), layerMask);
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
		}
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			return Overlap(Shape2D.Circle(point, radius), layerMask);
		}

		// The axis-aligned rectangle with corners pointA and pointB.
		public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
		{
			Vector2 min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
			Vector2 max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
			return Overlap(Shape2D.Box((min + max) / 2f, max - min, 0f), layerMask).FirstOrDefault();
		}

		// A box of size centred on point, turned by angle degrees.
		public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
		{
			return Overlap(Shape2D.Box(point, size, angle), layerMask);
		}

		// The colliders that overlap collider and pass the filter, written into results; returns how many.
		public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, Collider2D[] results)
		{
			if (collider == null || !collider.InScene) return 0;
			Shape2D shape = collider.Shape();
			int n = 0;
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (n >= results.Length) break;
				if (c == collider || !c.enabled || (c.isTrigger && !contactFilter.useTriggers)) continue;
				if (contactFilter.useLayerMask && !InMask(c, contactFilter.layerMask)) continue;
				if (c.Shape().Overlaps(shape)) results[n++] = c;
			}
			return n;
		}

		static bool InMask(Collider2D c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }

		// FindObjectsOfType finds only the live scene's active objects, so enabled is all InScene adds.
		static IEnumerable<Collider2D> Colliders(int layerMask)
		{
			return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && InMask(c, layerMask));
		}

		static Collider2D[] Overlap(Shape2D shape, int layerMask)
		{
			shape.Box(out Vector2 min, out Vector2 max);
			return Colliders(layerMask).Where(c => { Shape2D s = c.Shape(); return s.Near(min, max) && s.Overlaps(shape); }).ToArray();
		}

		// Each collider's first touch by a circle of radius (0 for a ray) moved from origin along direction for
		// up to distance, nearest first.
		static RaycastHit2D[] Cast(Vector2 origin, Vector2 direction, float distance, float radius, int layerMask)
		{
			Vector2 dir = direction.normalized;
			if (float.IsNaN(distance) || distance < 0f) distance = 0f;
			Vector2 end = float.IsInfinity(distance) ? origin : origin + dir * distance, r = Vector2.one * radius;
			Vector2 min = new Vector2(Math.Min(origin.x, end.x), Math.Min(origin.y, end.y)) - r;
			Vector2 max = new Vector2(Math.Max(origin.x, end.x), Math.Max(origin.y, end.y)) + r;
			var hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Colliders(layerMask))
			{
				Shape2D s = c.Shape();
				if (!float.IsInfinity(distance) && !s.Near(min, max)) continue;
				if (!s.Cast(origin, dir, distance, radius, out float t, out Vector2 point, out Vector2 normal)) continue;
				hits.Add(new RaycastHit2D(c, point, normal, t));
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		static RaycastHit2D First(RaycastHit2D[] hits) { return hits.Length > 0 ? hits[0] : new RaycastHit2D(); }

		// The pairs of colliders that touched at the last step.
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		// After FixedUpdate, as Unity does: each pair of live colliders that overlap, one a trigger and one on a Rigidbody2D
		// (not the same), gets OnTriggerEnter2D at the first step, OnTriggerStay2D at the next ones, and OnTriggerExit2D
		// when they part or one leaves the scene.
		internal static void Step()
		{
			var all = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled)
				.Select(c => (collider: c, body: c.GetComponentInParent<Rigidbody2D>(), shape: c.Shape())).ToArray();
			var now = new HashSet<(Collider2D, Collider2D)>();
			foreach (var a in all)
			{
				if (a.body == null) continue;
				a.shape.Box(out Vector2 min, out Vector2 max);
				foreach (var b in all)
					if ((a.collider.isTrigger || b.collider.isTrigger) && b.body != a.body && !now.Contains((b.collider, a.collider))
						&& b.shape.Near(min, max) && b.shape.Overlaps(a.shape)) now.Add((a.collider, b.collider));
			}
			foreach (var p in now) Send(p, touching.Contains(p) || touching.Contains((p.Item2, p.Item1)) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			foreach (var p in touching) if (!now.Contains(p) && !now.Contains((p.Item2, p.Item1))) Send(p, "OnTriggerExit2D");
			touching = now;
		}
		internal static void Reset() { touching.Clear(); }

		// To the scripts on each collider's object and on its body's, with the other collider.
		static void Send((Collider2D a, Collider2D b) p, string message)
		{
			foreach (var (self, other) in new[] { (p.a, p.b), (p.b, p.a) })
			{
				var objects = new List<GameObject> { self.gameObject };
				Rigidbody2D body = self.GetComponentInParent<Rigidbody2D>();
				if (body != null && body.gameObject != self.gameObject) objects.Add(body.gameObject);
				foreach (GameObject go in objects)
					foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>()) if (!m.destroyed) m.Send(message, other);
			}
		}
	}

	public struct RaycastHit2D
	{
		Collider2D hitCollider;

		public RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance)
		{
			hitCollider = collider;
			this.point = point;
			this.normal = normal;
			this.distance = distance;
		}

		public Collider2D collider { get { return hitCollider; } }
		public Transform transform { get { return hitCollider != null ? hitCollider.transform : null; } }
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }

		public static implicit operator bool(RaycastHit2D hit) { return hit.hitCollider != null; }
	}

	public struct ContactFilter2D
	{
		public bool useTriggers;
		public bool useLayerMask;
		public LayerMask layerMask;

		public void SetLayerMask(LayerMask layerMask)
		{
			this.layerMask = layerMask;
			useLayerMask = true;
		}
	}

	// A set of layers as bits; layer names come from a table with Unity's built-in layers, and any other name
	// gets the next free layer from 8 the first time it is asked for.
	public struct LayerMask
	{
		int mask;

		static readonly string[] names = new string[32];
		static LayerMask()
		{
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
		}

		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = Array.IndexOf(names, layerName);
			if (i >= 0) return i;
			for (i = 8; i < 32; i++)
				if (names[i] == null) { names[i] = layerName; return i; }
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0) m |= 1 << layer;
			}
			return m;
		}
	}

	// No simulation: the body's position is its transform's.
	public class Rigidbody2D : Component
	{
		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		public void MovePosition(Vector2 position) { this.position = position; }
	}
}
