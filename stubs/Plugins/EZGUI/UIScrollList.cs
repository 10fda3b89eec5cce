// Stand-in for EZ GUI's UIScrollList and UIListItemContainer (the EZ GUI plug-in can't be had here).
// The list keeps its items in order under its own transform (an object added without a list item
// gets a UIListItemContainer) and a scroll position from 0 (first item) to 1 (last item), item i
// sitting at i / (Count - 1). ScrollToItem(i, t) glides there over t seconds of the frame loop
// (IsScrolling meanwhile, AutoScrollPos the target); ScrollToItem(i), ScrollListTo and ScrollPosition
// jump. Items have no drawn size, so there is nothing to lay out or clip. UIListItemContainer's
// IsNeedControlEdge, ControlEdgeTopY, ControlEdgeBottomY and the one-argument ScrollToItem are the
// game's own additions.
using System.Collections.Generic;
using UnityEngine;

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
	public bool IsNeedControlEdge;
	public float ControlEdgeTopY, ControlEdgeBottomY;
}

public class UIScrollList : MonoBehaviour, IUIObject
{
	public Vector2 viewableArea;
	public float extraEndSpacing;
	public Camera renderCamera;
	List<IUIListObject> items = new List<IUIListObject>();
	float scrollPos, autoScrollPos, autoScrollStart, autoScrollTime, autoScrollDuration;
	bool autoScrolling;

	public int Count { get { return items.Count; } }
	public IUIListObject GetItem(int index) { return index >= 0 && index < items.Count ? items[index] : null; }
	public float ScrollPosition { get { return scrollPos; } set { ScrollListTo(value); } }
	public float AutoScrollPos { get { return autoScrollPos; } }
	public bool IsScrolling { get { return autoScrolling; } }

	public void AddItem(GameObject itemGO)
	{
		UIListItemContainer item = itemGO.GetComponent<UIListItemContainer>();
		if (item == null)
			item = itemGO.AddComponent<UIListItemContainer>();
		itemGO.transform.parent = transform;
		items.Add(item);
	}

	public void RemoveItem(int index, bool destroy)
	{
		IUIListObject item = GetItem(index);
		if (item == null)
			return;
		items.RemoveAt(index);
		if (destroy)
			Destroy(item.gameObject);
		else
			item.transform.parent = null;
	}

	public void ClearList(bool destroy)
	{
		while (items.Count > 0)
			RemoveItem(items.Count - 1, destroy);
		ScrollListTo(0f);
	}

	public void PositionItems() { }
	public void RepositionItems() { }

	public void SetViewableAreaPixelDimensions(Camera cam, int width, int height)
	{
		viewableArea = new Vector2(width, height);
	}

	public void ScrollListTo(float pos)
	{
		autoScrolling = false;
		scrollPos = pos;
	}

	public void ScrollToItem(int index, float scrollTime)
	{
		autoScrollPos = items.Count > 1 ? Mathf.Clamp01(index / (items.Count - 1f)) : 0f;
		autoScrollStart = scrollPos;
		autoScrollTime = 0f;
		autoScrollDuration = scrollTime;
		autoScrolling = true;
	}

	public void ScrollToItem(int index)
	{
		ScrollToItem(index, 0f);
		ScrollListTo(autoScrollPos);
	}

	void Update()
	{
		if (!autoScrolling)
			return;
		autoScrollTime += Time.deltaTime;
		if (autoScrollTime >= autoScrollDuration)
			ScrollListTo(autoScrollPos);
		else
			scrollPos = autoScrollStart + (autoScrollPos - autoScrollStart) * autoScrollTime / autoScrollDuration;
	}
}
