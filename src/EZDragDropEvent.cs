/*
 * Stages of a drag-and-drop, numbered from 0 in the order declared.
 */
using UnityEngine;

public enum EZDragDropEvent
{
	Begin,
	Update,
	DragEnter,
	DragExit,
	Cancelled,
	CancelDone,
	Dropped,
}
