/*
 * Contract for a control that holds keyboard focus: it takes input text, reports its content and
 * commits through a registered delegate.
 */
using UnityEngine;

public interface IKeyFocusable
{
	///clicked off event..
	void LostFocus();
	///KEYBOARD events
	string SetInputText( string inputText, ref int insertPt );
	string GetInputText( ref KEYBOARD_INFO info );
	string Content { get; }
	void Commit();
	void SetCommitDelegate( EZKeyboardCommitDelegate del );
}
