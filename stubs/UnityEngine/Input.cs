// Stand-in for UnityEngine.Input: keys, mouse and touches fed from the Host's queue (Host.PressKey, Touch,
// Drag, TypeText); a queued press holds for one frame and is released the frame after. No joystick is attached.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Only a subset of Unity's key codes is defined here, with Unity's values.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Home = 278, End = 279, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
		JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
		JoystickButton18, JoystickButton19
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public partial struct Touch
	{
		/// <summary>
		/// Only position, deltaPosition, deltaTime and phase are kept; Unity's Touch also has
		/// fingerId, tapCount and more.
		/// </summary>
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public float deltaTime { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public sealed partial class Input
	{
		internal static readonly List<Action> queue = new List<Action>();
		static readonly List<Action> releases = new List<Action>(), nextReleases = new List<Action>();
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		static readonly List<Touch> touchList = new List<Touch>();

		public static Vector3 mousePosition { get; private set; }
		public static string inputString { get; internal set; } = "";
		public static int touchCount { get { return touchList.Count; } }
		public static Touch GetTouch(int index) { return touchList[index]; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetMouseButton(int button) { return mouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
		/// <summary>
		/// Every axis reads 0 in this stub, unlike Unity, which gives the axis value and throws for
		/// an axis that isn't set up.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
		/// <summary>
		/// Always empty here, while Unity lists the connected joysticks.
		/// </summary>
		public static string[] GetJoystickNames() { return new string[0]; }

		internal static void BeginFrame()
		{
			down.Clear();
			Array.Clear(mouseDown, 0, 3);
			Array.Clear(mouseUp, 0, 3);
			touchList.Clear();
			inputString = "";
			releases.Clear();
			releases.AddRange(nextReleases);
			nextReleases.Clear();
			foreach (Action a in releases) a();
			var q = queue.ToList();
			queue.Clear();
			foreach (Action a in q) a();
		}
		internal static void Press(KeyCode k)
		{
			held.Add(k);
			down.Add(k);
			if (k == KeyCode.Return)
				inputString += "\r";
			nextReleases.Add(() => held.Remove(k));
			if (k == KeyCode.Backspace)	// inputString carries it, and the focused GUI text field takes it
			{
				inputString += "\b";
				GUI.typed += "\b";
			}
		}
		internal static void Tap(float x, float y)
		{
			var t = new Touch { position = new Vector2(x, y), phase = TouchPhase.Began };
			touchList.Add(t);
			mousePosition = new Vector3(x, y, 0);
			mouseHeld[0] = mouseDown[0] = true;
			nextReleases.Add(() =>
			{
				t.phase = TouchPhase.Ended;
				t.deltaTime = Time.deltaTime;
				touchList.Add(t);
				mouseHeld[0] = false;
				mouseUp[0] = true;
			});
		}
		/// <summary>A touch (and mouse button 0) held from one point and moved to the other over frames frames:
		/// Began there, Moved each next frame, Ended at the end point the frame after.</summary>
		internal static void Drag(Vector2 from, Vector2 to, int frames, int frame = 0)
		{
			Vector2 last = from + (to - from) * (Math.Max(frame - 1, 0) / (float)frames);
			Vector2 pos = from + (to - from) * (Math.Min(frame, frames) / (float)frames);
			TouchPhase phase = frame == 0 ? TouchPhase.Began : frame > frames ? TouchPhase.Ended : TouchPhase.Moved;
			touchList.Add(new Touch { position = pos, deltaPosition = pos - last, deltaTime = Time.deltaTime, phase = phase });
			mousePosition = new Vector3(pos.x, pos.y, 0);
			mouseHeld[0] = phase != TouchPhase.Ended;
			mouseDown[0] = phase == TouchPhase.Began;
			mouseUp[0] = phase == TouchPhase.Ended;
			if (phase != TouchPhase.Ended)
				nextReleases.Add(() => Drag(from, to, frames, frame + 1));
		}
		internal static void Reset()
		{
			queue.Clear();
			nextReleases.Clear();
			held.Clear();
			BeginFrame();
			Array.Clear(mouseHeld, 0, 3);
			mousePosition = new Vector3(0, 0, 0);
		}
	}
}
