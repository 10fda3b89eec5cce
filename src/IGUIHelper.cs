/*
 * Draws labelled editing fields. Each method returns the value, possibly edited, and callers must
 * store it back. The selector returns a script and writes the chosen method name through ref.
 */
using UnityEngine;
using System;

public interface IGUIHelper
{
	Enum EnumField( string label, Enum selected );
	Color ColorField( string label, Color color );
	Vector3 Vector3Field( string label, Vector3 val );
	float FloatField( string label, float val );
	string TextField( string label, string val );
	UnityEngine.Object ObjectField( string label, Type type, UnityEngine.Object obj );
}

public interface IGUIScriptSelector
{
	MonoBehaviour DrawScriptSelection( MonoBehaviour script, ref string method );
}
