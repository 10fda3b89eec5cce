// Stand-in for UnityEngine.Debug: messages go to standard output.
using System;

namespace UnityEngine
{
	public sealed partial class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		/// <summary>
		/// Unity marks severity by log type, not by text.
		/// </summary>
		public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
		public static void LogError(object message) { Console.WriteLine("[error] " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("[exception] " + exception); }
	}
}
