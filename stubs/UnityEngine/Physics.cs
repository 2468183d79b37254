// Plain stand-in of the Unity engine's physics: colliders are axis-aligned boxes from the world
// position and scale; overlaps that begin send OnCollisionEnter or OnTriggerEnter, and rays test
// against the boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
		internal virtual Vector3 Extents(Vector3 scale) => Vector3.zero;
		internal Vector3 Center => transform.position + Offset;
		internal virtual Vector3 Offset => Vector3.zero;
		internal Vector3 Half
		{
			get
			{
				Vector3 e = Extents(transform.lossyScale);
				return new Vector3(Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z));
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Vector3 Offset => Vector3.Scale(center, transform.lossyScale);
		internal override Vector3 Extents(Vector3 scale) => Vector3.Scale(size, scale) / 2;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		/// <summary>
		/// The sphere is tested as a cube of side 2r, with r scaled by the largest axis, unlike
		/// Unity's true sphere. Boxes near its corners therefore overlap here when Unity would
		/// report no contact.
		/// </summary>
		internal override Vector3 Extents(Vector3 scale)
		{
			float r = radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
			return new Vector3(r, r, r);
		}
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts;
	}

	public static class Physics
	{
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> All() => Engine.objects.SelectMany(o => o.components.OfType<Collider>()).ToList();

		/// <summary>
		/// Only Enter messages are sent, and no Rigidbody is needed. Unity also sends Stay and Exit
		/// messages, and needs a Rigidbody on one of the two sides.
		/// </summary>
		internal static void Collide()
		{
			List<Collider> all = All();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (ReferenceEquals(a.gameObject, b.gameObject) || a.gone || b.gone || !Overlap(a, b)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					if (a.isTrigger || b.isTrigger)
					{
						SendAll(a.gameObject, "OnTriggerEnter", b);
						SendAll(b.gameObject, "OnTriggerEnter", a);
					}
					else
					{
						SendAll(a.gameObject, "OnCollisionEnter", Contact(a, b));
						SendAll(b.gameObject, "OnCollisionEnter", Contact(b, a));
					}
				}
			touching = now;
		}

		static void SendAll(GameObject receiver, string message, object arg)
		{
			foreach (MonoBehaviour b in receiver.components.OfType<MonoBehaviour>().ToList())
				if (b.started) Engine.Send(b, message, arg);
		}

		static bool Overlap(Collider a, Collider b)
		{
			Vector3 d = a.Center - b.Center, h = a.Half + b.Half;
			return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y && Math.Abs(d.z) < h.z;
		}

		// The contact as the receiver sees it: the nearest point of the other's box, and the axis of
		// least overlap pointing from the other toward the receiver.
		static Collision Contact(Collider receiver, Collider other)
		{
			Vector3 rc = receiver.Center, oc = other.Center, oh = other.Half, d = rc - oc, h = receiver.Half + oh;
			Vector3 point = new Vector3(Math.Clamp(rc.x, oc.x - oh.x, oc.x + oh.x), Math.Clamp(rc.y, oc.y - oh.y, oc.y + oh.y), Math.Clamp(rc.z, oc.z - oh.z, oc.z + oh.z));
			float ox = h.x - Math.Abs(d.x), oy = h.y - Math.Abs(d.y), oz = h.z - Math.Abs(d.z);
			Vector3 normal = ox <= oy && ox <= oz ? new Vector3(Mathf.Sign(d.x), 0, 0)
				: oy <= oz ? new Vector3(0, Mathf.Sign(d.y), 0) : new Vector3(0, 0, Mathf.Sign(d.z));
			return new Collision { gameObject = other.gameObject, contacts = new[] { new ContactPoint { point = point, normal = normal } } };
		}

		// True when the ray meets a box within distance; a box that holds the origin does not count.
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
		{
			Vector3 dir = direction.normalized;
			foreach (Collider c in All())
			{
				Vector3 lo = c.Center - c.Half, hi = c.Center + c.Half;
				if (origin.x > lo.x && origin.x < hi.x && origin.y > lo.y && origin.y < hi.y && origin.z > lo.z && origin.z < hi.z) continue;
				float tmin = 0, tmax = distance;
				if (Slab(origin.x, dir.x, lo.x, hi.x, ref tmin, ref tmax) && Slab(origin.y, dir.y, lo.y, hi.y, ref tmin, ref tmax)
					&& Slab(origin.z, dir.z, lo.z, hi.z, ref tmin, ref tmax)) return true;
			}
			return false;
		}

		static bool Slab(float o, float d, float lo, float hi, ref float tmin, ref float tmax)
		{
			if (Math.Abs(d) < 1e-7f) return o >= lo && o <= hi;
			float t1 = (lo - o) / d, t2 = (hi - o) / d;
			tmin = Math.Max(tmin, Math.Min(t1, t2));
			tmax = Math.Min(tmax, Math.Max(t1, t2));
			return tmin <= tmax;
		}
	}
}
