// Stand-in for UnityEngine.Application: level loading through the Host's scene registry, platform, quit.
// platform is Android, the game's own device build: the scripts take their device path (no editor-only
// shortcut such as the shop's "No payment!" branch), touch input, and billing through the store stand-in.
// systemLanguage is this machine's language (LANG, e.g. ko_KR.UTF-8), English when it names none of the enum's.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsEditor = 7, IPhonePlayer = 8, Android = 11
	}

	public enum SystemLanguage
	{
		Arabic = 1, Chinese = 6, English = 10, Japanese = 22, Korean = 23, Turkish = 37, Unknown = 42
	}

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public sealed partial class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = System.Environment.GetEnvironmentVariable("LANG") ?? "";
				foreach (var (prefix, language) in languages)
					if (lang.StartsWith(prefix))
						return language;
				return SystemLanguage.English;
			}
		}
		static readonly (string, SystemLanguage)[] languages = { ("ar", SystemLanguage.Arabic), ("zh", SystemLanguage.Chinese),
			("ja", SystemLanguage.Japanese), ("ko", SystemLanguage.Korean), ("tr", SystemLanguage.Turkish) };
		public static bool runInBackground { get; set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
		public static string loadedLevelName { get; internal set; } = "";
		public static int levelCount { get { return Host.LevelCount; } }
		public static bool isLoadingLevel { get { return Host.pendingLoad != null; } }

		public static void LoadLevel(string name) { Host.RequestLoad(name, null); }
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			var op = new AsyncOperation();
			Host.RequestLoad(levelName, op);
			return op;
		}
		public static void Quit() { Host.QuitRequested = true; }
	}
}
