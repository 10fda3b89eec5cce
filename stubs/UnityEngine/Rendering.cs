// Stand-in for UnityEngine's rendering types (Camera, Renderer, LineRenderer, SkinnedMeshRenderer,
// Material, Shader, Mesh, Texture, RenderTexture, TextMesh): they hold their state; no picture.
// Camera maps between world and screen with a plain perspective projection from its transform
// and the Screen size.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed partial class Camera : Behaviour
	{
		const float near = 0.3f;
		internal Shader replacementShader;
		internal string replacementTag;
		public float fieldOfView { get; set; } = 60;

		/// <summary>The first live, enabled camera tagged MainCamera.</summary>
		public static Camera main { get { return FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }
		public static Camera mainCamera { get { return main; } }
		/// <summary>The camera rendering now: none, as nothing renders.</summary>
		public static Camera current { get; internal set; }

		public void SetReplacementShader(Shader shader, string replacementTag) { replacementShader = shader; this.replacementTag = replacementTag; }

		float Focal() { return 1 / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); }
		float Aspect() { return (float)Screen.width / Screen.height; }
		/// <summary>x, y from 0 to 1 across the view, z the distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = transform.InverseTransformDirection(position - transform.position);
			float f = Focal();
			return new Vector3((p.x * f / (Aspect() * p.z) + 1) / 2, (p.y * f / p.z + 1) / 2, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float f = Focal(), x = 2 * position.x / Screen.width - 1, y = 2 * position.y / Screen.height - 1;
			return transform.position + transform.rotation * new Vector3(x * Aspect() * position.z / f, y * position.z / f, position.z);
		}
		/// <summary>From the near plane through the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 o = ScreenToWorldPoint(new Vector3(position.x, position.y, near));
			return new Ray(o, o - transform.position);
		}
	}

	public partial class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
	}

	public sealed partial class LineRenderer : Renderer
	{
		internal Vector3[] positions = new Vector3[0];
		internal Color startColor = Color.white, endColor = Color.white;
		internal float startWidth = 1, endWidth = 1;
		public bool useWorldSpace { get; set; } = true;
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public partial class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	public partial class Material : Object
	{
		internal Shader shader;
		internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
	}

	public sealed partial class Shader : Object
	{
		/// <summary>Shaders are named, not compiled, here: any name is found.</summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public sealed partial class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		/// <summary>A copy, as in Unity.</summary>
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public int vertexCount { get { return verts.Length; } }
	}

	public partial class Texture : Object { }
	public sealed partial class RenderTexture : Texture { }

	public sealed partial class TextMesh : Component
	{
		public string text { get; set; }
	}
}
