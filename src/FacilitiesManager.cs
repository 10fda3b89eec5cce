/*
 * Spawns the player's equipped facilities at fixed positions when a wave level starts, and exposes
 * one scene-wide manager through the static Active. Start does its work only while Active is
 * unset. It caches the bounds of the child "Bounds" collider, reads which facility sits in each of
 * three slots for the selected character, and instantiates that prefab at the slot's transform. It
 * then initialises the facility's shooting or ray component from the table row for its level.
 * OnDestroy clears Active so a later manager can take over.
 */
using UnityEngine;
using System;

public class FacilitiesBase : MonoBehaviour
{
    public string iconName;
    public FacilitiesManager.FACILITIES_TYPE m_type;
    public int unlockLevel = -1;
    public int NameTextId;
    public int DescribeTextId;
}

public class FacilitiesManager : MonoBehaviour
{
    public const int POS_FC_NUM = 2;
    public GameObject[] FacilitiesPerfab = new GameObject[4];
    public GameObject[] FacilitiesPosPerfab = new GameObject[4]; 
    public static FacilitiesManager Active;
    /// <summary>
    /// Static, so the bounds cached by the first manager are shared by every instance and outlive
    /// it.
    /// </summary>
    public static Bounds m_checkBounds;
    

    /// <summary>
    /// Values double as indices into FacilitiesPerfab: BASE_HP is 0 through SHOCK_BEAM at 3,
    /// MAX_NUM (4) matches the array length, and NONE (-1) marks an empty slot.
    /// </summary>
    public enum FACILITIES_TYPE
    {
        NONE = -1,
        BASE_HP,
        LASER_GUN,
        IMPACT_CANNON,
        SHOCK_BEAM,
        MAX_NUM
    }

    public enum FACILITIES_POS
    {
        FACILITIES_1,
        FACILITIES_2,
        FACILITIES_3,
        MAX_NUM
    }


	public void Start()
    {
        // A second manager that starts while one is active skips everything, including registering
        // itself.
        if (FacilitiesManager.Active == null)
        {
            m_checkBounds = transform.FindChild("Bounds").gameObject.collider.bounds;
            // Only levels whose name contains "Wave" spawn facilities; other levels still register
            // the manager as Active.
            if (Application.loadedLevelName.Contains("Wave"))
            {
                int usePoss = 0;
                for( int i = 0; i < 3; ++i )
                {

                    int FacID = DataCache.CurrentPlayerInfo.GetFacilitiesPosType(i, (int)UICharacterSelect.SelectCharacterType);
                    // -1 marks an empty slot; any other FacID is used directly as an index into
                    // FacilitiesPerfab.
                    if (FacID != -1)
                    {
                        // Both the facility prefab and the slot's position object must be
                        // assigned, otherwise the slot is skipped without any message.
                        if (FacilitiesPerfab[FacID] && FacilitiesPosPerfab[i])
                        {
                            int FacLv = DataCache.CurrentPlayerInfo.GetFacilitiesLevel(FacID, (int)UICharacterSelect.SelectCharacterType);
                            FacilitiesData currentFD = DataTables.GetFacilitiesData(FacID, FacLv);
                            if (FacilitiesPosPerfab[usePoss] != null)
                            {
                                GameObject currentPeaPrefab = (GameObject)Instantiate(FacilitiesPerfab[FacID], FacilitiesPosPerfab[i].transform.position, FacilitiesPosPerfab[i].transform.rotation);

                                // BASE_HP has no case, so it is spawned but never initialised.
                                // Laser gun uses a fixed 0.3 interval with the table radius;
                                // impact cannon uses the table interval with a fixed radius of 20;
                                // shock beam uses a fixed 0.3 interval plus m_attackNum.
                                switch (FacID)
                                {
                                    case (int)FACILITIES_TYPE.LASER_GUN:
                                        {
                                            FacilitiesShoot currentFS = currentPeaPrefab.GetComponent<FacilitiesShoot>();
                                            if (currentFS)
                                            {
                                                currentFS.Init(currentFD.m_attackPow, 0.3f, currentFD.m_radius);
                                            }
                                        }
                                        break;

                                    case (int)FACILITIES_TYPE.IMPACT_CANNON:
                                        {
                                            FacilitiesShoot currentFS = currentPeaPrefab.GetComponent<FacilitiesShoot>();
                                            if (currentFS)
                                            {
                                                currentFS.Init(currentFD.m_attackPow, currentFD.m_attackInterval, 20.0f);
                                            }
                                        }
                                        break;

                                    case (int)FACILITIES_TYPE.SHOCK_BEAM:
                                        {
                                            FacilitiesRay currentFR = currentPeaPrefab.GetComponent<FacilitiesRay>();
                                            if (currentFR)
                                            {
                                                currentFR.Init(currentFD.m_attackPow, 0.3f, currentFD.m_radius, currentFD.m_attackNum);
                                            }
                                        }
                                        break;
                                }

                                usePoss++;
                            }
                        }
                    }

                    
                }

            }            
            
            FacilitiesManager.Active = this;
        }
	}

	private void Update()
    {


	}

    public GameObject GetFacilitiesPerfab(int type)
    {
        // Returns null for NONE (-1), MAX_NUM or any other out-of-range value instead of throwing.
        if( type >= 0 && type < (int)FACILITIES_TYPE.MAX_NUM )
        {
            return FacilitiesPerfab[type];
        }

        return null;
    }
	
	public void OnDestroy()
    {
		// Clearing the shared reference lets the next manager's Start run its setup.
		Active = null;
	}
	
};
