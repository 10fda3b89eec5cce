/*
 * Callback signatures for the UI code: finding and loading assets by path, pointer input,
 * drag-and-drop steps, value changes and keyboard commits. EZInputDelegate takes the pointer by
 * ref, so a handler can change the caller's pointer data.
 */
using UnityEngine;

using System;

public delegate UnityEngine.Object AssetLoaderDelegate( string path, Type type );

//delegate for drag and drop controls
public delegate void EZDragDropDelegate( EZDragDropParams parms );

public delegate void EZInputDelegate( ref POINTER_INFO ptr );

public delegate void EZValueChangedDelegate(IUIObject obj);

public delegate string GetAssetPathDelegate( UnityEngine.Object asset );

public delegate string GUIDFromPathDelegate( string guid );

public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);
