/*
 * Runs one enemy spawn point as a state machine that other spawners can watch. After m_waitingTime
 * Launch moves it from Waiting to Inactive. Update then moves it to Active once its gating
 * spawners and optional trigger allow it. While Active it places at most one enemy per PRODUCT_TAB
 * seconds via processActive, taking pooled objects from EnemyPool where it can. It turns Finished
 * when the prefab cursor passes the last prefab, and Close once every spawned enemy is gone. The
 * State setter schedules loop resets and feeds closes into the kill progress bar. m_activeTimer
 * and m_closeTimer are read by other spawners that gate on this one.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spawner : MonoBehaviour
{
    /// <summary>
    /// Declaration order matters: states are compared with &lt; and &gt;=, so "at least Active"
    /// means Active, Finished or Close, and reordering would change every gate.
    /// </summary>
    public enum SpawnerState
    {
        Waiting,
        Inactive,
        Active,
        Finished,
        Close,
    };

    /// <summary>
    /// SinceLastActive schedules the next Reset when State becomes Active, and SinceLastClose does
    /// so when State becomes Close.
    /// </summary>
    public enum SpawnerLoopType
    {
        SinceLastActive,
        SinceLastClose,
    }
    /// <summary>
    /// Delay in seconds passed to Invoke("Reset") when a loop is scheduled.
    /// </summary>
    public float m_loopTime = 30;
    public bool m_loop = false;
    /// <summary>
    /// Set by Reset; after the first loop, processActive stops drawing from EnemyPool, whose
    /// objects cover only one pass of slots.
    /// </summary>
    bool m_resetFlag = false;
	
	public SpawnerLoopType m_loopType = SpawnerLoopType.SinceLastActive;
	
    /// <summary>
    /// While this is in Inactive, the condition spawner must be Active or Finished before this one
    /// can start, and its Close closes this one. For looping, it must be in that same range before
    /// a reset is scheduled, and its Close cancels pending resets.
    /// </summary>
    public GameObject m_spawnerConditionForLoop;
    public bool m_clearAllEnemyWhenConditionSpawnerClose = false;

    public GameObject[] m_enemyPrefabs = new GameObject[1];
    /// <summary>
    /// Parallel to m_enemyPrefabs: the slot count per prefab, plus the level override used when
    /// m_usePrefabLevel is false.
    /// </summary>
    public int[] m_enemyNumber = new int[1];
    public bool m_usePrefabLevel = true;
    public int[] m_enemyLevel = new int[1];
    /// <summary>
    /// Totals shared across all enemies of this spawner; see GetEnemyCoinDrop and GetEnemyMpDrop.
    /// </summary>
    public int m_drop = 10;
    public float m_dropRate = 1.0f;
    public int m_mpDrop = 10;
    public float m_mpDropRate = 1.0f;

    /// <summary>
    /// Parallel pairs: entry i passes only when the spawner's state and timer have reached the
    /// paired number of seconds; null entries are ignored.
    /// </summary>
    public GameObject[] m_spawnerClose = new GameObject[1];
    public float[] m_spawnerCloseTime = new float[1];
    public GameObject[] m_spawnerActive = new GameObject[1];
    public float[] m_spawnerActiveTime = new float[1];

    /// <summary>
    /// Only the length of m_blueprint is read here, and a non-empty array flags every spawned actor
    /// as a blueprint actor.
    /// </summary>
    public string[] m_blueprint;
    public float[] m_blueprintRate;
    public int[] m_blueprintNameId;

    /// <summary>
    /// Countdown to the next spawn attempt. Because it starts at 0, the first Active frame drives
    /// it negative and the next frame spawns.
    /// </summary>
    float m_productInterval = 0f;
    static float PRODUCT_TAB = 1f;

    /// <summary>
    /// Sum of m_enemyNumber over non-null prefabs, computed once in Start.
    /// </summary>
    int m_enemyTotalNumber = 0;

    public SpawnerState m_state = SpawnerState.Waiting;

    public SpawnerState State
    {
        get { return m_state; }
        set
        {
            // The new state is stored first, so the loop check below and any watchers see the
            // updated value.
            m_state = value;
            bool bResetLoop = false;
            if (m_loop)
            {
                // For example, with SinceLastClose and m_loopTime 30, setting Close here invokes
                // Reset 30 seconds later, which sets Active again and rewinds the cursor.
                if ((m_loopType == SpawnerLoopType.SinceLastActive && m_state == SpawnerState.Active)
                    || (m_loopType == SpawnerLoopType.SinceLastClose && m_state == SpawnerState.Close))
                {
                    if (m_spawnerConditionForLoop)
                    {
                        Spawner spawner = m_spawnerConditionForLoop.GetComponent<Spawner>();
                        // A condition spawner that has not started, or that has closed, stops the
                        // loop.
                        if (spawner && spawner.State >= SpawnerState.Active && spawner.State < SpawnerState.Close)
                        {
                            bResetLoop = true;
                            Invoke("Reset", m_loopTime);
                        }
                    }
                    else
                    {
                        bResetLoop = true;
                        Invoke("Reset", m_loopTime);
                    }
                }
            }
            // Progress is counted only for a close that does not start another loop. A looping
            // spawner counts five times its total, so a total of 4 adds 20 kills.
            if (value.Equals(SpawnerState.Close) && false == bResetLoop)
            {
                if (UIGameManager.Active)
                {
                    if (m_loop)
                    {
                        UIGameManager.Active.killedEnemyNum += (m_enemyTotalNumber * 5);
                    }
                    else
                    {
                        UIGameManager.Active.killedEnemyNum += m_enemyTotalNumber;
                    }

                    float killedTurn = UIGameManager.Active.CalcTrunValue();
                    UIGameManager.Active.UpdateProgressBar(killedTurn);

                    // The server pushes the same progress value to clients.
                    if (Global.IsNetWork && Network.isServer)
                    {
                        NetworkLevelLoad.ACTIVE.OnUpdateProgressBar(killedTurn);
                    }
                }

            }

        }
    }

    public float m_waitingTime = 0f;
    /// <summary>
    /// Enemies this spawner placed and still alive; pruned every Update and capped by
    /// m_maxSpawnerEnemyNumber.
    /// </summary>
    List<GameObject> m_enemyObjects = new List<GameObject>();

    /// <summary>
    /// Spawn cursor: the prefab index and the slot within it, advanced by processActive. A prefab
    /// index equal to m_enemyPrefabs.Length means production is done.
    /// </summary>
    int m_curEnemyPrefabIndex;
    int m_curEnemyIndex;

    /// <summary>
    /// Seconds spent at or past Active and at Close; each resets to 0 whenever the state is below
    /// that level.
    /// </summary>
    [HideInInspector] public float m_closeTimer = 0;
    [HideInInspector] public float m_activeTimer = 0;

    void Start()
    {

        // Network clients disable their spawners, so only the server or a local game drives
        // spawning.
        if (Global.IsNetWork && Network.isClient)
        {
            this.gameObject.active = false;
            return;
        }
        Invoke("Launch", m_waitingTime);

        m_productInterval = 0f;

        for (int i = 0; i < m_enemyPrefabs.Length; i++)
        {
            if (m_enemyPrefabs[i])
            {
                // Null prefabs are left out; for example, prefabs {A, null, B} with numbers {3, 5,
                // 2} give a total of 5.
                m_enemyTotalNumber += m_enemyNumber[i];
            }
        }
    }
	
	/// <summary>
	/// Predicate for RemoveAll: true when Global.IsLivingObject reports the object as not living.
	/// </summary>
	static bool EmptyEnemy(GameObject go)
	{
		
		if( Global.IsLivingObject(go) )
        {
            return false;
        }
        else
        {
            return true;
        }	
	}

    public int GetEnemyTotalNumber()
    {
        return m_enemyTotalNumber;
    }

    /// <summary>
    /// With probability m_dropRate, returns this enemy's integer share of m_drop, never below 1.
    /// For example, 10 coins over 4 enemies gives 2; over 20 enemies 10/20 is 0, which is raised to
    /// 1.
    /// </summary>
    public int GetEnemyCoinDrop()
    {
        float temp = Random.Range(0.0f, 1.0f);
        if (temp <= m_dropRate)
        {
            int drop = (m_drop / m_enemyTotalNumber);
            return (drop < 1) ? 1 : drop;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Same rule as GetEnemyCoinDrop, applied to m_mpDrop and m_mpDropRate.
    /// </summary>
    public int GetEnemyMpDrop()
    {
        float temp = Random.Range(0.0f, 1.0f);
        if (temp <= m_mpDropRate)
        {
            int drop = (m_mpDrop / m_enemyTotalNumber);
            return (drop < 1) ? 1 : drop;
        }
        else
        {
            return 0;
        }
    }

    void Update()
    {
        if (Global.IsNetWork)
        {
            // Networked games hold every spawner, including its timers, until enough players are
            // ready.
            if (!Global.IsReadyPlayerNumEnough())
            {
                return;
            }
        }

        if (LevelInfo.GAME_PAUSE)
        {
            return;
        }

        if (State >= SpawnerState.Active)
        {
            m_activeTimer += Time.deltaTime;
        }
        else
        {
            m_activeTimer = 0;
        }

        if (State >= SpawnerState.Close)
        {
            m_closeTimer += Time.deltaTime;
        }
        else
        {
            m_closeTimer = 0;
        }


		// Dead enemies are pruned before the cap, clear and destroy checks below use the list.
		m_enemyObjects.RemoveAll( EmptyEnemy );
		
        // While the condition spawner is closed, this runs each frame: it cancels a pending Reset
        // and moves the cursor past the last prefab, so the next processActive sets Finished. If
        // the flag is set, it destroys the remaining enemies.
        if (m_loop && m_spawnerConditionForLoop)
        {
            Spawner spawner = m_spawnerConditionForLoop.GetComponent<Spawner>();
            if (spawner.State == SpawnerState.Close)
            {
                CancelInvoke("Reset");
                m_curEnemyPrefabIndex = m_enemyPrefabs.Length;
                m_curEnemyIndex = 0;
                if (m_clearAllEnemyWhenConditionSpawnerClose)
                {
                    foreach (GameObject enemyObject in m_enemyObjects)
                    {
                        Actor actor = (enemyObject.GetComponent(typeof(Actor))) as Actor;
                        actor.DestroyActor();
                    }
                }
            }
        }

        switch (State)
        {
            case SpawnerState.Active:
                // With PRODUCT_TAB at 1, one spawn attempt happens about every second once the
                // countdown drops below zero.
                if (m_productInterval < 0)
                {
                    processActive();
                    m_productInterval = PRODUCT_TAB;
                }
                else
                {
                    m_productInterval -= Time.deltaTime;
                }
                break;
            case SpawnerState.Finished:
                // Finished turns to Close only once the cursor is done and no spawned object
                // remains.
                if (AllEnemyClear())
                {
                    State = SpawnerState.Close;
                }
                break;
            case SpawnerState.Inactive:

                bool inactiveFlag = true;
                // Each gate must already be Close for at least its paired time. An empty or
                // all-null array leaves the flag true.
                for (int i = 0; i < m_spawnerClose.Length; i++)
                {
                    if (m_spawnerClose[i])
                    {
                        Spawner isClosedSpawner = m_spawnerClose[i].GetComponent<Spawner>();
                        if (isClosedSpawner.State != SpawnerState.Close || isClosedSpawner.m_closeTimer < m_spawnerCloseTime[i])
                        {
                            inactiveFlag = false;
                        }
                    }
                }

                bool activeFlag = true;
                for (int i = 0; i < m_spawnerActive.Length; i++)
                {
                    if (m_spawnerActive[i])
                    {
                        Spawner isActiveSpawner = m_spawnerActive[i].GetComponent<Spawner>();
                        if (isActiveSpawner.State < SpawnerState.Active || isActiveSpawner.m_activeTimer < m_spawnerActiveTime[i])
                        {
                            activeFlag = false;
                        }
                    }
                }

                // A condition spawner outside Active..Finished blocks activation. If it has
                // already closed, this spawner closes without spawning, and the setter still
                // counts its total into progress.
                if (m_spawnerConditionForLoop)
                {
                    Spawner blueprintEnemyProducer = m_spawnerConditionForLoop.GetComponent<Spawner>();
                    if (blueprintEnemyProducer.State < SpawnerState.Active || blueprintEnemyProducer.State >= SpawnerState.Close)
                    {
                        activeFlag = false;
                        if (blueprintEnemyProducer.State >= SpawnerState.Close)
                        {
                            State = SpawnerState.Close;
                        }
                    }
                }


                // If any child collider is a trigger, activation also waits until a character is
                // inside it; without one, activation happens at once.
                if (inactiveFlag && activeFlag)
                {
                    Collider[] colliders = GetComponentsInChildren<Collider>();

                    bool hasTrigger = false;
                    foreach (Collider co in colliders)
                    {
                        if (co.isTrigger)
                        {
                            hasTrigger = true;
                            break;
                        }
                    }

                    if (hasTrigger)
                    {
                        if (m_triggerEntered)
                        {
                            State = SpawnerState.Active;
                        }
                    }
                    else
                    {
                        State = SpawnerState.Active;
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Set and cleared by the child trigger callbacks; only objects tagged Global.CHARACTER_TAG
    /// count.
    /// </summary>
    bool m_triggerEntered = false;
    public void OnChildTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == Global.CHARACTER_TAG)
        {
            m_triggerEntered = true;
        }
    }

    public void OnChildTriggerExit(Collider other)
    {
        if (other.gameObject.tag == Global.CHARACTER_TAG)
        {
            m_triggerEntered = false;
        }

    }
    public void OnChildTriggerStay(Collider other)
    {

    }



    /// <summary>
    /// Returns false while the cursor has prefabs left. After that it returns false if any stored
    /// object still tests as alive, since destroyed Unity objects compare false.
    /// </summary>
    public bool AllEnemyClear()
    {
        if (m_curEnemyPrefabIndex < m_enemyPrefabs.Length)
        {
            return false;
        }

        else
        {
            if (m_enemyObjects.Count > 0)
            {
                foreach (GameObject go in m_enemyObjects)
                {
                    if (go)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Acts only from Waiting, so a state already changed elsewhere is left alone.
    /// </summary>
    public void Launch()
    {
        if (State == SpawnerState.Waiting)
        {
            State = SpawnerState.Inactive;
        }
    }

    /// <summary>
    /// processActive skips its tick while this many spawned enemies are alive.
    /// </summary>
    public int m_maxSpawnerEnemyNumber = 20;
    /// <summary>
    /// State is set to Active before the cursor is rewound. Under SinceLastActive the setter can
    /// schedule the next Reset, so the loop repeats every m_loopTime.
    /// </summary>
    public void Reset()
    {
        m_resetFlag = true;
        State = SpawnerState.Active;
        m_curEnemyPrefabIndex = 0;
        m_curEnemyIndex = 0;
    }



    /// <summary>
    /// Each call either places at most one enemy, moves to the next prefab, or marks the spawner
    /// Finished. An attempt with no free spot changes nothing, so it is retried on the next tick.
    /// </summary>
    public void processActive()
    {

        if (m_curEnemyPrefabIndex < m_enemyPrefabs.Length)
        {
            if (m_enemyObjects.Count >= m_maxSpawnerEnemyNumber)
            {
                return;
            }
            if (m_curEnemyPrefabIndex < m_enemyNumber.Length)
            {
                if (m_curEnemyIndex < m_enemyNumber[m_curEnemyPrefabIndex])
                {
                    //product 1
                    // sanity check
                    if (m_enemyPrefabs[m_curEnemyPrefabIndex] == null)
                    {
                        // A null prefab is skipped as a whole entry.
                        m_curEnemyPrefabIndex++;
                        return;
                    }
                    // Every prefab entry must carry a CapsuleCollider, which sizes the free-space
                    // test.
                    CapsuleCollider CapsuleCo = m_enemyPrefabs[m_curEnemyPrefabIndex].GetComponent<CapsuleCollider>();

                    float Scale = m_enemyPrefabs[m_curEnemyPrefabIndex].transform.localScale.x;
                    // p1 and p2 are the centres of the capsule's end spheres, scaled by the
                    // prefab's x scale. For example, height 4, radius 1 and scale 1 give a segment
                    // of 4 - 2 = 2, so p1 sits 1 below the centre and p2 1 above it.
                    Vector3 p1 = transform.position + CapsuleCo.center * Scale + Vector3.down * (CapsuleCo.height * Scale - CapsuleCo.radius * Scale * 2.0f) * 0.5f;
                    Vector3 p2 = p1 + Vector3.up * (CapsuleCo.height * Scale - CapsuleCo.radius * Scale * 2.0f);
                    // The background, spawner and trigger layers are excluded, so only other
                    // bodies block a spot.
                    int layerMaskIgnore = 1 << LayerMask.NameToLayer(Global.Bg_Layer) |
                                            1 << LayerMask.NameToLayer(Global.SPAWNER_TAG) | 1 << LayerMask.NameToLayer(Global.TRIGGER_TAG);
					
					int playerLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
					
                    // Offsets are tried in order and the first free one is used. For example, with
                    // radius 1 and scale 1 the ring offsets are 3 units from the spawner.
                    for (int i = 0; i < posAdjust.Length; i++)
                    {
                        if (!Physics.CheckCapsule(p1 + posAdjust[i] * CapsuleCo.radius * Scale, p2 + posAdjust[i] * CapsuleCo.radius * Scale, CapsuleCo.radius * Scale, ~layerMaskIgnore))
                        {
                            GameObject created = null;
                            bool fromPool = false;

                            // The pool is used only offline, and for looping spawners only before
                            // the first Reset. A pooled slot that tests as destroyed falls back to
                            // instantiating.
                            if ( !Global.IsNetWork && (!m_loop || !m_resetFlag) )
                            {
                                if (EnemyPool.Active && EnemyPool.Active.EnemyInPool[this][m_curEnemyPrefabIndex][m_curEnemyIndex])
                                {
                                    created = EnemyPool.Active.EnemyInPool[this][m_curEnemyPrefabIndex][m_curEnemyIndex];
                                    created.SetActiveRecursively(true);
                                    created.transform.position = transform.position + posAdjust[i] * CapsuleCo.radius * Scale;
                                    created.transform.rotation = transform.rotation;
                                    fromPool = true;
                                }
                            }
                            if (!fromPool)
                            {
								GameObject enemyPrefab = m_enemyPrefabs[m_curEnemyPrefabIndex];
								
								bool advanced = false;
								if(EndlessLevel.Active)
								{
									if(EndlessLevel.Active.UsingAdvancedEnemy())
									{
										Enemy enemy = enemyPrefab.GetComponent<Enemy>();
										if(enemy.m_advancedVersion)
										{
											enemyPrefab = enemy.m_advancedVersion;
											advanced = true;
										}	
									}
								}
								else if(null == MissionLevel.Active && playerLevel > Global.MAX_LEVEL)
								{
									Enemy enemy = enemyPrefab.GetComponent<Enemy>();
									if(enemy.m_advancedVersion)
									{
										enemyPrefab = enemy.m_advancedVersion;
										advanced = true;
									}	
								}
								
								Vector3 bornPos =  transform.position +  posAdjust[i] * CapsuleCo.radius * Scale;
                                Quaternion bornRot = Quaternion.identity;

								if(Global.IsNetWork)
                    				created = (GameObject)Network.Instantiate(enemyPrefab , bornPos , bornRot , 0);
								else
									created  = (GameObject)Instantiate(enemyPrefab ,  bornPos , bornRot );

                                NetworkInterpolatedTransform networkTransform = created.GetComponent<NetworkInterpolatedTransform>();
                                // Interpolation is turned on only in networked games.
                                if (networkTransform) networkTransform.enabled = Global.IsNetWork;
									
                                Actor myActor = created.GetComponent<Actor>();
                                // The mesh gets the spawner's rotation, while the body itself is
                                // created with identity rotation.
                                Global.Event_CreateEnmeyMesh(myActor, bornPos, transform.rotation);

								Enemy myEnemy = created.GetComponent<Enemy>();
								if(myEnemy && advanced)
								{
									myEnemy.m_isAdv = true;
								}
                            }

                            if (created)
                            {
                                Vector3 p = created.transform.position;
                                // Every spawned enemy is snapped to the background height,
                                // whichever path created it.
                                p.y = Global.BackGroundY;
                                created.transform.position = p;

                                m_enemyObjects.Add(created);

                                Enemy enemy = created.GetComponent<Enemy>();
                                if (enemy)
                                {
                                    // Enemies are registered with LevelInfo and bound to this
                                    // spawner, which is what later drop lookups use.
                                    LevelInfo.Active.m_currentEnemyObjects.Add(created);
                                    LevelInfo.Active.Event_RefreshBoss();
									
                                    enemy.EnemySpawner = this;
                                    Actor actor = created.GetComponent<Actor>();
                                    if (actor)
                                    {
                                        LevelInfo.Active.m_currentEnemyActors.Add(actor);
                                        if (!m_usePrefabLevel)
                                        {
                                            actor.m_level = m_enemyLevel[m_curEnemyPrefabIndex];
                                        }
										// Story mode only. The Global.MAX_LEVEL_DOUBLE check runs
										// first, so it wins when both limits are exceeded.
										if(null == EndlessLevel.Active && null == MissionLevel.Active)
										{
											if(playerLevel >= Global.MAX_LEVEL_DOUBLE)
												actor.m_level += 40;
											else if(playerLevel > Global.MAX_LEVEL)
												actor.m_level += enemy.m_advancedAddLevel;
										}
										
										// In networked games the final level, including bonuses,
										// is sent on through the enemy.
										if(Global.IsNetWork)
                                        	enemy.CallEnmeyInitLevel(actor.m_level);

                                        if (m_blueprint.Length > 0)
                                        {
                                            actor.m_isBlueprintActor = true;
                                        }
                                    }
                                }

                                StationaryActor stationary = created.GetComponent<StationaryActor>();
                                if (stationary)
                                {
                                    stationary.EnemySpawner = this;
                                }
                            }

                            // The slot is consumed only after a free spot was found, and the break
                            // limits each call to one spawn.
                            m_curEnemyIndex++;

                            break;
                        }
                    }

                }
                else
                {
                    // This prefab's slots are used up, so the next tick starts the next prefab at
                    // slot 0.
                    m_curEnemyIndex = 0;
                    m_curEnemyPrefabIndex++;
                }
            }
        }
        else
        {

            State = SpawnerState.Finished;
        }

    }
	
	/// <summary>
	/// The centre first, then four axis points, then four diagonals, all in units of the capsule
	/// radius.
	/// </summary>
	Vector3[] posAdjust = new Vector3[] { new Vector3(0, 0, 0), 
                                        new Vector3(3, 0, 0),
                                        new Vector3(0, 0, -3),
                                        new Vector3(-3, 0, 0),
                                        new Vector3(0, 0, 3),
                                        new Vector3(3, 0, 3),
                                        new Vector3(3, 0, -3),
                                        new Vector3(-3, 0, -3),
                                        new Vector3(-3, 0, 3)};



}
