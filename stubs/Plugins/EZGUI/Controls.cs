// Stand-in for EZ GUI's controls (the EZ GUI plug-in can't be had here): AutoSpriteControlBase and
// UIButton, UIRadioBtn, UISlider, UITextField (src/UIActionBtn derives from UIButton). A control is a
// sprite that takes input through OnInput (UIManager.Press sends PRESS, then TAP). An enabled, shown
// control acts on its whenToInvoke event (a TAP also serves RELEASE): a button sends methodToInvoke to
// scriptWithMethodToInvoke (SendMessage), a radio button first flips its Value, a text field takes
// the keyboard focus and calls its focus delegates. The game's own additions: ButtonParam and
// ButtonStrParam (sent with methodToInvoke: ButtonStrParam when set, else ButtonParam), SetDisableForActiveAnimation (kept in the ACTIVE
// look, taking no input) and UIRadioBtn.SetState (the look: 0 on, 1 off).
using UnityEngine;

public class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	protected bool deleted;
	[SerializeField] protected bool m_controlIsEnabled = true;

	public virtual bool controlIsEnabled { get { return m_controlIsEnabled; } set { m_controlIsEnabled = value; } }

	public virtual void OnInput(ref POINTER_INFO ptr)
	{
	}

	protected bool TakesInvoke(POINTER_INFO ptr)
	{
		if (deleted || !m_controlIsEnabled || IsHidden())
			return false;
		return ptr.evt == whenToInvoke || (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && whenToInvoke == POINTER_INFO.INPUT_EVENT.RELEASE);
	}

	protected void InvokeMethod()
	{
		if (scriptWithMethodToInvoke == null || string.IsNullOrEmpty(methodToInvoke))
			return;
		UIButton button = this as UIButton;
		if (button != null && !string.IsNullOrEmpty(button.ButtonStrParam))
			scriptWithMethodToInvoke.SendMessage(methodToInvoke, button.ButtonStrParam);
		else if (button != null)
			scriptWithMethodToInvoke.SendMessage(methodToInvoke, button.ButtonParam);
		else
			scriptWithMethodToInvoke.SendMessage(methodToInvoke);
	}
}

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

	public int ButtonParam;
	public string ButtonStrParam;
	public bool repeat;
	public AudioSource soundOnClick;
	[SerializeField] CONTROL_STATE state;

	public CONTROL_STATE controlState { get { return state; } }

	public override bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set { m_controlIsEnabled = value; SetControlState(value ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED); }
	}

	public void SetControlState(CONTROL_STATE s) { state = s; }

	public void SetDisableForActiveAnimation()
	{
		m_controlIsEnabled = false;
		state = CONTROL_STATE.ACTIVE;
	}

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (deleted || !m_controlIsEnabled || IsHidden())
			return;
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.NO_CHANGE)
			state = ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS ? CONTROL_STATE.ACTIVE : CONTROL_STATE.NORMAL;
		if (TakesInvoke(ptr))
			InvokeMethod();
	}
}

public class UIRadioBtn : AutoSpriteControlBase, IRadioButton
{
	public AudioSource soundToPlay;
	[SerializeField] bool btnValue;
	[SerializeField] int state = 1;

	public bool Value { get { return btnValue; } set { btnValue = value; state = value ? 0 : 1; } }

	public void SetState(int s) { state = s; }

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (!TakesInvoke(ptr))
			return;
		Value = !Value;
		InvokeMethod();
	}
}

public class UISlider : AutoSpriteControlBase
{
}

public class UITextField : AutoSpriteControlBase, IKeyFocusable
{
	public delegate void FocusDelegate(UITextField field);
	public delegate string ValidationDelegate(UITextField field, string text);

	public string text = "";
	FocusDelegate focusDelegate;
	ValidationDelegate validationDelegate;
	EZKeyboardCommitDelegate commitDelegate;

	public string Text { get { return text; } set { text = value; } }
	public string Content { get { return text; } }

	public void AddFocusDelegate(FocusDelegate del) { focusDelegate += del; }
	public void RemoveFocusDelegate(FocusDelegate del) { focusDelegate -= del; }
	public void SetValidationDelegate(ValidationDelegate del) { validationDelegate = del; }
	public void AddCommitDelegate(EZKeyboardCommitDelegate del) { commitDelegate += del; }
	public void RemoveCommitDelegate(EZKeyboardCommitDelegate del) { commitDelegate -= del; }
	public void SetCommitDelegate(EZKeyboardCommitDelegate del) { commitDelegate = del; }

	public override void OnInput(ref POINTER_INFO ptr)
	{
		UIManager manager = UIManager.instance;
		if (!TakesInvoke(ptr) || manager == null || manager.FocusObject == (object)this)
			return;
		manager.FocusObject = this;
		if (focusDelegate != null)
			focusDelegate(this);
	}

	// Typed text passes the validation delegate; the caret goes to its end.
	public string SetInputText(string inputText, ref int insertPt)
	{
		text = validationDelegate != null ? validationDelegate(this, inputText) : inputText;
		insertPt = text.Length;
		return text;
	}

	public string GetInputText(ref KEYBOARD_INFO info)
	{
		info.insert = text.Length;
		return text;
	}

	public void Commit()
	{
		if (commitDelegate != null)
			commitDelegate(this);
	}

	// Leaving the field commits it, as closing the device keyboard does.
	public void LostFocus() { Commit(); }
}
