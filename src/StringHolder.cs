/*
 * A ScriptableObject asset holding an editable array of strings.
 */
using UnityEngine;

public class StringHolder : ScriptableObject {

	public string[] content;
}
