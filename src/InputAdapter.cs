using UnityEngine;
/// <summary>
/// 
/// This class is used to choose whether to get inputs from joystick or keyboard
/// </summary>
public class InputAdapter
{

    public InputAdapter()
    {

    }

    /// <summary>
    /// Get "Horizontal" input from 1. joystick 2. D-pad (joystick has higher priority)
    /// </summary>
    public static float GetXAxis()
    {
        if(Input.GetAxis("HorizontalJoystick") != 0)
            return Input.GetAxis("HorizontalJoystick");
        else
            return Input.GetAxis("DpadX");
    }


    /// <summary>
    /// Get "Vertical" input from 1. joystick 2. D-pad (joystick has higher priority)
    /// </summary>
    public static float GetYAxis()
    {
        if(Input.GetAxis("VerticalJoystick") != 0)
            return Input.GetAxis("VerticalJoystick");
        else
            return Input.GetAxis("DpadY");
    }


    /// <summary>
    /// return true when 1. the joystick is moving up  2. the DPad in going up (joystick has higher priority)
    /// </summary>
    public static bool GetKeyUp()
    {
        if (Input.GetAxis("VerticalJoystick") > 0.05f && Input.GetAxis("VerticalJoystick") > Mathf.Abs(Input.GetAxis("HorizontalJoystick")))
            return true;
        if (Input.GetAxis("DpadY") > 0.05f && Input.GetAxis("DpadY") > Mathf.Abs(Input.GetAxis("DpadX")))
            return true;

        return false;
    }

    /// <summary>
    /// return true when 1. the joystick is moving down  2. the DPad in going down (joystick has higher priority)
    /// </summary>
    public static bool GetKeyDown()
    {
        if (Input.GetAxis("VerticalJoystick") < -0.05f && Mathf.Abs(Input.GetAxis("VerticalJoystick")) > Mathf.Abs(Input.GetAxis("HorizontalJoystick")))	// Have to take abs of vertical joystick, because downward is negative.
            return true;
        if (Input.GetAxis("DpadY") < -0.05f && Mathf.Abs(Input.GetAxis("DpadY")) > Mathf.Abs(Input.GetAxis("DpadX")))												// Same as above.  Dpad-down is negative.
            return true;

        return false;
    }

    /// <summary>
    /// return true when 1. the joystick is moving left  2. the DPad in going left (joystick has higher priority)
    /// </summary>
    public static bool GetKeyLeft()
    {
        if (Input.GetAxis("HorizontalJoystick") < -0.05f && Mathf.Abs(Input.GetAxis("HorizontalJoystick")) > Mathf.Abs(Input.GetAxis("VerticalJoystick")))		// Have to take abs of horizontal joystick, because leftward is negative.
            return true;
        if (Input.GetAxis("DpadX") < -0.05f && Mathf.Abs(Input.GetAxis("DpadX")) > Mathf.Abs(Input.GetAxis("DpadY")))											// Same as above.  Dpad-left is negative.
            return true;

        return false;
    }

    /// <summary>
    /// return true when 1. the joystick is moving right  2. the DPad in going right (joystick has higher priority)
    /// </summary>
    public static bool GetKeyRight()
    {
        if (Input.GetAxis("HorizontalJoystick") > 0.05f && Input.GetAxis("HorizontalJoystick") > Mathf.Abs(Input.GetAxis("VerticalJoystick")))
            return true;
        if (Input.GetAxis("DpadX") > 0.05f && Input.GetAxis("DpadX") > Mathf.Abs(Input.GetAxis("DpadY")))
            return true;

        return false;
    }

    //Joystick button A
    public static bool GetKeyA()
    {
        if (Input.GetKeyDown(KeyCode.JoystickButton0))
            return true;
        return false;
    }

    //Joystick button B
    public static bool GetKeyB()
    {
        if (Input.GetKeyDown(KeyCode.JoystickButton1))
            return true;
        return false;
    }


    //Joystick button X
    public static bool GetKeyX()
    {
        if (Input.GetKeyDown(KeyCode.JoystickButton3))
            return true;
        return false;
    }

    //Joystick button Y
    public static bool GetKeyY()
    {
        if (Input.GetKeyDown(KeyCode.JoystickButton4))
            return true;
        return false;
    }

    //Joystick button Left Bumper
    public static bool GetKeyLB()
    {
        if (Input.GetKeyDown(KeyCode.JoystickButton6))
            return true;
        return false;
    }

    //Joystick button Right Bumper
    public static bool GetKeyRB()
    {
        if (Input.GetKeyDown(KeyCode.JoystickButton7))
            return true;
        return false;
    }

    //Joystick button Select
    public static bool GetKeySelect()
    {
        if (Input.GetKeyDown(KeyCode.JoystickButton11))
            return true;
        return false;
    }

    public static bool GetKeyQ()
    {
        return false;
    }
}
