// Stand-in for UnityEngine.Bounds: an axis-aligned box (center and extents).
namespace UnityEngine
{
	public partial struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public Vector3 center { get; set; }
		public Vector3 extents { get; set; }
		public Vector3 size { get { return extents * 2; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }
		void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) * 0.5f; center = min + extents; }

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}
		internal Vector3 Clamp(Vector3 p)
		{
			Vector3 lo = min, hi = max;
			return new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
		}
		/// <summary>
		/// Internal in this stub, while Unity's Intersects and IntersectRay are public, so scripts
		/// can't call these two here.
		/// </summary>
		internal bool Intersects(Bounds b)
		{
			Vector3 d = Vector3.Abs(center - b.center), e = extents + b.extents;
			return d.x <= e.x && d.y <= e.y && d.z <= e.z;
		}
		/// <summary>Distance along the ray (direction of length 1) to where it enters the box; 0 if it starts inside.</summary>
		internal bool IntersectRay(Vector3 o, Vector3 d, out float enter)
		{
			float near = 0, far = float.PositiveInfinity;
			Vector3 lo = min, hi = max;
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0) { if (o[i] < lo[i] || o[i] > hi[i]) { enter = 0; return false; } continue; }
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > near) near = t1;
				if (t2 < far) far = t2;
			}
			enter = near;
			return near <= far;
		}
	}
}
