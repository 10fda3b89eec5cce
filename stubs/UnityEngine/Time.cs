// Stand-in for UnityEngine.Time: a fixed step of 1/30 s per frame, so runs repeat exactly.
namespace UnityEngine
{
	public sealed partial class Time
	{
		internal const float step = 1f / 30f;
		public static float deltaTime { get { return step; } }
		public static float time { get { return frameCount * step; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
	}
}
