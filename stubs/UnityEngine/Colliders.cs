// Stand-in for UnityEngine.Collider2D and its Box, Circle, Polygon and Edge kinds: each one's shape placed in
// world space by its transform (position, rotation, lossy scale) and offset, for the Physics2D queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		// Axis-aligned box around the shape in world space.
		public Bounds bounds
		{
			get
			{
				Shape2D s = Shape();
				float z = transform.position.z;
				if (s.Empty) return new Bounds(new Vector3(transform.position.x, transform.position.y, z), Vector3.zero);
				s.Box(out Vector2 min, out Vector2 max);
				return new Bounds(new Vector3((min.x + max.x) / 2f, (min.y + max.y) / 2f, z), new Vector3(max.x - min.x, max.y - min.y, 0f));
			}
		}

		public bool OverlapPoint(Vector2 point) { return InScene && Shape().Contains(point); }

		// In the physics world: enabled, on an active object of the live scene.
		internal bool InScene { get { return enabled && !destroyed && gameObject.Live && gameObject.activeInHierarchy; } }

		internal virtual Shape2D Shape() { return Shape2D.Polygon(false); }
		internal Vector2 World(Vector2 local) { return transform.TransformPoint(local + offset); }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override Shape2D Shape()
		{
			float w = size.x / 2f, h = size.y / 2f;
			return Shape2D.Polygon(true, new[] { World(new Vector2(-w, -h)), World(new Vector2(-w, h)), World(new Vector2(w, h)), World(new Vector2(w, -h)) });
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Shape2D Shape()
		{
			Vector3 s = transform.lossyScale;
			return Shape2D.Circle(World(Vector2.zero), radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		Vector2[] path = { new Vector2(-0.5f, -0.5f), new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, -0.5f) };

		public Vector2[] points { get { return (Vector2[])path.Clone(); } set { path = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }

		internal override Shape2D Shape() { return Shape2D.Polygon(true, Array.ConvertAll(path, World)); }
	}

	public class EdgeCollider2D : Collider2D
	{
		Vector2[] path = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

		public Vector2[] points { get { return (Vector2[])path.Clone(); } set { path = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }

		internal override Shape2D Shape() { return Shape2D.Polygon(false, Array.ConvertAll(path, World)); }
	}

	// A shape in world space: a circle, or paths of points (closed polygons, or an open chain of edges).
	internal sealed class Shape2D
	{
		const float Eps = 1e-5f;
		bool circle, closed;
		Vector2 center;
		float radius;
		Vector2[][] paths = new Vector2[0][];

		public static Shape2D Circle(Vector2 c, float r) { return new Shape2D { circle = true, center = c, radius = r }; }
		public static Shape2D Polygon(bool closed, params Vector2[][] paths) { return new Shape2D { closed = closed, paths = paths }; }
		public static Shape2D Box(Vector2 center, Vector2 size, float angle)
		{
			double rad = angle * Math.PI / 180.0;
			float c = (float)Math.Cos(rad), s = (float)Math.Sin(rad);
			var pts = new Vector2[4];
			for (int i = 0; i < 4; i++)
			{
				float x = (i == 0 || i == 1 ? -0.5f : 0.5f) * size.x, y = (i == 0 || i == 3 ? -0.5f : 0.5f) * size.y;
				pts[i] = center + new Vector2(x * c - y * s, x * s + y * c);
			}
			return Polygon(true, pts);
		}

		public bool Empty { get { return !circle && Array.TrueForAll(paths, p => p.Length == 0); } }

		IEnumerable<(Vector2 a, Vector2 b)> Edges()
		{
			foreach (Vector2[] p in paths)
			{
				for (int i = 0; i + 1 < p.Length; i++) yield return (p[i], p[i + 1]);
				if (closed && p.Length > 2) yield return (p[p.Length - 1], p[0]);
				if (p.Length == 1) yield return (p[0], p[0]);
			}
		}

		public void Box(out Vector2 min, out Vector2 max)
		{
			if (circle) { min = center - Vector2.one * radius; max = center + Vector2.one * radius; return; }
			min = new Vector2(float.MaxValue, float.MaxValue);
			max = new Vector2(float.MinValue, float.MinValue);
			foreach (Vector2[] p in paths)
				foreach (Vector2 v in p)
				{
					min = new Vector2(Math.Min(min.x, v.x), Math.Min(min.y, v.y));
					max = new Vector2(Math.Max(max.x, v.x), Math.Max(max.y, v.y));
				}
		}

		// Whether the shape's box meets the box min..max (a quick test before the exact ones).
		public bool Near(Vector2 min, Vector2 max)
		{
			if (Empty) return false;
			Box(out Vector2 a, out Vector2 b);
			return a.x <= max.x + Eps && b.x >= min.x - Eps && a.y <= max.y + Eps && b.y >= min.y - Eps;
		}

		// Inside a circle or closed polygon (even-odd over all paths), or on an edge chain.
		public bool Contains(Vector2 p)
		{
			if (circle) return (p - center).magnitude <= radius;
			return (closed && Inside(p)) || Distance(p) <= Eps;
		}

		bool Inside(Vector2 p)
		{
			bool inside = false;
			foreach (Vector2[] path in paths)
				for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
				{
					Vector2 a = path[i], b = path[j];
					if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
				}
			return inside;
		}

		// Distance from p to the shape: 0 inside it.
		public float Distance(Vector2 p)
		{
			if (circle) return Math.Max(0f, (p - center).magnitude - radius);
			float best = float.PositiveInfinity;
			foreach (var e in Edges()) best = Math.Min(best, (p - ClosestOnSegment(p, e.a, e.b)).magnitude);
			if (closed && best > Eps && Inside(p)) return 0f;
			return best;
		}

		// The point of the shape's outline nearest to p.
		Vector2 Closest(Vector2 p)
		{
			if (circle)
			{
				Vector2 d = p - center;
				return d.magnitude < Eps ? center : center + d.normalized * radius;
			}
			Vector2 best = p;
			float bestD = float.PositiveInfinity;
			foreach (var e in Edges())
			{
				Vector2 q = ClosestOnSegment(p, e.a, e.b);
				float d = (p - q).magnitude;
				if (d < bestD) { bestD = d; best = q; }
			}
			return best;
		}

		public bool Overlaps(Shape2D o)
		{
			if (Empty || o.Empty) return false;
			if (circle && o.circle) return (center - o.center).magnitude <= radius + o.radius;
			if (circle) return o.Distance(center) <= radius;
			if (o.circle) return Distance(o.center) <= o.radius;
			foreach (var e in Edges())
				foreach (var f in o.Edges())
					if (SegmentsCross(e.a, e.b, f.a, f.b)) return true;
			foreach (Vector2[] p in paths) if (p.Length > 0 && o.closed && o.Inside(p[0])) return true;
			foreach (Vector2[] p in o.paths) if (p.Length > 0 && closed && Inside(p[0])) return true;
			return false;
		}

		// A circle of radius r (0 for a ray) swept from o along the unit direction dir for up to max: the first
		// touch, as the distance t along dir, the contact point on the shape and the normal there. Touching at
		// the start is a hit at t = 0 with the normal against dir.
		public bool Cast(Vector2 o, Vector2 dir, float max, float r, out float t, out Vector2 point, out Vector2 normal)
		{
			t = 0f; point = o; normal = -dir;
			if (Empty) return false;
			if (Distance(o) <= r)
			{
				if (!Contains(o)) point = Closest(o);
				return true;
			}
			if (dir == Vector2.zero) return false;
			t = float.PositiveInfinity;
			if (circle)
			{
				if (!RayCircle(o, dir, center, radius + r, out t) || t > max) return false;
				Vector2 n = (o + dir * t - center).normalized;
				point = center + n * radius;
				normal = n;
				return true;
			}
			Vector2 ea = Vector2.zero, eb = Vector2.zero;
			foreach (var e in Edges())
			{
				float te = float.PositiveInfinity;
				if (r <= 0f) RaySegment(o, dir, e.a, e.b, out te);
				else
				{
					Vector2 side = Perp((e.b - e.a).normalized) * r;
					if (RayCircle(o, dir, e.a, r, out float tc)) te = Math.Min(te, tc);
					if (RayCircle(o, dir, e.b, r, out tc)) te = Math.Min(te, tc);
					if (RaySegment(o, dir, e.a + side, e.b + side, out tc)) te = Math.Min(te, tc);
					if (RaySegment(o, dir, e.a - side, e.b - side, out tc)) te = Math.Min(te, tc);
				}
				if (te < t) { t = te; ea = e.a; eb = e.b; }
			}
			if (t > max) return false;
			Vector2 centroid = o + dir * t;
			point = ClosestOnSegment(centroid, ea, eb);
			Vector2 away = centroid - point;
			normal = away.magnitude > Eps ? away.normalized : Perp((eb - ea).normalized);
			if (Vector2.Dot(normal, dir) > 0f) normal = -normal;
			return true;
		}

		static Vector2 Perp(Vector2 v) { return new Vector2(-v.y, v.x); }
		static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

		static Vector2 ClosestOnSegment(Vector2 p, Vector2 a, Vector2 b)
		{
			Vector2 ab = b - a;
			float len2 = Vector2.Dot(ab, ab);
			if (len2 <= 0f) return a;
			return a + ab * Math.Clamp(Vector2.Dot(p - a, ab) / len2, 0f, 1f);
		}

		// Entry distance of a ray (unit dir) into a circle, from outside it.
		static bool RayCircle(Vector2 o, Vector2 dir, Vector2 c, float r, out float t)
		{
			Vector2 m = o - c;
			float b = Vector2.Dot(dir, m), cc = Vector2.Dot(m, m) - r * r;
			float disc = b * b - cc;
			t = float.PositiveInfinity;
			if (disc < 0f) return false;
			float tt = -b - (float)Math.Sqrt(disc);
			if (tt < 0f) return false;
			t = tt;
			return true;
		}

		static bool RaySegment(Vector2 o, Vector2 dir, Vector2 a, Vector2 b, out float t)
		{
			t = float.PositiveInfinity;
			Vector2 e = b - a;
			float denom = Cross(dir, e);
			if (Math.Abs(denom) < 1e-9f) return false;
			Vector2 ao = a - o;
			float tt = Cross(ao, e) / denom, s = Cross(ao, dir) / denom;
			if (tt < 0f || s < -Eps || s > 1f + Eps) return false;
			t = tt;
			return true;
		}

		static bool SegmentsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
		{
			float d1 = Cross(b - a, c - a), d2 = Cross(b - a, d - a), d3 = Cross(d - c, a - c), d4 = Cross(d - c, b - c);
			if (((d1 > 0f && d2 < 0f) || (d1 < 0f && d2 > 0f)) && ((d3 > 0f && d4 < 0f) || (d3 < 0f && d4 > 0f))) return true;
			return (ClosestOnSegment(c, a, b) - c).magnitude <= Eps || (ClosestOnSegment(d, a, b) - d).magnitude <= Eps
				|| (ClosestOnSegment(a, c, d) - a).magnitude <= Eps || (ClosestOnSegment(b, c, d) - b).magnitude <= Eps;
		}
	}
}
