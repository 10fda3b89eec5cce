// Stand-in for EZ GUI's EZScreenPlacement (the EZ GUI plug-in can't be had here): holds an object's
// place on the screen, screenPos, measured as relativeTo says: x from the screen's left edge or
// centre, y from its top (upward, so below the top is negative), either from relativeObject's place,
// or as is (NONE). ScreenCoord is that place in screen pixels (y up). PositionOnScreen sets screenPos;
// nothing is drawn, so the transform stays where it is.
using UnityEngine;

public class EZScreenPlacement : MonoBehaviour
{
	public enum HORIZONTAL_ALIGN { NONE, SCREEN_LEFT, SCREEN_CENTER, OBJECT }
	public enum VERTICAL_ALIGN { NONE, SCREEN_TOP, OBJECT }

	[System.Serializable]
	public class RelativeTo
	{
		public HORIZONTAL_ALIGN horizontal = HORIZONTAL_ALIGN.SCREEN_LEFT;
		public VERTICAL_ALIGN vertical = VERTICAL_ALIGN.SCREEN_TOP;
	}

	public Vector3 screenPos;
	public RelativeTo relativeTo = new RelativeTo();
	public Transform relativeObject;

	public Vector3 ScreenCoord
	{
		get
		{
			EZScreenPlacement other = relativeObject != null ? relativeObject.GetComponent<EZScreenPlacement>() : null;
			Vector3 origin = other != null ? other.ScreenCoord : Vector3.zero;
			if (relativeTo.horizontal == HORIZONTAL_ALIGN.SCREEN_CENTER)
				origin.x = Screen.width / 2f;
			else if (relativeTo.horizontal != HORIZONTAL_ALIGN.OBJECT)
				origin.x = 0f;
			if (relativeTo.vertical == VERTICAL_ALIGN.SCREEN_TOP)
				origin.y = Screen.height;
			else if (relativeTo.vertical != VERTICAL_ALIGN.OBJECT)
				origin.y = 0f;
			origin.z = 0f;
			return origin + screenPos;
		}
	}

	public void PositionOnScreen(Vector3 pos) { screenPos = pos; }
	public void PositionOnScreen(int x, int y) { PositionOnScreen(new Vector3(x, y, screenPos.z)); }
	public void PositionOnScreen(int x, int y, float depth) { PositionOnScreen(new Vector3(x, y, depth)); }
	public void ForcePositionOnScreen(Vector3 pos) { PositionOnScreen(pos); }
}
