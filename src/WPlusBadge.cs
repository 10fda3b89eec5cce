/*
 * Component with empty Unity callbacks; GetNumber always returns 0.
 */
using UnityEngine;

public class WPlusBadge : MonoBehaviour {

	void Start () {
	
	}
	
	void OnGUI () {
	
	}

	public int GetNumber(){
		return 0;
	}
}
