// Stand-in for EZ GUI's UIManager (the EZ GUI plug-in can't be had here), with the small input types
// around it: POINTER_INFO, KEYBOARD_INFO, EZDragDropParams, IUIObject and IUIListObject.
// UIManager.instance holds the input lock (LockInput/UnlockInput), RayActive and the keyboard focus:
// typed text (Input.inputString) goes to the focused text field, Return commits it. The special check
// layer is ignored: the missing prefabs' layers aren't known.
// Helpers for the Player's `press NAME` and `screen`:
//   UIManager.FindControl(name, nth)  the nth (from 1) shown control whose GameObject is called name;
//                                else the first shown control of the scroll-list item that shows the text name
//   UIManager.Press(name)        presses it as a tap would (OnInput with PRESS, then TAP); false
//                                when there is no such control or input is locked
//   UIManager.VisibleTexts()     "objectName: text" for every shown SpriteText and text field
using System.Collections.Generic;
using UnityEngine;

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP }
	public INPUT_EVENT evt;
}

public struct KEYBOARD_INFO
{
	public int insert;
}

public struct EZDragDropParams { }

public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
}

public interface IUIListObject : IUIObject
{
}

public class UIManager : MonoBehaviour
{
	public enum RAY_ACTIVE_STATE { Inactive, Momentary, NO_MSG, NO_MSG_GAMEOBJ }

	static UIManager s_Instance;
	int inputLockCount, pressFrame = -1;
	IKeyFocusable focusObj;

	public static UIManager instance
	{
		get
		{
			if (s_Instance == null)
				s_Instance = (UIManager)FindObjectOfType(typeof(UIManager));
			return s_Instance;
		}
	}

	public RAY_ACTIVE_STATE RayActive { get; set; }

	void Awake() { s_Instance = this; }

	public void LockInput() { ++inputLockCount; }
	public void UnlockInput() { if (inputLockCount > 0) --inputLockCount; }
	public void SetSpecialCheckLayer(int layer) { }
	public void UnSetSpecialCheckLayer() { }
	public bool DidAnyPointerHitUI() { return pressFrame == Host.Frame; }

	// The control that takes typed text; the one that loses it is told so.
	public IKeyFocusable FocusObject
	{
		get { return focusObj; }
		set
		{
			IKeyFocusable old = focusObj;
			focusObj = value;
			if (old != null && old != value)
				old.LostFocus();
		}
	}

	void Update()
	{
		string typed = Input.inputString;
		if (focusObj == null || string.IsNullOrEmpty(typed))
			return;
		KEYBOARD_INFO info = new KEYBOARD_INFO();
		string text = focusObj.GetInputText(ref info);
		bool done = false;
		foreach (char c in typed)
		{
			if (c == '\n' || c == '\r')
				done = true;
			else if (c == '\b')
				text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
			else
				text += c;
		}
		focusObj.SetInputText(text, ref info.insert);
		if (done)
			FocusObject = null;
	}

	public static bool Press(string name)
	{
		AutoSpriteControlBase control = FindControl(name);
		return control != null && Press(control);
	}

	public static bool Press(AutoSpriteControlBase control)
	{
		UIManager m = instance;
		if (m != null)
		{
			if (m.inputLockCount > 0)
				return false;
			m.pressFrame = Host.Frame;
			if (m.focusObj != (object)control)
				m.FocusObject = null;
		}
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = POINTER_INFO.INPUT_EVENT.PRESS;
		control.OnInput(ref ptr);
		ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
		control.OnInput(ref ptr);
		return true;
	}

	public static AutoSpriteControlBase FindControl(string name, int nth = 1)
	{
		int found = 0;
		foreach (AutoSpriteControlBase c in FindObjectsOfType(typeof(AutoSpriteControlBase)))
			if (c.gameObject.name == name && Shown(c.gameObject, c.IsHidden()) && ++found == nth)
				return c;
		if (nth > 1)
			return null;
		foreach (SpriteText t in FindObjectsOfType(typeof(SpriteText)))
		{
			if (t.Text != name || !Shown(t.gameObject, t.IsHidden()))
				continue;
			Transform item = t.transform;
			while (item != null && item.GetComponent<UIListItemContainer>() == null)
				item = item.parent;
			for (Transform p = t.transform; item != null; p = p.parent)
			{
				foreach (AutoSpriteControlBase c in p.GetComponentsInChildren<AutoSpriteControlBase>())
					if (Shown(c.gameObject, c.IsHidden()))
						return c;
				if (p == item)
					break;
			}
		}
		return null;
	}

	public static List<string> VisibleTexts()
	{
		List<string> shown = new List<string>();
		foreach (SpriteText t in FindObjectsOfType(typeof(SpriteText)))
			if (Shown(t.gameObject, t.IsHidden()) && t.Color.a > 0f && !string.IsNullOrEmpty(t.Text))
				shown.Add(t.gameObject.name + ": " + t.Text);
		foreach (UITextField f in FindObjectsOfType(typeof(UITextField)))
			if (Shown(f.gameObject, f.IsHidden()))
				shown.Add(f.gameObject.name + ": " + f.Text);
		return shown;
	}

	static bool Shown(GameObject go, bool hidden) { return go.activeInHierarchy && !hidden; }
}
