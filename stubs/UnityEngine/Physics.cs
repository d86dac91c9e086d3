// Stand-in for Unity's physics queries (engine not on this machine): rays against colliders; a collider without real geometry is a quad in its local XY plane (a mesh collider's over its mesh's bounds, else a unit quad) with UVs 0..1.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 mOrigin, mDir;
		public Ray(Vector3 origin, Vector3 direction) { mOrigin = origin; mDir = direction.normalized; }
		public Vector3 origin { get { return mOrigin; } set { mOrigin = value; } }
		public Vector3 direction { get { return mDir; } }
		public Vector3 GetPoint(float distance) { return mOrigin + mDir * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Vector2 textureCoord;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Collider : Component
	{
		internal static List<Collider> sAll = new List<Collider>();
		public bool enabled = true, isTrigger;
		public Collider() { sAll.Add(this); }

		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return false;
			if (!Hit(ray, maxDistance, ref hit)) return false;
			hit.collider = this;
			return true;
		}

		// Its middle in the world (the engine's bounds.center), where the host taps it.
		internal virtual Vector3 Centre { get { return transform.TransformPoint(Quad.center); } }

		// Where its quad lies in its local space: a unit quad at its origin.
		internal virtual Bounds Quad { get { return new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f)); } }

		// Two-sided quad over its bounds' XY, at their centre's depth.
		internal virtual bool Hit(Ray ray, float max, ref RaycastHit hit)
		{
			Transform t = transform;
			Bounds b = Quad;
			Vector3 h = b.size * 0.5f;
			Vector3 o = t.TransformPoint(b.center + new Vector3(-h.x, -h.y, 0)), eu = t.TransformPoint(b.center + new Vector3(h.x, -h.y, 0)) - o, ev = t.TransformPoint(b.center + new Vector3(-h.x, h.y, 0)) - o;
			Vector3 n = Vector3.Cross(eu, ev);
			float den = Vector3.Dot(n, ray.direction);
			if (Math.Abs(den) < 1e-12f) return false;
			float d = Vector3.Dot(n, o - ray.origin) / den;
			if (d < 0 || d > max) return false;
			Vector3 q = ray.GetPoint(d) - o;
			// Solve q = u*eu + v*ev in the plane.
			float uu = Vector3.Dot(eu, eu), uv = Vector3.Dot(eu, ev), vv = Vector3.Dot(ev, ev), qu = Vector3.Dot(q, eu), qv = Vector3.Dot(q, ev);
			float det = uu * vv - uv * uv;
			if (Math.Abs(det) < 1e-20f) return false;
			float u = (qu * vv - qv * uv) / det, v = (qv * uu - qu * uv) / det;
			if (u < 0 || u > 1 || v < 0 || v > 1) return false;
			hit.point = ray.GetPoint(d); hit.distance = d; hit.textureCoord = new Vector2(u, v);
			return true;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override Bounds Quad { get { return sharedMesh != null ? sharedMesh.bounds : base.Quad; } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;

		internal override Vector3 Centre { get { return transform.TransformPoint(center); } }

		internal override bool Hit(Ray ray, float max, ref RaycastHit hit)
		{
			// World sizes of the local axes, through the transform.
			Transform t = transform;
			Vector3 ax = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up, p1 = direction == 0 ? Vector3.up : Vector3.right, p2 = direction == 2 ? Vector3.up : Vector3.forward;
			Vector3 c = t.TransformPoint(center), w = t.TransformPoint(center + ax) - c;
			float sa = w.magnitude, r = radius * Math.Max((t.TransformPoint(center + p1) - c).magnitude, (t.TransformPoint(center + p2) - c).magnitude);
			float half = Math.Max(height * sa * 0.5f - r, 0f);
			w = w.normalized;
			Vector3 pa = c - w * half, pb = c + w * half, ba = pb - pa, oa = ray.origin - pa, rd = ray.direction;
			float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, rd), baoa = Vector3.Dot(ba, oa), rdoa = Vector3.Dot(rd, oa), oaoa = Vector3.Dot(oa, oa);
			float a = baba - bard * bard, b = baba * rdoa - baoa * bard, k = baba * oaoa - baoa * baoa - r * r * baba, d = -1f;
			if (a > 1e-12f && b * b - a * k >= 0)
			{
				float tt = (-b - (float)Math.Sqrt(b * b - a * k)) / a, y = baoa + tt * bard;
				if (y > 0 && y < baba) d = tt;
			}
			if (d < 0)
			{
				// End caps: nearest sphere hit.
				foreach (Vector3 e in new[] { pa, pb })
				{
					Vector3 oc = ray.origin - e;
					float bb = Vector3.Dot(rd, oc), h = bb * bb - (Vector3.Dot(oc, oc) - r * r);
					if (h < 0) continue;
					float tt = -bb - (float)Math.Sqrt(h);
					if (tt >= 0 && (d < 0 || tt < d)) d = tt;
				}
			}
			if (d < 0 || d > max) return false;
			hit.point = ray.GetPoint(d); hit.distance = d;
			return true;
		}
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~4;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }

		// Nearest hit among live, enabled colliders on the masked layers.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			Collider.sAll.RemoveAll(c => c == null || c.gameObject == null);
			foreach (Collider c in Collider.sAll.ToArray())
			{
				RaycastHit h;
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.Raycast(ray, out h, maxDistance)) continue;
				// Placeholder meshes have no shape: where colliders lie at the same depth, the one the host's finger is on is in front.
				if (!any || h.distance < hitInfo.distance || (h.distance == hitInfo.distance && c.gameObject == EngineHost.sPointed)) hitInfo = h;
				any = true;
			}
			return any;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
		{
			return Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), DefaultRaycastLayers);
		}
	}
}
