// Stand-in for UnityEngine.Physics, Rigidbody, Collision and LayerMask: ray, line, sphere and
// capsule queries over the colliders of the live scene objects (layer masks honoured) with plain
// shape math, and the trigger/collision messages of overlapping colliders. No motion is simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed partial class Physics
	{
		static IEnumerable<Collider> Colliders(int layerMask)
		{
			return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0);
		}

		/// <summary>Where the ray (direction of length 1) first meets c within distance; a ray that starts inside c doesn't hit it.</summary>
		static bool Cast(Collider c, Vector3 origin, Vector3 direction, float distance, out float hit)
		{
			hit = 0;
			if (!c.bounds.IntersectRay(origin, direction, out float t) || c.Distance(origin) <= 0) return false;
			for (int i = 0; i < 500 && t <= distance; i++)
			{
				float d = c.Distance(origin + direction * t);
				if (d < 1e-4f) { hit = t; return true; }
				t += d;
			}
			return false;
		}
		static IEnumerable<RaycastHit> Hits(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			direction = direction.normalized;
			foreach (Collider c in Colliders(layerMask))
				if (Cast(c, origin, direction, distance, out float t))
					yield return new RaycastHit { collider = c, distance = t, point = origin + direction * t };
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			bool any = false;
			foreach (RaycastHit h in Hits(origin, direction, distance, layerMask))
				if (!any || h.distance < hitInfo.distance) { hitInfo = h; any = true; }
			return any;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layermask)
		{
			return Hits(origin, direction, distance, layermask).ToArray();
		}
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
		{
			return Hits(start, end - start, (end - start).magnitude, layerMask).Any();
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Colliders(layerMask).Where(c => c.Distance(position) <= radius).ToArray();
		}
		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layermask)
		{
			return Colliders(layermask).Any(c => SegmentDistance(c, start, end) <= radius);
		}
		/// <summary>Least distance from the segment to c: the distance to a convex shape is convex along a line.</summary>
		static float SegmentDistance(Collider c, Vector3 a, Vector3 b)
		{
			float lo = 0, hi = 1;
			for (int i = 0; i < 40; i++)
			{
				float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
				if (c.Distance(Vector3.Lerp(a, b, m1)) < c.Distance(Vector3.Lerp(a, b, m2))) hi = m2; else lo = m1;
			}
			return c.Distance(Vector3.Lerp(a, b, (lo + hi) / 2));
		}

		// ---- trigger and collision messages
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>The rigidbody a collider moves with: on its object or a parent.</summary>
		internal static Rigidbody Body(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				Rigidbody[] r = t.gameObject.GetComponents<Rigidbody>();
				if (r.Length > 0) return r[0];
			}
			return null;
		}

		/// <summary>Once a frame, after FixedUpdate: sends OnTrigger/OnCollision Enter, Stay and Exit for
		/// every pair of live colliders whose bounds overlap and of which at least one has a rigidbody
		/// (trigger messages if either is a trigger), to both objects.</summary>
		internal static void Step()
		{
			Collider[] all = Colliders(~0).ToArray();
			Bounds[] box = all.Select(c => c.bounds).ToArray();
			Rigidbody[] body = all.Select(Body).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
					if ((body[i] != null || body[j] != null) && (body[i] == null || body[i] != body[j]) && box[i].Intersects(box[j]))
					{
						now.Add((all[i], all[j]));
						Send(all[i], all[j], touching.Contains((all[i], all[j])) ? "Stay" : "Enter");
					}
			foreach (var pair in touching)
				if (!now.Contains(pair) && all.Contains(pair.Item1) && all.Contains(pair.Item2)) Send(pair.Item1, pair.Item2, "Exit");
			touching = now;
		}
		static void Send(Collider a, Collider b, string phase)
		{
			if (a.isTrigger || b.isTrigger)
			{
				a.gameObject.SendMessage("OnTrigger" + phase, b, SendMessageOptions.DontRequireReceiver);
				b.gameObject.SendMessage("OnTrigger" + phase, a, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				a.gameObject.SendMessage("OnCollision" + phase, new Collision(b), SendMessageOptions.DontRequireReceiver);
				b.gameObject.SendMessage("OnCollision" + phase, new Collision(a), SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>Holds the velocity forces give it (mass 1); nothing moves it.</summary>
	public partial class Rigidbody : Component
	{
		internal Vector3 velocity;
		public void AddForce(Vector3 force) { velocity = velocity + force * Time.fixedDeltaTime; }
	}

	/// <summary>What an OnCollision message tells about the other collider.</summary>
	public partial class Collision
	{
		readonly Collider other;
		internal Collision(Collider other) { this.other = other; }
		public GameObject gameObject { get { return other.gameObject; } }
		public Rigidbody rigidbody { get { return Physics.Body(other); } }
	}

	/// <summary>Layers 0..7 keep Unity's built-in names; any other name gets the next free layer
	/// (8..31) the first time it is asked for and keeps it.</summary>
	public partial struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = names.IndexOf(layerName);
			if (i < 0 && names.Count < 32) { i = names.Count; names.Add(layerName); }
			return i;
		}
	}
}
