/*
 * Pickup item dropped in a level that counts down its life while waiting. It flies to the nearest
 * eligible character that comes within pickup range, then grants its reward and removes itself.
 * Update dispatches on the state: Stay scans the characters each unpaused frame, Move homes in on
 * the chosen character, and Over applies the reward and destroys the object. Init should set the
 * type and the amount or blueprint data before rewards are granted. Start registers the object in
 * the level's collectable list, and it leaves that list once pickup begins or it expires.
 */
using UnityEngine;

public class CollectAi : MonoBehaviour
{
    /// <summary>
    /// Reward kind; it selects both the pickup radius in Stay and which reward processOver grants.
    /// </summary>
    public enum CollectType
    {
        MP,
        MONEY,
        GEM,
        BLUEPRINT,
    }
    /// <summary>
    /// Lifecycle stages; Stay is the enum's default value, so an uninitialised item still starts
    /// out waiting.
    /// </summary>
    public enum State
    {
        Stay,
        Move,
        Over
    }
    public GameObject m_overEffectPerfab;
    /// <summary>
    /// Seconds left in Stay before the item vanishes unclaimed; it only counts down while the game
    /// is not paused.
    /// </summary>
    public float m_lifeTime = 20.0f;
    private int m_addNum;
    private string m_equipName;
    private int m_equipNameDirectorId;
    private GameObject m_moveTarget;
    private CollectType m_type;
    private State m_state;
    /// <summary>
    /// Shared homing speed, in units per second, for every collectable.
    /// </summary>
    private static float m_speed = 10.0f;
    public State state
    {
        get
        {
            return m_state;
        }

        set
        {
            m_state = value;
        }
    }

