/*
 * Tracks which character colliders currently block the active pathfinding grid: it marks their
 * ground cells unwalkable through AstarPath.active.SetNodes and releases them later. All state
 * lives in the static m_list, so the static methods share one registry no matter which component
 * instance exists. AddNewDynamicScan and RemoveDynamicScan handle one object at a time, and
 * isNodeCross decides which neighbours must be blocked again after a release.
 * SetAllStopActorUnWalkable and ResetLastOperation block, then release, every stopped actor as one
 * batch.
 */
using System;
using UnityEngine;
using AstarClasses;
using System.Collections;
using AstarMath;

/// <summary>
/// Pairs the collider bounds taken at registration with the owner's instance ID, so a later release
/// frees the cells the object covered then, even if it has moved since.
/// </summary>
public struct NewDynamic
{
    public Bounds m_bounds;
    public int m_Id;
    public NewDynamic(Bounds bounds, int id)
    {
        m_bounds = bounds;
        m_Id = id;
    }
}

public class AstarDynamicScan : MonoBehaviour {
	public static float scanFrequency = 1;
	/// <summary>
	/// Shared by every method. AddNewDynamicScan and RemoveDynamicScan store NewDynamic entries
	/// here, while ScanAll, SetAllStopActorUnWalkable and ResetLastOperation store and read Bounds.
	/// </summary>
	static ArrayList m_list = new ArrayList();
	/// <summary>The grid m_list's entries were registered on: a level load brings another, and the actors it
	/// unloaded never release theirs.</summary>
	static AstarPath m_listGrid;
	static void ForgetEarlierGrid()
	{
		if (!ReferenceEquals(m_listGrid, AstarPath.active))
		{
			m_list.Clear();
			m_listGrid = AstarPath.active;
		}
	}
	void Start () {
		
	}
	
	void Update () {
	}

    public static void AddNewDynamicScan(GameObject go)
    {
        ForgetEarlierGrid();
        if (go == null)
        {
            return;
        }
        // Scans a copy for the same instance ID, so an object is registered at most once and a
        // repeat call does nothing.
        NewDynamic[] _newDynamics = GetEntries(typeof(NewDynamic)) as NewDynamic[];
        foreach (NewDynamic newDynamic in _newDynamics)
        {
            if (newDynamic.m_Id == go.GetInstanceID())
            {
                return;
            }
        }
        // Requires a collider on go. The entry is kept even when no grid is active; the cells are
        // blocked only when one is.
        NewDynamic _newDynamic = new NewDynamic(go.collider.bounds, go.GetInstanceID());
        m_list.Add(_newDynamic);
        if (AstarPath.active)
        {
            AstarPath.active.SetNodes(false, go.collider.bounds, false);
        }
    }
	private static Array GetEntries(Type type)
	{
		ArrayList result = new ArrayList();
		foreach (object entry in m_list)
		{
			if (entry.GetType() == type)
			{
				result.Add(entry);
			}
		}
		return result.ToArray(type);
	}
	public static void RemoveDynamicScan(GameObject go)
	{
        ForgetEarlierGrid();
        if (go == null)
        {
            return;
        }
        NewDynamic[] _newDynamics = GetEntries(typeof(NewDynamic)) as NewDynamic[];
        foreach (NewDynamic newDynamic in _newDynamics)
        {
            if (newDynamic.m_Id == go.GetInstanceID())
            {
                if (AstarPath.active)
                {
                    // Freeing the whole box can also free cells shared with other registered
                    // blockers, so every other entry whose cell range overlaps is blocked again.
                    AstarPath.active.SetNodes(true, newDynamic.m_bounds, false);
                    foreach (NewDynamic dynamic in _newDynamics)
                    {
                        if (newDynamic.m_Id != dynamic.m_Id)
                        {
                            if (isNodeCross(newDynamic.m_bounds, dynamic.m_bounds))
                            {
                                AstarPath.active.SetNodes(false, dynamic.m_bounds, false);
                            }
                        }
                    }
                    // Objects tagged with a tag in Global.DynamicAstarTag are not in m_list, but
                    // they are blocked again the same way when they overlap the freed box.
                    foreach (string tag in Global.DynamicAstarTag)
                    {
                        GameObject[] gos = GameObject.FindGameObjectsWithTag(tag);
                        foreach (GameObject go2 in gos)
                        {
                            if (go2 != null && go2.collider != null)
                            {
                                if (isNodeCross(newDynamic.m_bounds, go2.collider.bounds))
                                {
                                    AstarPath.active.SetNodes(false, go2.collider.bounds, true);
                                }
                            }
                        }
                    }
                    // Remove matches on both fields by value. The entry is dropped only when a
                    // grid is active; otherwise it stays registered.
                    m_list.Remove(newDynamic);
                }
                break;
            }
        }
	}

