// Stand-in for Unity's immediate-mode GUI: records what each frame's OnGUI draws (Host.GuiTexts); a Button
// returns true in the frame a queued click (Host.ClickGui) names its text ("text#N": the Nth drawn with it); a
// text field takes typed text, a typed '\b' (Backspace) deleting its last character.
using System.Collections.Generic;
using System.Linq;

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
			bool clicked = Clicked(text);
			drawn.Add(text);
			return clicked;
		}
		/// <summary>A queued click names the text, or "text#N" for the Nth text drawn with it this frame.</summary>
		static bool Clicked(string text) { return clicks.Remove(text) || clicks.Remove(text + "#" + (drawn.Count(t => t == text) + 1)); }
		public static string TextField(Rect position, string text, int maxLength)
		{
			int index = fieldIndex++;
			if (Clicked(text ?? "")) focusedField = index;
			if (index == focusedField && typed.Length > 0)
			{
				text = text ?? "";
				foreach (char c in typed)	// a '\b' (Backspace) deletes the last character
					text = c != '\b' ? text + c : text.Length > 0 ? text.Remove(text.Length - 1) : text;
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