    // Use this for initialization
    void Start()
    {
        AddToList();
    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case State.Stay: processStop(); break;
            case State.Move: processMove(); break;
            case State.Over: processOver(); break;
            default: break;
        }
    }

    /// <summary>
    /// Setup for amount-based rewards (MP, money, gems); resets to Stay with no target.
    /// </summary>
    public void Init(CollectType type, int addNum)
    {
        m_addNum = addNum;
        state = State.Stay;
        m_moveTarget = null;
        m_type = type;
    }

    /// <summary>
    /// Setup for blueprint drops, carrying the name and id that processOver hands to the mission
    /// level.
    /// </summary>
    public void Init(CollectType type, string equipName, int equipDirectorId)
    {
        m_equipName = equipName;
        state = State.Stay;
        m_moveTarget = null;
        m_type = type;
        m_equipNameDirectorId = equipDirectorId;
    }

    private void processStop()
    {
        // Pausing freezes both the lifetime and the search, so nothing expires or is picked up
        // during a pause.
        if (LevelInfo.GAME_PAUSE)
        {
            return;
        }
        m_lifeTime -= Time.deltaTime;
        if (m_lifeTime < 0)
        {
            // Leaving the list before destruction keeps the level's collectable list free of the
            // dead object.
            RemoveFromList();
            Destroy(gameObject);
        }
        else
        {
            if (LevelInfo.Active)
            {
                GameObject target = null;
                float dis = float.PositiveInfinity;
                for (int i = 0; i < LevelInfo.Active.m_currentCharObjects.Count; i++)
                {
                    GameObject go = LevelInfo.Active.m_currentCharObjects[i];
                    if (Global.IsValidObject(go))
                    {
                        Actor actor = go.GetComponent<Actor>();
                        if(actor)
                        {
                            // Default pickup radius is 3. An AUTO_PICKUP skill replaces it with
                            // its first parameter, and gems and blueprints then override both with
                            // 1.5.
                            float autoPickRad = 3.0f;
                            float[] paramArray = new float[Global.CARE_PARAM_NUM];
                            if(actor.ActorSkillCare(Skill.SkillCareEnum.AUTO_PICKUP, ref paramArray))
                            {
                                autoPickRad = paramArray[0];
                            }

                            if(m_type == CollectType.GEM)
                            {
                                autoPickRad = 1.5f;
                            }

                            if(m_type == CollectType.BLUEPRINT)
                            {
                                autoPickRad = 1.5f;
                                // In a networked game a blueprint only goes to the locally owned
                                // character. It never goes to anyone while the level already has
                                // this blueprint.
                                if (Global.IsNetWork)
                                {
                                    if (!go.networkView.isMine)
                                    {
                                        continue;
                                    }
                                }
                                if (LevelInfo.HasBlueprint(m_equipName))
                                {
                                    continue;
                                }
                            }

                            // The distance uses m_currentCharActors at the same index, so that
                            // list must keep the same order as m_currentCharObjects. Squared
                            // values are compared: with radius 3, a character at distance 2 gives
                            // 4 <= 9 and qualifies, and among several the smallest squared
                            // distance wins.
                            float curDis = (transform.position - LevelInfo.Active.m_currentCharActors[i].LastPos).sqrMagnitude;
                            if (curDis <= autoPickRad * autoPickRad)
                            {
                                if (curDis < dis)
                                {
                                    target = go;
                                    dis = curDis;
                                }
                            }
                        }


                    }
                }

                if (target)
                {
                    // Once a target is chosen the item leaves the collectable list and stops
                    // expiring, since Move has no lifetime check.
                    RemoveFromList();
                    m_moveTarget = target;
                    state = State.Move;
                }
            }
        }
    }

    private void AddToList()
    {
        if (LevelInfo.Active)
        {
            LevelInfo.Active.m_currentCollectableObjects.Add(this.gameObject);
        }
    }

    public void RemoveFromList()
    {
        if (LevelInfo.Active)
        {
            LevelInfo.Active.m_currentCollectableObjects.Remove(this.gameObject);
        }
    }

    private void processMove()
    {
        if (m_moveTarget)
        {
            Vector3 pos = m_moveTarget.transform.position;
            MoveTowards(pos);
            // Arrival means being within 0.3 units. If the target object is gone, the item goes
            // straight to Over and grants only what its type allows without a target.
            if ((pos - gameObject.transform.position).sqrMagnitude < 0.3f * 0.3f)
            {
                state = State.Over;
            }
        }
        else
        {
            state = State.Over;
        }
    }

    private void processOver()
    {
        // MP is always credited. Money, gems and blueprints are credited only offline or when the
        // collecting character is owned locally, so each peer credits its own pickups.
        switch (m_type)
        {
            case CollectType.MP:
                if (UserPack.Active)
                    UserPack.Active.AddItemMp(m_addNum);
                break;
            case CollectType.MONEY:
                if ((Global.IsNetWork && m_moveTarget && m_moveTarget.networkView &&
                    m_moveTarget.networkView.isMine) || !Global.IsNetWork)
                {
                    LevelInfo.AddGainGlod(m_addNum);
                }
                // Mission money statistics run for every money pickup;
                // ProcessMissionCollectNumStatistics itself decides between offline and server
                // handling.
                ProcessMissionCollectNumStatistics(m_moveTarget);
                break;
            case CollectType.GEM:
                if ((Global.IsNetWork && m_moveTarget && m_moveTarget.networkView &&
                    m_moveTarget.networkView.isMine) || !Global.IsNetWork)
                {
                    LevelInfo.AddGemGain(m_addNum);
                }

                break;
            case CollectType.BLUEPRINT:
                if ((Global.IsNetWork && m_moveTarget && m_moveTarget.networkView &&
                   m_moveTarget.networkView.isMine) || !Global.IsNetWork)
                {
                    if (MissionLevel.Active)
                    {
                        MissionLevel.Active.BulePrintName = m_equipName;
                        MissionLevel.Active.BulePrintNameDictionaryId = m_equipNameDirectorId;
                    }
                }
                break;
            default:
                break;
        }
        if (m_overEffectPerfab != null)
        {
            Instantiate(m_overEffectPerfab, transform.position, Quaternion.identity);
        }
        // Runs in the first Over frame, after the reward effect spawns at the item's position.
        Destroy(gameObject);
    }

    /// <summary>
    /// Adds this item's amount to the collecting character's mission money counter. Offline the
    /// count is kept locally, while online only the server counts and pushes the new total to the
    /// other peers by RPC; clients change nothing here.
    /// </summary>
    public void ProcessMissionCollectNumStatistics(GameObject go)
    {
        if (MissionLevel.Active && go)
        {
            var charAI = go.GetComponent<CharacterAi>();
            if (!Global.IsNetWork)
            {
                charAI.Mission_collectMoney = charAI.Mission_collectMoney + m_addNum;
            }
            else if (Network.isServer)
            {
                if(charAI)
                {
                    charAI.Mission_collectMoney = charAI.Mission_collectMoney + m_addNum;
                    charAI.networkView.RPC("RPC_EventCallMissionCollectMoney", RPCMode.Others, charAI.Mission_collectMoney);
                }
            }
        }
    }

    /// <summary>
    /// Moves straight toward position at m_speed. Because newPos equals the normalised direction,
    /// the dot product is 1 for any nonzero offset, so each step is 10 × deltaTime (about 0.17
    /// units at 60 fps). When already on the point the direction is zero, and so is the step.
    /// </summary>
    public void MoveTowards(Vector3 position)
    {

        var positionHone = position;
        Vector3 direction = (positionHone - transform.position).normalized;
        Vector3 directionNormalized = direction.normalized;
        Vector3 newPos = directionNormalized;
        float agile = Vector3.Dot(newPos, direction);
        agile = Mathf.Clamp01(agile);

        float actualSpeed = CollectAi.m_speed;
        direction = (newPos * actualSpeed) * agile * agile;
        transform.Translate(direction * Time.deltaTime, Space.World);
    }
}
