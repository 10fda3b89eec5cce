// Stand-in for Unity's immediate-mode GUI: records what each frame's OnGUI draws (Host.GuiTexts); a Button
// returns true in the frame a queued click (Host.ClickGui) names its text; a text field takes typed text.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class GUI
	{
		internal static readonly List<string> clicks = new List<string>();
		internal static string typed = "";
		static List<string> drawn = new List<string>();
		static int fieldIndex, focusedField;

		public static GUISkin skin { get; set; }

		internal static void BeginFrame() { drawn = new List<string>(); fieldIndex = 0; }
		internal static void EndFrame()
		{
			Host.GuiTexts = drawn;
			clicks.Clear();
			typed = "";
		}
		internal static void Reset() { clicks.Clear(); typed = ""; focusedField = 0; drawn = new List<string>(); }

		public static void Label(Rect position, string text) { drawn.Add(text); }
		public static void Box(Rect position, string text) { drawn.Add(text); }
		public static bool Button(Rect position, string text)
		{
			drawn.Add(text);
			return clicks.Remove(text);
		}
		public static string TextField(Rect position, string text, int maxLength)
		{
			int index = fieldIndex++;
			if (clicks.Remove(text ?? "")) focusedField = index;
			if (index == focusedField && typed.Length > 0)
			{
				text = (text ?? "") + typed;
				if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
				typed = "";
			}
			drawn.Add(text);
			return text;
		}
		public static string TextArea(Rect position, string text, int maxLength) { return TextField(position, text, maxLength); }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return value; }
	}

	public partial class GUIUtility
	{
		public static int hotControl { get; set; }
	}

	public sealed partial class GUISkin : ScriptableObject { }
}