    /// <summary>
    /// Converts each box's x/z footprint to grid cell indices and passes the two cell rectangles to
    /// Global.IsIntersect. The offset is subtracted, the result is divided by nodeSize and shifted
    /// by half a cell, then minimums are floored and maximums ceiled. With nodeSize 1 and offset 0,
    /// x from 2.3 to 3.7 becomes cells 1 to 4. It returns false when no grid is active.
    /// </summary>
    public static bool isNodeCross(Bounds a, Bounds b)
    {
        if (AstarPath.active)
        {
            Vector3 point1 = a.min;
            Vector3 point2 = a.max;
            Rect rect1 = Rect.MinMaxRect(point1.x, point1.z, point2.x, point2.z);
            // Only the first grid is used for the conversion.
            Grid grid = AstarPath.active.grids[0];
            rect1.x -= grid.offset.x;
            rect1.y -= grid.offset.z;
            int[] _rect1 = new int[]
            {
                Mathf.FloorToInt(rect1.xMin / grid.nodeSize - 0.5f),
                Mathf.FloorToInt(rect1.yMin / grid.nodeSize - 0.5f),
                Mathf.CeilToInt(rect1.xMax / grid.nodeSize - 0.5f),
                Mathf.CeilToInt(rect1.yMax / grid.nodeSize - 0.5f)
            };
            point1 = b.min;
            point2 = b.max;
            Rect rect2 = Rect.MinMaxRect(point1.x, point1.z, point2.x, point2.z);
            rect2.x -= grid.offset.x;
            rect2.y -= grid.offset.z;
            int[] _rect2 = new int[]
            {
                Mathf.FloorToInt(rect2.xMin / grid.nodeSize - 0.5f),
                Mathf.FloorToInt(rect2.yMin / grid.nodeSize - 0.5f),
                Mathf.CeilToInt(rect2.xMax / grid.nodeSize - 0.5f),
                Mathf.CeilToInt(rect2.yMax / grid.nodeSize - 0.5f)
            };
            Rect offsetRect1 = new Rect(_rect1[0], _rect1[1], _rect1[2] - _rect1[0], _rect1[3] - _rect1[1]);
            Rect offsetRect2 = new Rect(_rect2[0], _rect2[1], _rect2[2] - _rect2[0], _rect2[3] - _rect2[1]);
            if (Global.IsIntersect(offsetRect1, offsetRect2))
            {
                return true;
            }
        }
        return false;
    }
	
	void ScanAll()
	{
		// Frees the boxes from the previous pass before rebuilding the list from stopped
		// characters and enemies, so cells left by actors that started moving are released.
		Bounds[] _lastBounds = GetEntries(typeof(Bounds)) as Bounds[];
		foreach (Bounds bounds in _lastBounds)
		{
			if (AstarPath.active)
			{
				AstarPath.active.SetNodes(true, bounds, false);
			}
		}
		m_list = new ArrayList(GetEntries(typeof(NewDynamic)));
		GameObject[] charObjects = LevelInfo.Active.m_currentCharObjects.ToArray();
		GameObject[] enemyObjects = LevelInfo.Active.m_currentEnemyObjects.ToArray();
		foreach (GameObject go in charObjects)
		{
			if (go)
			{
				Actor actor = go.GetComponent(typeof(Actor)) as Actor;
				if (actor && actor.IsActorMoveStop())
                {
                    m_list.Add(go.collider.bounds);
				}
			}
		}
		foreach (GameObject go in enemyObjects)
		{
			if (go)
			{
				Actor actor = go.GetComponent(typeof(Actor)) as Actor;
				if (actor && actor.IsActorMoveStop())
                {
                    m_list.Add(go.collider.bounds);
				}
			}
		}
		Bounds[] _currentBounds = GetEntries(typeof(Bounds)) as Bounds[];
		foreach (Bounds bounds in _currentBounds)
		{
			if (AstarPath.active)
			{
				AstarPath.active.SetNodes(false, bounds, false);
			}
		}
	}
	
	public static void SetAllStopActorUnWalkable(GameObject me)
	{
		// Drops the last batch's boxes without releasing them. ResetLastOperation frees those cells
		// and has to run first if earlier blocks should be lifted. Registrations stay.
		m_list = new ArrayList(GetEntries(typeof(NewDynamic)));
		GameObject[] charObjects = LevelInfo.Active.m_currentCharObjects.ToArray();
		GameObject[] enemyObjects = LevelInfo.Active.m_currentEnemyObjects.ToArray();
		foreach (GameObject go in charObjects)
		{
			if (go)
			{
				Actor actor = go.GetComponent(typeof(Actor)) as Actor;
				if (actor && actor.IsActorMoveStop())
				{
					// Every stopped character other than me has its path search halted. me is
					// still blocked if it is stopped, and stopped enemies are blocked without
					// being halted.
					if (actor.transform.GetInstanceID() != me.transform.GetInstanceID())
					{
                        actor.StopFindPath();
					}
					m_list.Add(go.collider.bounds);
				}
			}
		}
		foreach (GameObject go in enemyObjects)
		{
			if (go)
			{
				Actor actor = go.GetComponent(typeof(Actor)) as Actor;
				if (actor && actor.IsActorMoveStop())
				{
					m_list.Add(go.collider.bounds);
				}
			}
		}
		Bounds[] _currentBounds = GetEntries(typeof(Bounds)) as Bounds[];
		foreach (Bounds bounds in _currentBounds)
		{
			if (AstarPath.active)
			{
				AstarPath.active.SetNodes(false, bounds, false);
			}
		}
	}

	public static void ResetLastOperation()
	{
		// Undoes the last batch by releasing every stored box and then dropping the boxes from the
		// list; registrations stay.
		Bounds[] _currentBounds = GetEntries(typeof(Bounds)) as Bounds[];
		foreach (Bounds bounds in _currentBounds)
		{
			if (AstarPath.active)
			{
				AstarPath.active.SetNodes(true, bounds, false);
			}
		}
		m_list = new ArrayList(GetEntries(typeof(NewDynamic)));
	}
}
