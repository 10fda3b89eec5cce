/*
 * Bit flags that choose which groups of a control's settings are copied. Each group owns one bit,
 * so several groups combine with bitwise OR.
 */
using UnityEngine;

/// <summary>
/// All is 0xffff, which sets the nine defined bits and also bits 9 to 15; test a group with (flags
/// &amp; X) != 0.
/// </summary>
[System.Flags]
public enum ControlCopyFlags
{
	Appearance	= 1 << 0,			//copy image, colors, etc
	Sound				= 1 << 1,			//copy drag sounds, etc
	Text				= 1 << 2,			//copy text/font, etc
	Data				= 1 << 3,			//copy Item, Num, etc	
	State				= 1 << 4,			//copy Enabled, Visible, Style
	Transitions = 1 << 5,			//copy transitions
	Invocation	= 1 << 6,			//copy delegates
	Settings		= 1 << 7,			//copy Tags, Parent, Collider/AdjustColliderSize, AlwaysOnTop
	DragDrop		= 1 << 8,			//copy drag drop properties

	//---combos
	All = 0xffff
}
