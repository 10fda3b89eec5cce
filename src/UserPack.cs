/*
 * Manages the player's in-battle items and the item MP that pays for them. Awake instantiates each
 * item prefab as a child and stores it in a static array indexed by the integer value of
 * Item.ItemType. Update refills MP over time, capped by the current MP level. The selected item
 * type is held statically; LateUpdate raycasts a press onto the background layer and passes the
 * hit point to PutRobotInScene. Active is set at the end of Awake and is used by the coin, gem and
 * blueprint spawners, which attach CollectAi data to new pickups.
 */
using UnityEngine;
using GameExtensions;

public class UserPack : MonoBehaviour {
	/// <summary>
	/// Slot i must hold the prefab for the item type whose integer value is i, because every lookup
	/// casts the type to an index.
	/// </summary>
	public GameObject[] m_ItemListPerfab = new GameObject[9];
    public int m_initItemMp = 10;
    public const int MpLevelNum = 4;
    public GameObject m_coinPrefab;
    public GameObject m_gemPrefab;
    public GameObject m_blueprintPrefab;
    private int m_itemMp = 10;
    private int m_currentMpLevel = 0;
    private float m_mpTimer = 0;
    /// <summary>
    /// These three tables are indexed by m_currentMpLevel from 0 to 3 and must each have MpLevelNum
    /// entries; at level 0, MP rises by 1 every 2.0 seconds up to 500.
    /// </summary>
    public int[] m_maxMp = new int[MpLevelNum] {500, 70, 105, 155};
    public int[] m_upgradeMp = new int[MpLevelNum] {501, 50, 80, 100};
    public float[] m_timePerMpIncrease = new float[MpLevelNum] {2.0f, 1.5f, 1.0f, 0.5f};
    /// <summary>
    /// Static, so it is shared by every UserPack; entries of a destroyed instance test false in the
    /// bool checks below.
    /// </summary>
    private static GameObject[] m_ItemList = new GameObject[9];
	public static UserPack Active = null;
    /// <summary>
    /// NONE means no item is selected.
    /// </summary>
    static private Item.ItemType UseingItemType = Item.ItemType.NONE;
    static private GameObject ItemCreateGoPerfab = null;
	// Use this for initialization
	void Awake () 
	{
        // MP restarts from the inspector value on each Awake.
        m_itemMp = m_initItemMp;
        for (int i = 0; i < MpLevelNum; i++)
        {
            // Item levels are loaded for indices 0 to 3 only when player data exists.
            if (DataCache.CurrentPlayerInfo != null)
            {
                DataCache.CurrentPlayerInfo.LoadItemLevel(i);
            }
        }
		for(int i = 0 ; i < m_ItemListPerfab.Length ; ++ i)
		{
			if(m_ItemListPerfab[i])
			{
				// Only prefabs that carry an Item component are instantiated; other slots keep
				// their previous contents.
				Item itemScript = m_ItemListPerfab[i].GetComponent(typeof(Item)) as Item;
				if(itemScript)
				{
					GameObject itemGo = Instantiate(m_ItemListPerfab[i]) as GameObject;
                    Item newItemScript = itemGo.GetComponent(typeof(Item)) as Item;
					// Parenting ties the item instance's lifetime to this object.
					itemGo.transform.parent = transform;
					m_ItemList[i] = itemGo;
				}
			}
		}
        // Set last, so the spawners see Active only after the item list is built.
        Active = this;
	}

	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
        // The timer keeps its remainder after each step: at level 1 (1.5 s), a timer of 1.6
        // becomes 0.1 and MP rises by 1. At most one MP is added per frame, and any leftover
        // carries over to later frames.
        m_mpTimer += Time.deltaTime;
        if (m_mpTimer > m_timePerMpIncrease[m_currentMpLevel])
        {
            m_mpTimer -= m_timePerMpIncrease[m_currentMpLevel];
            m_itemMp++;
            if (m_itemMp > m_maxMp[m_currentMpLevel])
            {
                m_itemMp = m_maxMp[m_currentMpLevel];
            }
        }
        if (m_itemMp >= m_upgradeMp[m_currentMpLevel])
        {
            if (m_currentMpLevel < MpLevelNum - 1)
            {
            }
        }
	}
	
	/// <summary>
	/// Use item by user.
	/// </summary>
	static public void SetCurUseingItem(Item.ItemType type, GameObject robotPerfab)
	{
        // Clearing the type leaves the old prefab stored, but IsCurUseingItem still reports false
        // because the type is NONE.
        if (UseingItemType == type)//double click item, user doesn't want to use it
        {
            UseingItemType = Item.ItemType.NONE;
        }
        else
        {
            UseingItemType = type;
            ItemCreateGoPerfab = robotPerfab;
        }
    }

    static public bool IsCurUseingItem()
    {
        if (UseingItemType != Item.ItemType.NONE && ItemCreateGoPerfab != null)
        {
            return true;
        }
        return false;
    }
	
	static public Item.ItemType GetUseingItemType()
	{
		return UseingItemType;
	}

    public void PutRobotInScene(Vector3 pos)
    {
        if (UseingItemType != Item.ItemType.NONE && ItemCreateGoPerfab != null)
        {
            // The enum value doubles as the array index, so it is bounds-checked before use.
            int typeTmp = (int)UseingItemType;
            if (typeTmp >= 0 && typeTmp < m_ItemList.Length && m_ItemList[typeTmp])
            {
                Item itemScript = m_ItemList[typeTmp].GetComponent(typeof(Item)) as Item;
                if(itemScript)
				{
				}
            }
        }
    }
    
    public void UpgradeMp()
    {
        // Level 3 is the highest level; calls there leave MP and the level unchanged.
        if (m_currentMpLevel == MpLevelNum - 1)
        {
            return;    //already max
        }
        // The cost is that of the level being left, because the increment happens after indexing:
        // at level 1 with 60 MP, 50 is taken, leaving 10 at level 2.
        m_itemMp -= m_upgradeMp[m_currentMpLevel++];        
    }

    public int GetMpLevel()
    {
        return m_currentMpLevel;
    }

    public int GetItemMp()
    {
        return m_itemMp;
    }
    bool IsMpFull()
    {
        // Full means at or above the cap of the current level.
        return (m_itemMp >= m_maxMp[m_currentMpLevel]);
    }
    //death enemy drop coin
    public void InitCoin(Vector3 pos, int num)
	{
        // The prefab is taken from Active, so the call works through any instance but spawns
        // nothing when Active is null or the prefab is unset.
        if (Active != null && Active.m_coinPrefab)
		{
            GameObject coinObj = Instantiate(Active.m_coinPrefab, pos, Quaternion.identity) as GameObject;
            if(coinObj)
			{
				CollectAi collectScript = coinObj.GetComponent<CollectAi>();
				if(collectScript)
				{
					// num is the amount the coin pickup carries.
					collectScript.Init(CollectAi.CollectType.MONEY, num);
				}
			}
		}
	}
	
	//boss drop gem
	public void InitGem(Vector3 pos, int num)
	{
        if (Active != null && Active.m_gemPrefab)
		{
            GameObject gemObj = Instantiate(Active.m_gemPrefab, pos, Quaternion.identity) as GameObject;
            if(gemObj)
			{
				CollectAi collectScript = gemObj.GetComponent<CollectAi>();
				if(collectScript)
				{
					collectScript.Init(CollectAi.CollectType.GEM, num);
				}
			}
		}
	}

    //boss drop blueprint
    public void InitBlueprint(Vector3 pos, string equipName, int nameId)
    {
        // The equipment name and id are handed to the pickup so it knows which blueprint it
        // grants.
        if (Active != null && Active.m_blueprintPrefab)
        {
            GameObject itemObj = Instantiate(Active.m_blueprintPrefab, pos, Quaternion.identity) as GameObject;
            if (itemObj)
            {
                CollectAi collectScript = itemObj.GetComponent<CollectAi>();
                if (collectScript)
                {
                    collectScript.Init(CollectAi.CollectType.BLUEPRINT, equipName, nameId);
                }
            }
        }
    }
    
    public bool AddItemMp(int num)
    {
        // Zero or negative amounts are rejected and return false. Otherwise the result is clamped
        // to the range from 0 to the level cap: at level 2 (cap 105), 100 plus 10 gives 105.
        if (num > 0)
        {
            m_itemMp += num;
            if (m_itemMp < 0)
            {
                m_itemMp = 0;
            }
            if (m_itemMp > m_maxMp[m_currentMpLevel])
            {
                m_itemMp = m_maxMp[m_currentMpLevel];
            }
            return true;
        }
        return false;
    }

    public bool SubItemMp(int num)
    {
        // The result is floored at 0 and true is still returned: 30 minus 50 gives 0.
        if (num > 0)
        {
            m_itemMp -= num;
            if (m_itemMp < 0)
            {
                m_itemMp = 0;
            }
            if (m_itemMp > m_maxMp[m_currentMpLevel])
            {
                m_itemMp = m_maxMp[m_currentMpLevel];
            }
            return true;
        }
        return false;
    }
    
    void LateUpdate()
    {
        // Placement happens only on a press while an item type and prefab are both selected.
        if (GameInput.OnPressed(0) && IsCurUseingItem())
        {
            Ray ray = Camera.main.ScreenPointToRay(GameInput.GetMousePoint(0));
            
            RaycastHit hit;
            // The mask admits only the background layer, and rays stop at 1000 units.
            if (Physics.Raycast(ray, out hit, 1000f, 1 << LayerMask.NameToLayer(Global.Bg_Layer)))
            {
                PutRobotInScene(hit.point);
            }
        }
    }
    
    static public int GetItemListSize()
    {
        // This is always the full slot count of 9, whether or not every slot holds an item.
        return m_ItemList.Length;
    }

    static public Item GetItemByType(Item.ItemType type)
    {
        //avoid exception when shop init
        int typeTmp = (int)type;
        if (m_ItemList == null)
        {
            return null;
        }
        // An out-of-range type or an empty slot yields null rather than an exception.
        if (typeTmp >= 0 && typeTmp < m_ItemList.Length && m_ItemList[typeTmp])
        {
            Item scriptTmp = m_ItemList[typeTmp].GetComponent(typeof(Item)) as Item;
            return scriptTmp;
        }
        return null;
    }

    /// <summary>
    /// Same lookup as GetItemByType, without the null check on the list.
    /// </summary>
    static public Item GetItem(Item.ItemType type)
    {
        int typeTmp = (int)type;
        if (typeTmp >= 0 && typeTmp < m_ItemList.Length && m_ItemList[typeTmp])
        {
            Item script = m_ItemList[typeTmp].GetComponent(typeof(Item)) as Item;
            if (script)
            {
                return script;
            }
        }
        return null;
    }

    static public Item GetItem(string UIname)
    {
        // Returns the first item in slot order whose UI_NAME matches, or null when none does.
        for(int i = 0; i < m_ItemList.Length; ++i)
        {
            if (!m_ItemList[i])
            {
                continue;
            }
            Item script = m_ItemList[i].GetComponent(typeof(Item)) as Item;
            if (script && script.UI_NAME == UIname)
            {
                return script;
            }
        }
        return null;
    }
    
    //tell UI whether use item or not
    static public bool UserItem(Item.ItemType type, GameObject user)
    {
        //avoid exception when shop init
        int typeTmp = (int)type;
        if (m_ItemList == null)
        {
            return false;
        }
        if (typeTmp >= 0 && typeTmp < m_ItemList.Length && m_ItemList[typeTmp])
        {
            Item scriptTmp = m_ItemList[typeTmp].GetComponent(typeof(Item)) as Item;
            if (scriptTmp)
            {
                // The UI receives the item's own UseItem result; bad types and empty slots give
                // false.
                return scriptTmp.UseItem(user);
            }
        }
        return false;
    }

    static public bool IsItemCare(Item.ItemCareEnum careType, ref float[] param)
    {
        // Items are asked in slot order with the same param reference, and the search stops at the
        // first one that answers true.
        foreach (GameObject item in m_ItemList)
        {
            if (item)
            {
                Item itemScript = item.GetComponent(typeof(Item)) as Item;
                if (itemScript && itemScript.ItemCare(careType, ref param))
                {
                    return true;
                }
            }
        }
        return false;
    }
    public void OnDestroy()
    {
        // Only Active is cleared; the static item list and the selection outlive this object.
        Active = null;
    }
}
