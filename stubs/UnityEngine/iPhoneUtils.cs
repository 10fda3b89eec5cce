// Stand-in for UnityEngine.iPhoneUtils and its movie enums: there is no picture, so a movie
// ends as soon as it starts.
namespace UnityEngine
{
	public enum iPhoneMovieControlMode { Full = 0, Minimal = 1, CancelOnTouch = 2, Hidden = 3 }
	public enum iPhoneMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

	public sealed partial class iPhoneUtils
	{
		public static void PlayMovie(string path, Color bgColor, iPhoneMovieControlMode controlMode, iPhoneMovieScalingMode scalingMode) { }
	}
}
