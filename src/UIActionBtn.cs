/*
 * An EZ GUI button that sets UIManager.instance.RayActive before passing input to UIButton. Repeat
 * buttons get NO_MSG_GAMEOBJ while ACTIVE and NO_MSG otherwise, and other buttons get Momentary
 * when the event equals whenToInvoke. The Create overloads make a named GameObject at a position,
 * optionally rotated, and add the component.
 */
using System;
using UnityEngine;

[AddComponentMenu("EZ GUI/Controls/Action Button")]
public class UIActionBtn : UIButton
{
	public override void OnInput( ref POINTER_INFO ptr )
	{
		// Deleted controls ignore input, and the base handler is not called.
		if( deleted )
			return;
		
		// Disabled or hidden controls leave RayActive untouched.
		if( !m_controlIsEnabled || IsHidden() )
		{
			base.OnInput( ref ptr );
			return;
		}
		
		if( repeat )
		{
			// repeatable action button
			UIManager.instance.RayActive = ( controlState == UIButton.CONTROL_STATE.ACTIVE ) ? 
				UIManager.RAY_ACTIVE_STATE.NO_MSG_GAMEOBJ : 
				UIManager.RAY_ACTIVE_STATE.NO_MSG;
		}
		else
		{
			if( ptr.evt == whenToInvoke )
			{
				// momentary action button
				UIManager.instance.RayActive = UIManager.RAY_ACTIVE_STATE.Momentary;
			}
		}
		
		// RayActive is set before the base handler runs.
		base.OnInput( ref ptr );
	}
	
	public static UIActionBtn Create( string name, Vector3 pos)
	{
		// create a new UIButton
		GameObject objectButton = new GameObject(name);
		objectButton.transform.position = pos;
		UIActionBtn control = (UIActionBtn)objectButton.AddComponent( typeof(UIActionBtn) );	// add the script to it
		
		return control;
	}
	
	//Overloaded version of above function
	//Allows creation of a UIActionBtn with rotation preset
	public static UIActionBtn Create( string name, Vector3 pos, Quaternion rotation)
	{
		// create a new UIButton
		GameObject objectButton = new GameObject(name);
		objectButton.transform.position = pos;
		objectButton.transform.rotation = rotation;
		UIActionBtn control = (UIActionBtn)objectButton.AddComponent( typeof(UIActionBtn) );	// add the script to it
		
		return control;
	}

}
