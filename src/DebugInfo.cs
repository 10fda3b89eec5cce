/*
 * Shows, in a column at the screen's right edge, the x and y positions where the first and second
 * touches began. Update captures them only in the Began phase, so the values persist after fingers
 * lift until new touches start.
 */
using UnityEngine;

public class DebugInfo : MonoBehaviour {

    string[] str = new string[4];

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if(Input.touchCount > 0 && Input.GetTouch(0).phase==TouchPhase.Began)
        {
            str[0] = "" + Input.GetTouch(0).position.x;
            str[1] = "" + Input.GetTouch(0).position.y;
        }
        if (Input.touchCount > 1 && Input.GetTouch(1).phase == TouchPhase.Began)
        {
            str[2] = "" + Input.GetTouch(1).position.x;
            str[3] = "" + Input.GetTouch(1).position.y;
        }
	}

    private void OnGUI()
    {
        GUI.Label(new Rect(Screen.width - 200, 10, 200f, 20f), str[0]);
        GUI.Label(new Rect(Screen.width - 200, 30, 200f, 20f), str[1]);
        GUI.Label(new Rect(Screen.width - 200, 50, 200f, 20f), str[2]);
        GUI.Label(new Rect(Screen.width - 200, 70, 200f, 20f), str[3]);
    }
}
