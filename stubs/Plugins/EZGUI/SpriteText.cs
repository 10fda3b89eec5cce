// Stand-in for EZ GUI's SpriteText (the EZ GUI plug-in can't be had here): a text that holds its
// string, colour, anchor and hidden flag; nothing is drawn. Widths are measured with every character
// characterSize pixels wide (the widest line counts). The game's own additions: IsNeedAlwayHide,
// SetHideForScroll, dontReverseNumber, and m_AnimateFinish (true until a script clears it), which
// AnimationFinish sets when an animation ends.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public enum Anchor_Pos { Upper_Left, Middle_Left, Middle_Right }

	public string text = "";
	public Color color = Color.white;
	public float characterSize = 16f;
	public Anchor_Pos anchor = Anchor_Pos.Upper_Left;
	public bool dontReverseNumber, m_AnimateFinish = true;
	[SerializeField] bool hidden;

	public string Text { get { return text; } set { text = value; } }
	public Color Color { get { return color; } set { SetColor(value); } }
	public void SetColor(Color c) { color = c; }
	public Anchor_Pos Anchor { get { return anchor; } set { anchor = value; } }
	public void Hide(bool tf) { hidden = tf; }
	public bool IsHidden() { return hidden; }
	public bool IsNeedAlwayHide { get; set; }
	public void SetHideForScroll(bool tf) { IsNeedAlwayHide = tf; Hide(tf); }
	public void Start() { }
	public void AnimationFinish(EZAnimation anim) { m_AnimateFinish = true; }

	public float GetScreenWidth(string str)
	{
		int widest = 0;
		foreach (string line in (str ?? "").Split('\n'))
			widest = System.Math.Max(widest, line.Length);
		return widest * characterSize;
	}

	public float TotalScreenWidth { get { return GetScreenWidth(text); } }
}
