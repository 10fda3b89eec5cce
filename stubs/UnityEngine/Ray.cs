// Stand-in for UnityEngine.Ray / RaycastHit: a half-line, and what a physics ray query hit.
namespace UnityEngine
{
	public partial struct Ray
	{
		internal Vector3 origin, direction;
		internal Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public partial struct RaycastHit
	{
		internal Collider collider;
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}
}
