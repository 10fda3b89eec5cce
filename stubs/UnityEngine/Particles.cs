// Stand-in for UnityEngine.Particle and the legacy ParticleEmitter: particles held as data that
// lose energy with time and go when it runs out; no picture.
using System.Linq;

namespace UnityEngine
{
	public partial struct Particle
	{
		public Vector3 position { get; set; }
		public Color color { get; set; }
		public float size { get; set; }
		public float energy { get; set; }
	}

	public partial class ParticleEmitter : Component
	{
		Particle[] list = new Particle[0];
		public bool emit { get; set; } = true;
		public float maxEnergy { get; set; } = 3;
		/// <summary>A copy, as in Unity; setting null clears them.</summary>
		public Particle[] particles { get { return (Particle[])list.Clone(); } set { list = value == null ? new Particle[0] : (Particle[])value.Clone(); } }

		/// <summary>count particles at the emitter, size 0.1, with maxEnergy.</summary>
		public void Emit(int count)
		{
			Particle p = new Particle { position = transform.position, color = Color.white, size = 0.1f, energy = maxEnergy };
			list = list.Concat(Enumerable.Repeat(p, count)).ToArray();
		}

		/// <summary>Once a frame: takes Time.deltaTime off every live emitter's particles' energy.</summary>
		internal static void Step()
		{
			foreach (ParticleEmitter e in FindObjectsOfType(typeof(ParticleEmitter)))
				e.list = e.list.Select(p => { p.energy -= Time.deltaTime; return p; }).Where(p => p.energy > 0).ToArray();
		}
	}
}
