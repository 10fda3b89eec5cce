// Stand-in for UnityEngine.Collider, BoxCollider and CapsuleCollider: shapes placed by their
// transform (position, rotation, lossy scale), with world bounds and a distance to a point that
// the physics queries in Physics.cs use.
using System;

namespace UnityEngine
{
	public partial class Collider : Component
	{
		public bool isTrigger { get; set; }
		public Bounds bounds { get { return WorldBounds(); } }
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.Clamp(position); }

		/// <summary>A collider of no particular shape is the point at its transform.</summary>
		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }
		/// <summary>Distance from p to the shape (0 inside).</summary>
		internal virtual float Distance(Vector3 p) { return (p - ClosestPointOnBounds(p)).magnitude; }
	}

	public sealed partial class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;

		Vector3 Half() { return Vector3.Scale(size, Vector3.Abs(transform.lossyScale)) * 0.5f; }
		internal override Bounds WorldBounds()
		{
			Quaternion q = transform.rotation;
			Vector3 h = Half();
			Vector3 e = Vector3.Abs(q * new Vector3(h.x, 0, 0)) + Vector3.Abs(q * new Vector3(0, h.y, 0)) + Vector3.Abs(q * new Vector3(0, 0, h.z));
			return new Bounds(transform.position, e * 2);
		}
		internal override float Distance(Vector3 p)
		{
			Vector3 local = Vector3.Abs(transform.InverseTransformDirection(p - transform.position)) - Half();
			return new Vector3(Math.Max(local.x, 0), Math.Max(local.y, 0), Math.Max(local.z, 0)).magnitude;
		}
	}

	/// <summary>Upright along the transform's y axis (Unity's default direction).</summary>
	public sealed partial class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2;

		/// <summary>The segment the capsule is swept along and its world radius.</summary>
		void Segment(out Vector3 a, out Vector3 b, out float r)
		{
			Transform t = transform;
			Vector3 s = Vector3.Abs(t.lossyScale);
			Vector3 c = t.position + t.rotation * Vector3.Scale(center, t.lossyScale);
			r = radius * Math.Max(s.x, s.z);
			Vector3 half = t.rotation * Vector3.up * Math.Max(height * s.y * 0.5f - r, 0);
			a = c + half;
			b = c - half;
		}
		internal override Bounds WorldBounds()
		{
			Segment(out Vector3 a, out Vector3 b, out float r);
			return new Bounds((a + b) * 0.5f, Vector3.Abs(a - b) + Vector3.one * (2 * r));
		}
		internal override float Distance(Vector3 p)
		{
			Segment(out Vector3 a, out Vector3 b, out float r);
			Vector3 ab = b - a;
			float len = ab.sqrMagnitude, k = len == 0 ? 0 : Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
			return Math.Max((p - (a + ab * k)).magnitude - r, 0);
		}
	}
}
