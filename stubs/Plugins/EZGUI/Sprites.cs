// Stand-in for EZ GUI's sprites (the EZ GUI plug-in can't be had here): SpriteRoot and below it
// SpriteBase, SimpleSprite, AutoSpriteBase and PackedSprite. A sprite holds its state only: size
// (one world unit a pixel, so width/height, PixelSize and ImageSize are one size), UV rect, colour,
// anchor, truncation and hidden flag; nothing is drawn. The game's own additions: IsNeedAlwayHide,
// SetHideForScroll (hides or shows and keeps that flag), TruncateTopAndButton, and the completion
// flags AnimateAlphaFinish / AnimatePositionFinish / AnimateScaleFinish (true until a script clears
// them) that AlphaFinish / PositionFinish / ScaleFinish set when an animation ends.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public enum ANCHOR_METHOD { UPPER_LEFT, UPPER_CENTER, UPPER_RIGHT, MIDDLE_LEFT, MIDDLE_CENTER, MIDDLE_RIGHT, BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT }

	public float width, height;
	public ANCHOR_METHOD anchor = ANCHOR_METHOD.MIDDLE_CENTER;
	public Color color = Color.white;
	public bool AnimateAlphaFinish = true, AnimatePositionFinish = true, AnimateScaleFinish = true;
	[SerializeField] bool hidden;
	[SerializeField] Rect uvs;
	[SerializeField] float truncateRight = 1f, truncateTopAndBottom = 1f;

	public ANCHOR_METHOD Anchor { get { return anchor; } }
	public Color Color { get { return color; } set { SetColor(value); } }
	public void SetColor(Color c) { color = c; }
	public Vector2 PixelSize { get { return new Vector2(width, height); } set { SetSize(value.x, value.y); } }
	public Vector2 ImageSize { get { return PixelSize; } }
	public void SetPixelDimensions(Vector2 size) { PixelSize = size; }
	public void SetSize(float w, float h) { width = w; height = h; }
	public Rect GetUVs() { return uvs; }
	public void SetUVs(Rect uv) { uvs = uv; }
	public void TruncateRight(float pct) { truncateRight = pct; }
	public void TruncateTopAndButton(float pct) { truncateTopAndBottom = pct; }
	public void Hide(bool tf) { hidden = tf; }
	public bool IsHidden() { return hidden; }
	public bool IsNeedAlwayHide { get; set; }
	public void SetHideForScroll(bool tf) { IsNeedAlwayHide = tf; Hide(tf); }
	public void Start() { }
	public void AlphaFinish(EZAnimation anim) { AnimateAlphaFinish = true; }
	public void PositionFinish(EZAnimation anim) { AnimatePositionFinish = true; }
	public void ScaleFinish(EZAnimation anim) { AnimateScaleFinish = true; }
}

public class SpriteBase : SpriteRoot
{
}

public class SimpleSprite : SpriteBase
{
}

public class AutoSpriteBase : SpriteBase
{
}

public class PackedSprite : AutoSpriteBase
{
}
