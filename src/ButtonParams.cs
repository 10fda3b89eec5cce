/*
 * Holds a button's position, owner, method name and arguments, four other ButtonParams references
 * and its UI button components.
 */
using UnityEngine;

public class ButtonParams {
	
	public Vector3 position;
	public GameObject gameObjSelf;
	public string method;
	public object args;
	public ButtonParams wObj;
	public ButtonParams sObj;
	public ButtonParams aObj;
	public ButtonParams dObj;
	public UIButton commonButton;
	public UIRadioBtn radioButton;
}
