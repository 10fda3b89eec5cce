/*
 * Wraps Unity input so callers can ask about a pointer by index without caring about the platform.
 * On Android and iPhone the index picks a touch, and the answer comes from that touch's phase,
 * position, deltaPosition or deltaTime. Everywhere else the same index picks a mouse button, and
 * position comes from the mouse. If a touch index is at or past Input.touchCount, the result is
 * false, Actor.INVALID_POS or 0.
 */
using UnityEngine;

public class GameInput
{
	/// <summary>
	/// A touch counts as held while its phase is Moved or Stationary, so it is not held on the
	/// Began or Ended frame.
	/// </summary>
	public static bool OnHeld(int idx)
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				if (idx < Input.touchCount)
				{
					return Input.GetTouch(idx).phase == TouchPhase.Moved || Input.GetTouch(idx).phase == TouchPhase.Stationary;
				}
				return false;
			default:
				return Input.GetMouseButton(idx);
		}
	}
	public static bool OnPressed(int idx)
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				if (idx < Input.touchCount)
				{
					return Input.GetTouch(idx).phase == TouchPhase.Began;
				}
				return false;
			default:
				return Input.GetMouseButtonDown(idx);
		}
	}
	public static bool OnReleased(int idx)
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				if (idx < Input.touchCount)
				{
					return Input.GetTouch(idx).phase == TouchPhase.Ended;
				}
				return false;
			default:
				return Input.GetMouseButtonUp(idx);
		}
	}
	public static Vector2 GetMousePoint(int idx)
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				if (idx < Input.touchCount)
				{
					return (Input.GetTouch(idx).position);
				}
				// A missing touch returns the Actor.INVALID_POS sentinel, and callers compare
				// results against it.
				return Actor.INVALID_POS;
			default:
				return Input.mousePosition;
		}
	}
	
	public static Vector2 GetTouchDeltaPosition(int idx)
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				if (idx < Input.touchCount)
				{
					return Input.GetTouch(idx).deltaPosition;
				}
				return Actor.INVALID_POS;
			default:
				// The mouse has no per-pointer movement delta here, so other platforms always get
				// zero.
				return Vector2.zero;
		}
	}
	
	public static float GetTouchDeltaTime(int idx)
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				if (idx < Input.touchCount)
				{
					return Input.GetTouch(idx).deltaTime;
				}
				return 0f;
			default:
				return 0f;
		}
	}
}
