// Stand-in for UnityEngine's physics queries (the engine is not here): rays are tested against the
// BoxColliders of active objects; nothing moves by physics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0
	}

	public struct Ray
	{
		internal Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		internal Collider hitCollider;
		internal float distance;

		public Collider collider
		{
			get { return hitCollider; }
		}
	}

	public class Collider : Component
	{
		// The ray's distance to this collider, or a negative number when it misses.
		internal virtual float Intersect(Ray ray)
		{
			return -1f;
		}
	}

	public sealed class BoxCollider : Collider
	{
		private Vector3 _center;
		private Vector3 _size = Vector3.one;

		public Vector3 center
		{
			set { _center = value; }
		}

		public Vector3 size
		{
			set { _size = value; }
		}

		// Slab test in the collider's local space; the ray parameter stays a world distance.
		internal override float Intersect(Ray ray)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformDirection(ray.direction);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z };
			float[] lo = { _center.x - _size.x / 2f, _center.y - _size.y / 2f, _center.z - _size.z / 2f };
			float[] hi = { _center.x + _size.x / 2f, _center.y + _size.y / 2f, _center.z + _size.z / 2f };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dd[i]) < 1e-9f)
				{
					if (oo[i] < Math.Min(lo[i], hi[i]) || oo[i] > Math.Max(lo[i], hi[i])) return -1f;
					continue;
				}
				float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || far < 0f) return -1f;
			return Math.Max(near, 0f);
		}
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray, float distance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in (Collider[])EngineHost.FindAll(typeof(Collider)))
			{
				float t = c.Intersect(ray);
				if (t >= 0f && t <= distance) hits.Add(new RaycastHit { hitCollider = c, distance = t });
			}
			return hits.ToArray();
		}

		// The nearest hit within distance.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit h in RaycastAll(ray, distance))
			{
				if (!found || h.distance < hitInfo.distance) hitInfo = h;
				found = true;
			}
			return found;
		}
	}
}
