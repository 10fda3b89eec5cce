// Stand-in for UnityEngine.Time: a fixed step of 1/30 s per frame, so runs repeat exactly; realtimeSinceStartup is
// the clock's time since the start, which also runs within a frame.
namespace UnityEngine
{
	public sealed partial class Time
	{
		internal const float step = 1f / 30f;
		public static float deltaTime { get { return step; } }
		public static float time { get { return frameCount * step; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}
}
