/*
 * Represents one combat unit in a Unity scene, either a player character or an enemy: it keeps
 * current HP and combat attributes, stacks equipment, buffs and skills onto them, and applies
 * damage, healing, death and a short flickering invulnerability. It drives movement through the
 * attached AIFollow and A* code: stopping and resuming, a target point, sideways dodging for
 * enemies on collision, and a player-drawn path of points shown with a LineRenderer. Unity calls
 * Awake to size the buff slots and load skills, Start to set attributes, enter the stopped state
 * and record the spawn point, Update to refresh the cached position, attack cooldown, range cache
 * and invulnerability, and LateUpdate to sync HP. When Global.IsNetWork is set, the instance that
 * owns the NetworkView sends state through RPCs, and remote copies apply it in the RPC_ methods.
 * Characters and enemies are told apart by m_characterType lying below Global.CharIndex.Enemy_Head
 * and by the game object's tag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AstarClasses;

public class Actor : Attribute
{
	private const int BUFF_CHARACTER_MAX_NUM	        = 10; 											// 最大buff数量(主角)
	private const int BUFF_ENEMY_MAX_NUM		        = 3; 											// 最大buff数量(怪兽)
	
    /// <summary>
    /// Returned through CharacterHpIcon as the icon name for this unit's HP indicator.
    /// </summary>
    public string       m_EnemyIcon                 = "Indicator_Dog";                              // 怪物图标的名称

    /// <summary>
    /// The BaseCharacterAi on the same object; it is fetched in Event_InitActorAttr and again in
    /// Start, and most damage, death and invulnerability code needs it to be set.
    /// </summary>
    private BaseCharacterAi  bca;
    /// <summary>
    /// Position cached at the start of each Update; most distance, range and path code reads this
    /// instead of transform.position.
    /// </summary>
    private Vector3		m_lastPos;																	// 上一次位置

	/// <summary>
	/// Passed with m_meshTorso to CreateChar.CreateGameObject to rebuild the body mesh after an
	/// armor change.
	/// </summary>
	public GameObject				m_meshPrefab;
	public GameObject				m_meshTorso;
	private AudioSource m_audioSource;
	public AudioClip	m_attackAudio;
	public AudioClip	m_moveAudio;
	public AudioClip	m_hurtAudio;
	public AudioClip	m_dieAudio;
	public Global.CharIndex m_characterType;																//角色类型
	public float		m_exp;																			//经验

    public string       m_name;
    private bool        m_acotrInReLive;
    
	public int			m_InitDataId                = -1;											// 角色在数据表中的Id
    protected float     m_curHp;																		// 当前的hp
    public int          m_level                     = 1;											// 当前的等级(只针对角色的，怪物的等级在Actor中是无用的，取而代之的是难度系数)
    protected float     m_lastHp;                                                                       // 上一次Hp，数据改变同步

    // Ai.
    private Vector3         m_bronPos = Vector3.zero;
    private Vector3         m_bronPosInScreen = Vector3.zero;
	private AIFollow	    m_AiFollow;
    /// <summary>
    /// True while no path search is under way; SetActorStop sets it true on stop and false on
    /// resume.
    /// </summary>
    private bool            m_completeFindPath			= true;				                        // 是否完成了寻找路径的工作
    public Transform		m_moveTargetAstar;															// 移动者
    private Vector3			m_targetMovePositionAstar;													// 移动者的移动终点

    /// <summary>
    /// Sideways dodge point chosen by AvoidProcess while IsAvoidCharacter is true.
    /// </summary>
    private Vector3         m_AvoidCharacterPos;                                                        // 用于避开玩家角色的坐标
    private bool            m_IsAvoidCharacter;                                                         // 是否避开人物
    /// <summary>
    /// Which side the last dodge went to; AvoidProcess keeps that side when both sides are blocked
    /// or both are free, so an enemy does not swing back and forth.
    /// </summary>
    private bool            m_lastAvoidIsLeft           =   true;

	public GameObject				m_ActorShadowCamera;
	public GameObject				m_ActorShadow;
	private RenderTexture			m_RenderTexture;

    private List<Vector3>           m_selectPointList;                                                  // 玩家选择的移动点坐标
    private LineRenderer            m_lineRenderer;                                                     // 移动路径连线
    /// <summary>
    /// Consecutive dodge count; AvoidProcess widens the dodge angle and lengthens the dodge time
    /// with it and wraps it to 0 after 5, and SetActorStop resets it.
    /// </summary>
    private int                     m_avoidCount                = 0;                                    // 避开障碍物的次数，用于调整避开角度
    /// <summary>
    /// Shown and hidden by OnBecameVisible and OnBecameInvisible, so the mesh is inactive while no
    /// camera sees the unit.
    /// </summary>
    private GameObject              m_MeshObject;                                                       // 模型对象，用于用户不可见时的性能优化
    
    public Vector3		m_debugPos	                            = Vector3.zero;
    public Vector3		m_debugPos1	                            = Vector3.zero;

	//-------------------------------------------------------------
	// 订单直达
	//-------------------------------------------------------------
	private bool		m_CantFindTheWayToPoint; 														// 无法找到到达的路径
	/// <summary>
	/// Exposed read-only through CantFindTheWayScale for the path code that decides a point cannot
	/// be reached.
	/// </summary>
	private float		m_cantFindTheWayScale		            = 3; 									// 无法找到到达的路径时两点间距离差速率
	
	//-------------------------------------------------------------
	// 调用完之后角色会站立再这个位置,并且会调用Astar自动修改Z轴坐标 
	//-------------------------------------------------------------
	private Vector3		m_lastActorPosition;															// 调用完之后角色会站立再这个位置
	
	//-------------------------------------------------------------
	// 物品装备 
	//-------------------------------------------------------------
	public enum EquipEnum
	{
		/// <summary>
		/// Each value is used as an index into m_equipList and m_equipObjectList; Num is 5,
		/// matching the size of both arrays.
		/// </summary>
		Weapon,
		Hat,
		Upper,
		Pants,
        Trinket,
		Num
	}
	
	//-------------------------------------------------------------
	// 角色可以装备的武器数据目前固定为5个
	//-------------------------------------------------------------
	private Equipment[]		m_equipList					            = new Equipment[5];						// 装备列表，类型是脚本型的	
	//-------------------------------------------------------------
	// 角色可以装备的武器object数据目前固定为5个
	//-------------------------------------------------------------
	private GameObject[]	m_equipObjectList			            = new GameObject[5];					// 装备列表，类型是实际对象列表
	/// <summary>
	/// The default equipment object fields are not read anywhere in this class.
	/// </summary>
	public GameObject		m_equipWeapon_A_Default;
	public GameObject		m_equipWeapon_B_Default;
	public GameObject		m_equipHatDefault;
	public GameObject		m_equipUpperDefault;
	public GameObject		m_equipPantsDefault;
	public GameObject		m_equipTrinketDefault;	

	private Transform		m_weaponTransform;
	private Transform		m_headTransform;	
	//-------------------------------------------------------------
	// 技能列表
	//-------------------------------------------------------------
	[HideInInspector]
	public Buff[]			m_buffList;																// buff列表
	/// <summary>
	/// Filled by Event_InitCharacterSkill and read by GetSkill, UseSkill and GetActorAttr.
	/// </summary>
	private List<Skill>		m_skillList					            = new List<Skill>();					// 技能列表
	/// <summary>
	/// Passive skill spawned from the equipped weapon; it is replaced whenever a new weapon is
	/// equipped.
	/// </summary>
	private Skill			m_weaponSkill;															// 武器技能列表
	/// <summary>
	/// Passive skill spawned from the equipped trinket; it is replaced whenever a new trinket is
	/// equipped.
	/// </summary>
	private Skill			m_trinketSkill;															// 饰品技能列表

	//-------------------------------------------------------------	
	private float m_HurtTime;		
	//-------------------------------------------------------------
	// 攻击
	//-------------------------------------------------------------
	private float m_curAttackInterval;																	// 攻击时间
	
	//-------------------------------------------------------------
	// 状态
	//-------------------------------------------------------------
	public enum State { Inactive, Idle, Move, Attack, Die, FadeOut, Vanish ,StoreShow,Teleporting };	// 状态

	//-------------------------------------------------------------
	// Actor 在场景中的状态
	//-------------------------------------------------------------
	private State m_state				= State.Idle;												// 当前状态
	/// <summary>
	/// Public setting that no method in this class reads.
	/// </summary>
	public float m_fadeOutTime			= 2.0f;
	
	//-------------------------------------------------------------
	// 用户选择位置物品管理
	//-------------------------------------------------------------
	[HideInInspector]
	public GameObject			m_UserSelectTarget;													// 用户选择怪物攻击目标
	/// <summary>
	/// Previous target, saved by SetUserSelectTarget so the network code only sends a target change
	/// when the target really differs.
	/// </summary>
	private GameObject			m_UserLastSelectTarget;												// 用户选择怪物攻击目标
	[HideInInspector]
	public Vector3				m_UserSelectPoint;													// 用户选择的位置信息
	[HideInInspector]
	public List<float>			m_lastAnimSpeed;													// 上一次保存的动画速度(多人联机用到)
	
	//-------------------------------------------------------------
	// 浪潮制死亡相关数据
	//-------------------------------------------------------------
	[HideInInspector]
	public bool					m_invalid;																// 浪潮制模式对象死亡标记，此标记引起的死亡需要由浪潮制模式来执行DestroyActor
	/// <summary>
	/// Public flag that no method in this class reads.
	/// </summary>
	public bool					m_isBlueprintActor;		
	/// <summary>
	/// Public flag that no method in this class reads.
	/// </summary>
	public bool              m_canDizzy  = true;

	// 移动停止标记
	private bool			m_actorMoveStop								= false;

	// 点击处理
	private float			m_lastClickTime								= 0.0f;
	/// <summary>
	/// Length of the invulnerable flicker that a character gets after taking damage through
	/// OnApplyDamage.
	/// </summary>
	private float			m_immortalTime	                            =   1.5f;
	/// <summary>
	/// Counts down in UpdateImmortal; any value above 0 blocks all three damage entry points, and
	/// PositiveInfinity never counts down.
	/// </summary>
	private float			m_immortalTimer 								= 0.0f;
	/// <summary>
	/// Toggled together with the renderers during the flicker; callers read it through
	/// IsHidingHpBar.
	/// </summary>
	private bool			m_hideHpBar		                            =   false;
	
	// 性能相关
	private int				checkAttackRadiusCount						= 0;
	/// <summary>
	/// Cache of characters within an enemy's attack radius, refreshed by CheckAttackRadius every
	/// fifth frame.
	/// </summary>
	private List<GameObject>		m_objectInAttackRadius					= new List<GameObject>();

	//-------------------------------------------------------------
	// 订单移动点绘制，用户移动相关
	//-------------------------------------------------------------
	private static Color		LineRednerShowColor							= new Color(1.0f, 1.0f, 1.0f, 0.5f);
	/// <summary>
	/// Faded path color used by HideLineRender; the shown color is the same white at 0.5 alpha.
	/// </summary>
	private static Color		LineRednerHideColor							= new Color(1.0f, 1.0f, 1.0f, 0.1f);
	/// <summary>
	/// Pointer position passed to SetFootPointFollowState and followed by FixFootPoint in MOUSE
	/// mode.
	/// </summary>
	private	Vector3				m_mbPoint									= Vector3.zero;
	/// <summary>
	/// Cleared once the path point list is full; SetCanAddNewPoint also forces the foot marker to
	/// SELECT_POINT.
	/// </summary>
	private bool				m_canAddNewPoint							= true;
	/// <summary>
	/// Decides what FixFootPoint puts the foot marker on: the unit, the held pointer, or the last
	/// path point.
	/// </summary>
	private FootPointFollowState		m_fbFollowState							= FootPointFollowState.CHARACTER;
	public enum FootPointFollowState { MOUSE, CHARACTER,SELECT_POINT}
	
	
	//-------------------------------------------------------------
	// 多人联机支持数据
	//-------------------------------------------------------------
	public	NetWorkCharacterInitData CharacterInitData;
	/// <summary>
	/// Sentinel meaning no position: an empty select point, an empty path list, and the spot a
	/// vanished unit or fresh equipment is moved to.
	/// </summary>
	public	static Vector3 INVALID_POS						 			= new Vector3(0,-1000000,0);
	/// <summary>
	/// Lower and upper bounds for how long one dodge lasts, in seconds.
	/// </summary>
	public	static float AvoidTimeMin									= 0.5f;
	public	static float AvoidTimeMax									= 2.0f;
	/// <summary>
	/// Lower and upper bounds, in degrees, for how far AvoidProcess turns away from the target
	/// direction.
	/// </summary>
	public	static int AvoidAngleMin									= 45;
	public	static int AvoidAngleMax									= 120;
	/// <summary>
	/// Refreshed from transform.position at the start of every Update, and also set once in Awake.
	/// </summary>
	public Vector3 LastPos
	{
		get 
		{
			return  m_lastPos ;
		}
		set
		{
			m_lastPos = value;
		}
	}

	public Vector3 TargetMovePosition
	{
		get 
		{
			return  m_targetMovePositionAstar ;
		}
		set
		{
			// Keeps the unit's current height: setting (5, 9, 7) while LastPos.y is 0 stores (5,
			// 0, 7), so path targets stay on the unit's own plane.
			m_targetMovePositionAstar = new Vector3(value.x,LastPos.y,value.z)  ;
		}
	}

    public GameObject MeshObject
    {
        get 
        {
            return  m_MeshObject ;
        }
        set
        {
            m_MeshObject = value  ;
        }
    }
	
    public string CharacterHpIcon
    {
        get { return m_EnemyIcon; }
    }

    public Vector3 AvoidCharacterPos
    {
        get { return m_AvoidCharacterPos; }
        set { m_AvoidCharacterPos = value; }
    }    

    public bool IsAvoidCharacter
    {
        get { return m_IsAvoidCharacter; }
        set { m_IsAvoidCharacter = value; }
    }

    public bool IsLastAvoidIsLeft
    {
        get { return m_lastAvoidIsLeft; }
        set { m_lastAvoidIsLeft = value; }
    }

	public bool CantFindTheWayToPoint
	{
		get { return m_CantFindTheWayToPoint; }
		set { m_CantFindTheWayToPoint = value; }
	}
	
	public float CantFindTheWayScale
	{
		get { return m_cantFindTheWayScale; }
	}
	
	public bool CompleteFindPath
	{
		get { return m_completeFindPath; }
		set { m_completeFindPath = value; }
	}

	//-------------------------------------------------------------
	// Actor 在场景中的状态
	//-------------------------------------------------------------	
	public State ActorState
	{
		// Setting the property goes through ChangeActorState, so every state change runs the entry
		// actions.
		get { return m_state; }
        set { ChangeActorState(value); }
	}

    /// <summary>
    /// Runs the entry action for the new state and only then stores it; setting the current state
    /// again does nothing.
    /// </summary>
    public void ChangeActorState(State state)
    {
        if (state != m_state)
        {
            switch (state)
            {
                case State.Attack:
                    ChangeActorStateToAttack();
                    break;
                case State.Move:
                    ChangeActorStateToMove();
                    break;
                case State.Idle:
                    ChangeActorStateToIdle();
                    // m_state still holds the old state here, which is why it is assigned only
                    // after the switch; leaving Attack for Idle plays the attack-end animation for
                    // continuous attack types.
                    if (m_state == State.Attack)
                    {
						if(bca.m_attackType == BaseCharacterAi.AttackType.Continous_Attack ||
                           bca.m_attackType == BaseCharacterAi.AttackType.Continous_Buff )
						{
                        	AnimationManager.PlayAnimation(this.transform, Global.Animation_Attack_End);
						}
                    }
                    break;
                case State.Vanish:
                    // Moves the unit out of the play area instead of destroying it.
                    transform.position = INVALID_POS;
                    // Any living unit on the opposing side that had this unit as its selected
                    // target has that target cleared, so nothing keeps chasing a vanished unit.
                    List<GameObject> opactorlist;
                    if (gameObject.tag == Global.ENEMY_TAG)
                    {
                        opactorlist = LevelInfo.Active.m_currentCharObjects;
                    }
                    else
                    {
                        opactorlist = LevelInfo.Active.m_currentEnemyObjects;
                    }
                    foreach (GameObject cha in opactorlist)
                    {
                        if (Global.IsLivingObject(cha))
                        {
                            Actor ac = cha.GetComponent<Actor>();
                            if (ac.GetUserSelectTarget() == this.gameObject)
                            {
                                ac.SetUserSelectTarget(null);
                            }
                        }
                    }
                    break;
                case State.Teleporting:
                    SetInvisible();
                    // The unit stays hidden in Teleporting for 0.1 s, then TeleportEnd shows it
                    // again and sets it to Idle.
                    Invoke("TeleportEnd",0.1f);
                    break;
                default:
                    break;
            }
            m_state = state;
        }
    }

    /// <summary>
    /// Hides every child renderer; TeleportEnd turns them all back on.
    /// </summary>
    public void SetInvisible()
    {
        Renderer[] array = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in array)
        {
            r.enabled = false;
        }
    }

    public void TeleportEnd()
    {
        Renderer[] array = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in array)
        {
            r.enabled = true;
        }
        ActorState = State.Idle;
    }

    public void ChangeActorStateToIdle()
    {
        if (gameObject.tag == Global.ENEMY_TAG)
        {
        }
    }

    public void ChangeActorStateToMove()
    {
        if (gameObject.tag == Global.ENEMY_TAG)
        {
        }
    }

    public void ChangeActorStateToAttack()
    {
        if (gameObject.tag == Global.ENEMY_TAG)
        {
        }
    }

	// set the stop flag
	public void SetActorStop(bool value)
	{
		// Does nothing if the flag already has this value, so stop and resume side effects run
		// once for each change.
		if( m_actorMoveStop == value )	return;
		
		m_actorMoveStop = value;
		
		if( value )
		{			
			// stop
			CloseTargetSearch();
			// A stopped unit is registered with AstarDynamicScan and removed again when it
			// resumes.
			AstarDynamicScan.AddNewDynamicScan(gameObject);
			
			CompleteFindPath = true;
			// 默认不能清空！！！			
			if( this.gameObject.tag == Global.CHARACTER_TAG && GetUserSelectTarget() == null )
				SetUserSelectPoint(INVALID_POS);
            // State goes to Idle and the AIFollow command to Stay; the drag path is cleared and
            // the dodge counter reset.
            ActorState = State.Idle;
			SetMoveState(AIFollow.Command.Stay);
            m_avoidCount = 0;
            ClearSelectPointList();
		}
		else
		{
			// On resume a character's path target becomes its select point, so SetUserSelectPoint
			// must store the point before it calls this method.
			AstarDynamicScan.RemoveDynamicScan(gameObject);
			if( gameObject.tag == Global.CHARACTER_TAG )
                TargetMovePosition = GetUserSelectPoint();
			StarTargetSearch();

			CompleteFindPath = false;
            ActorState = State.Move;
			// Only player characters are switched to the Walk command here.
			if( m_characterType < Global.CharIndex.Enemy_Head )
			   SetMoveState(AIFollow.Command.Walk);
		}
	}
	
	public bool IsActorMoveStop()
	{
		return m_actorMoveStop;
	}

    /// <summary>
    /// StoreShow counts as dead as well as Die and FadeOut, which blocks damage, healing and target
    /// selection for such units.
    /// </summary>
    public bool IsDead()
    {
        return m_state == State.Die || m_state == State.FadeOut || m_state == State.StoreShow;
    }

    public bool IsTeleporting()
    {
        return m_state == State.Teleporting;
    }

    public bool IsVanishing()
    { 
        return m_state == State.Vanish; 
    }
    
    public void Vanish() 
    {
        ActorState = State.Vanish; 
    }					 

	/// <summary>
	/// Choosing a target clears the select point to INVALID_POS; a target whose Actor is already
	/// dead is turned into null.
	/// </summary>
	public void SetUserSelectTarget(GameObject target)
	{
        m_UserLastSelectTarget = m_UserSelectTarget;

        if ( target )
        {   // 不选中死去的对象
            Actor actorScript = target.GetComponent<Actor>();
            if (actorScript && actorScript.IsDead())
            {
                target = null;
            }
        }

		m_UserSelectTarget = target;
		m_UserSelectPoint = INVALID_POS;
	
		if( m_UserSelectTarget != null )
			CantFindTheWayToPoint = false;
        // Runs after both fields are updated, so it compares the new target with the one saved
        // above.
        NetWorkCheckCharacterChangeTraget();
	}

    /// <summary>
    /// Sends the new target to other clients only from the owning instance, only when it changed,
    /// and only if the target has a NetworkView to name it by.
    /// </summary>
    public void NetWorkCheckCharacterChangeTraget()
    {
        if (Global.IsNetWork)
        {
            if (m_UserLastSelectTarget != m_UserSelectTarget && networkView && networkView.isMine
            && m_UserSelectTarget && m_UserSelectTarget.networkView)
            {
                CallSetCharacterTraget(m_UserSelectTarget.networkView.viewID);
            }
        }

    }
	
	/// <summary>
	/// Choosing a point clears the target; a real point also restarts movement through
	/// SetActorStop(false), while INVALID_POS only stores the sentinel.
	/// </summary>
	public void SetUserSelectPoint(Vector3 selectPoint)
	{
		m_UserSelectPoint = selectPoint;
		m_UserSelectTarget = null;

		// 不等于无效点，恢复Actor运动
		if( selectPoint != INVALID_POS )
		{
			SetActorStop(false);
			CantFindTheWayToPoint = false;
		}
	}
	
	public GameObject GetUserSelectTarget()
	{
		return m_UserSelectTarget;
	}
	
	public Vector3 GetUserSelectPoint()
	{
		return m_UserSelectPoint;
	}

	/// <summary>
	/// True when less than 0.3 s have passed since m_lastClickTime.
	/// </summary>
	public bool IsDoubleClickLeftMouse()
	{
		if (Time.time - m_lastClickTime < 0.3 )
		{
			// 双击鼠标
			return true;
		}		
		return false;
	}

	//-------------------------------------------------------------
	// 角色目前的HP
	//-------------------------------------------------------------
    public float Hitpoint
    {
        // The raw current HP; damage, healing and the network sync RPC all read and write it
        // directly.
        get { return m_curHp; }
        set { m_curHp = value; }
    }

    public Vector3 LastActorPosition
    {
        get { return m_lastActorPosition; }
        set { m_lastActorPosition = value; }
    }

    /// <summary>
    /// Fetches AIFollow first, then loads skills; buff slots are sized by kind, 10 for characters
    /// and 3 for enemies.
    /// </summary>
    public void Awake()
    {
        m_AiFollow = (AIFollow)GetComponent(typeof(AIFollow));
        if( Global.IsNetWork )
            NetWorkAwake();
        LoadCharacterSkills();
        if (m_characterType < Global.CharIndex.Enemy_Head)
        {
            m_buffList = new Buff[BUFF_CHARACTER_MAX_NUM];
        }
        else
        {
            m_buffList = new Buff[BUFF_ENEMY_MAX_NUM];
        }
        LastPos = transform.position;
    }

    public void InitActorAttr()
    {
        // Characters take level and experience from the saved player data; on a network a
        // non-owned character returns early and gets its values from
        // RPC_EventCharacterInitCharacterHp.
        if (m_characterType >= 0 && m_characterType < Global.CharIndex.Enemy_Head)
        {
            m_level = DataCache.CurrentPlayerInfo.GetCharacterLevel((int)m_characterType);
            m_exp = DataCache.CurrentPlayerInfo.m_charExp[(int)m_characterType];

            if (Global.IsNetWork)
            {
                if (networkView.isMine)
                {
                    SetCharacterEventCharacterLevel(m_level);
                }
                else
                {
                    return;
                }
            }
        }

        // Offline every unit initializes itself; on a network only the owning instance does.
        if (Global.IsNetWork)
        {
            if (networkView.isMine)
            {
                Event_InitActorAttr(m_level, (int)m_exp);
            }
        }
        else
        {
            Event_InitActorAttr(m_level, (int)m_exp);
        }
    }

    /// <summary>
    /// Pulls the level-based max HP, attack and defence from the AI component; a table value of 0
    /// or less keeps the old HP or attack, while defence is kept only when the table returns -1 or
    /// less, so a defence of 0 is accepted.
    /// </summary>
    public void Event_InitActorAttr(int level, int exp)
    {
        bca = base.GetComponent<BaseCharacterAi>();
        if (bca)
        {
            m_fbFollowState = FootPointFollowState.CHARACTER;

            float iv = 0;
            iv = m_hp;
            m_hp = bca.GetBasicMaxHp(level);
            if (m_hp <= 0)
                m_hp = iv;

            iv = m_attackPower;
            m_attackPower = bca.GetBasicAttack(level);
            if (m_attackPower <= 0)
                m_attackPower = iv;

            iv = m_defence;
            m_defence = bca.GetBasicDefence(level);
            if (m_defence <= -1)
                m_defence = iv;

            // Enemies also take their level-based drop value, again keeping the old one when the
            // table returns 0 or less.
            if (bca is Enemy)
            {
                Enemy eny = (Enemy)bca;
                int ov = eny.m_drop;
                eny.m_drop = eny.GetDrop(level);
                if (eny.m_drop <= 0)
                    eny.m_drop = ov;
            }

            m_level = level;
            m_exp = exp;

            // HP starts full at the fully modified MaxHP, and m_lastHp is matched so the first
            // LateUpdate sends no HP sync.
            Hitpoint = GetActorAttr(Attribute.AttributeEnum.MaxHP);
            InitLastHp();
        }
    }

    public void InitLastHp()
    {
        m_lastHp = m_curHp;
    }

    /// <summary>
    /// Recomputes only the base max HP field for the current level; current HP is left as it is.
    /// </summary>
    public void RecoutMaxHp()
    {
        if (bca)
            m_hp = bca.GetBasicMaxHp(m_level);
    }
	

    //-------------------------------------------------------------
    // Use this for initialization
    //-------------------------------------------------------------
    public void Start()
    {
        // Order matters: attributes first, then INVALID_POS clears any target, then
        // SetActorStop(true) takes the stop path because the flag starts false.
        bca = base.GetComponent<BaseCharacterAi>();

        InitActorAttr();
        SetUserSelectPoint(INVALID_POS);
        SetActorStop(true);

        // The spawn point and its screen position are taken from LastPos, which Awake already set.
        m_bronPos = LastPos;
        m_bronPosInScreen = UnityEngine.Camera.main.WorldToScreenPoint(m_bronPos);
        SetUserSelectCircleActive(false);

        m_HurtTime = 0.0f;

        // A networked unit sends its starting transform to the interpolator and asks the other
        // clients to add it to their level lists.
        if (Global.IsNetWork)
		{
			// 由于Actor有Active 和 Inactive两种状态，如果是多人，进入Scene的时候 必须把自己加入到List里
			CallInitNetworkInterpolatedTransformState();
			CallAddActorToList();
		}
    }

    // 获取出生点
    public Vector3 GetBornPos()
    {
        // Set once in Start and never updated afterwards.
        return m_bronPos;
    }

    // 获取屏幕坐标出生点
    public Vector3 GetBornScreenPos()
    {
        return m_bronPosInScreen;
    }

    // 设置角色脚下的选择环
    public void SetUserSelectCircleActive(bool active)
    {
    }
    
    public void SetUserSelectCirclePos(Vector3 pos)
    {
    }

    /// <summary>
    /// Reads AIFollow directly, so it needs the AIFollow component that Awake looked up.
    /// </summary>
    public AIFollow.Command MoveState()
    {
        return m_AiFollow.command;
    }

    /// <summary>
    /// Only writes when the command changes, so the movement animation is not restarted every call.
    /// </summary>
    public void SetMoveState(AIFollow.Command state)
    {
        if (m_AiFollow && m_AiFollow.command != state)
        {
            m_AiFollow.command = state;
            m_AiFollow.ChangeAnimation();
        }
    }

    public AIFollow GetAiFollow()
    {
        return m_AiFollow;
    }

    /// <summary>
    /// Also goes through m_AiFollow without checking it.
    /// </summary>
    public Seeker GetSeeker()
    {
        return m_AiFollow.GetSeeker;
    }

    /// <summary>
    /// Without an AIFollow these path helpers only log or do nothing.
    /// </summary>
    public void StartFindPath()
    {
        if (m_AiFollow)
        {
            m_AiFollow.StartFindPath();
        }
        else
        {
			Debug.Log("StartFindPath : m_AiFollow == null");
        }
    }

    public void StopFindPath()
    {
        if (m_AiFollow)
            m_AiFollow.StopFindPath();
        else
        {
			Debug.Log("StopFindPath : m_AiFollow == null");
        }
    }

    public void StarTargetSearch()
    {
        if (m_AiFollow)
            m_AiFollow.StarTargetSearch();
    }

    public void CloseTargetSearch()
    {
        if (m_AiFollow)
            m_AiFollow.CloseTargetSearch();
    }

    //-------------------------------------------------------------
    // 获取角色属性
    //-------------------------------------------------------------
    public float GetActorAttr(AttributeEnum attrEnum)
    {
        // Picks the base value, then adds equipment deltas worked out from that base, then buff,
        // skill, weapon-skill and trinket-skill deltas each worked out from the running total. For
        // example, base 100 with an equipment delta of +10 gives 110, and a buff that returns 10%
        // of its input then adds 11, giving 121.
        float retalue = 0;
        float val = 0;

        switch (attrEnum)
        {
            case AttributeEnum.MaxHP:
                retalue = MaxHitpoint;
                break;
            case AttributeEnum.DEFENCE:
                retalue = Defence;
                break;
            case AttributeEnum.ATTACK_POW:
                retalue = AttackPower;
                break;
            case AttributeEnum.MOVE_SPEED:
                retalue = MoveSpeed;
                break;
            case AttributeEnum.ROTAT_SPEED:
                retalue = RotationSpeed;
                break;
            case AttributeEnum.ATTACK_TAB:
                retalue = AttackInterval;
                break;
            case AttributeEnum.ATTACK_RADIUS:
                retalue = AttackRadius;
                break;
            case AttributeEnum.AC:
                retalue = AC;
                break;
            case AttributeEnum.ALARMRADIUS:
                retalue = AlarmRadius;
                break;
        }

        val = retalue;

        // Every equipment delta is computed from the bare base in retalue, so two items do not
        // compound on each other.
        foreach (Equipment ep in m_equipList)
        {
            if (ep)
            {
                float vv = ep.CalculationAttr(retalue, attrEnum);
                val += vv;
            }
        }

        foreach (Buff bp in m_buffList)
        {
            if (bp)
            {
                float vv = bp.CalculationAttr(val, attrEnum);
                val += vv;
            }
        }

        foreach (Skill sp in m_skillList)
        {
            if (sp)
            {
                float vv = sp.CalculationAttr(val, attrEnum);
                val += vv;
            }
        }

        if (m_weaponSkill)
        {
            float wv = m_weaponSkill.CalculationAttr(val, attrEnum);
            val += wv;
        }

        if (m_trinketSkill)
        {
            float tv = m_trinketSkill.CalculationAttr(val, attrEnum);
            val += tv;
        }

        // Enemies get weaker the more often the player has failed: 1 to 2 failures scale MaxHP and
        // attack by 0.8, 3 to 4 by 0.7 plus move speed by 0.8, and 5 or more by 0.6 plus move
        // speed by 0.7. An enemy with 100 MaxHP after 3 failures gets 70.
        if (gameObject.tag == Global.ENEMY_TAG)
        {
            if (DataCache.CurrentPlayerInfo.FailureCount >= 1 && DataCache.CurrentPlayerInfo.FailureCount < 3)
            {
                switch (attrEnum)
                {
                    case AttributeEnum.MaxHP:
                        val = val * 0.8f;
                        break;

                    case AttributeEnum.ATTACK_POW:
                        val = val * 0.8f;
                        break;
                }
            }
            else if (DataCache.CurrentPlayerInfo.FailureCount >= 3 && DataCache.CurrentPlayerInfo.FailureCount < 5)
            {
                switch (attrEnum)
                {
                    case AttributeEnum.MaxHP:
                        val = val * 0.7f;
                        break;

                    case AttributeEnum.ATTACK_POW:
                        val = val * 0.7f;
                        break;

                    case AttributeEnum.MOVE_SPEED:
                        val = val * 0.8f;
                        break;
                }
            }
            else if (DataCache.CurrentPlayerInfo.FailureCount >= 5)
            {
                switch (attrEnum)
                {
                    case AttributeEnum.MaxHP:
                        val = val * 0.6f;
                        break;

                    case AttributeEnum.ATTACK_POW:
                        val = val * 0.6f;
                        break;

                    case AttributeEnum.MOVE_SPEED:
                        val = val * 0.7f;
                        break;
                }
            }
        }
        else if (gameObject.tag == Global.CHARACTER_TAG)
        {
            // Characters then add each item's component delta, all computed from the total reached
            // so far, which already includes buffs and skills.
            float vl = val;
            foreach (Equipment ep in m_equipList)
            {
                if (ep)
                {
                    float vv = ep.CalculateComponentAttr(vl, attrEnum);
                    val += vv;
                }
            }
        }

        return val;
    }

	//-------------------------------------------------------------
	// 获取角色属性，1.按照角色的等级计算的属性，不适用于怪物
	//-------------------------------------------------------------
	public float GetActorAttrOnlyBase(AttributeEnum attrEnum)
	{
		// Base value only: no equipment, buffs or skills. Enemies have just MaxHP reduced, by 0.9
		// for 2 to 4 failures, 0.85 for 5 to 9 and 0.8 for 10 or more.
		float retalue = 0;
		float val = 0;

		switch (attrEnum)
		{
		case AttributeEnum.MaxHP: retalue = MaxHitpoint; break;
		case AttributeEnum.DEFENCE: retalue = Defence; break;
		case AttributeEnum.ATTACK_POW: retalue = AttackPower; break;
		case AttributeEnum.MOVE_SPEED: retalue = MoveSpeed; break;
		case AttributeEnum.ROTAT_SPEED: retalue = RotationSpeed; break;
		case AttributeEnum.ATTACK_TAB: retalue = AttackInterval; break;
		case AttributeEnum.ATTACK_RADIUS: retalue = AttackRadius; break;
		case AttributeEnum.AC: retalue = AC; break;
		case AttributeEnum.ALARMRADIUS: retalue = AlarmRadius; break;
		}
		
		val = retalue;
		
		if (gameObject.tag == Global.ENEMY_TAG)
		{
			if (DataCache.CurrentPlayerInfo.FailureCount >= 2 && DataCache.CurrentPlayerInfo.FailureCount < 5)
			{
				switch (attrEnum)
				{
				case AttributeEnum.MaxHP: val = val * 0.9f; break;
				}
			}
			else if (DataCache.CurrentPlayerInfo.FailureCount >= 5 && DataCache.CurrentPlayerInfo.FailureCount < 10)
			{
				switch (attrEnum)
				{
				case AttributeEnum.MaxHP: val = val * 0.85f; break;
				}
			}
			else if (DataCache.CurrentPlayerInfo.FailureCount >= 10)
			{
				switch (attrEnum)
				{
				case AttributeEnum.MaxHP: val = val * 0.8f; break;
				}
			}	
		}
		return val;
	}

	//-------------------------------------------------------------
	// 获取角色属性，1+2.包括装备
	//-------------------------------------------------------------
	public float GetActorAttrWithEquipment(AttributeEnum attrEnum)
	{
		// Adds every equipment delta, each computed from the unmodified base value.
		float retalue = GetActorAttrOnlyBase(attrEnum);
		float val = retalue;
		
		foreach (Equipment ep in m_equipList)
		{
			if (ep)
			{
				float vv = ep.CalculationAttr(retalue, attrEnum);
				val += vv;	
			}
		}
		
		return val;
	}
	
	//-------------------------------------------------------------
	// 获取角色属性，1+2.包括数据库中的Component修正
	//-------------------------------------------------------------
	public float GetActorAttrWithComponent(AttributeEnum attrEnum)
	{
		// Starts from the base plus equipment value and adds each item's component delta computed
		// from that same total.
		float retalue = GetActorAttrWithEquipment(attrEnum);
		float val = retalue;
		
		foreach (Equipment ep in m_equipList)
		{
			if (ep)
			{
				float vv = ep.CalculateComponentAttr(retalue, attrEnum);
				val += vv;	
			}
		}
		return val;
	}
	
	//-------------------------------------------------------------
	// 获取角色已经损失hp的占比。
	//-------------------------------------------------------------
	public float LostHpProportion()
    {
        // Fraction of max HP already lost, using the fully modified MaxHP: 150 HP out of 200 gives
        // 0.25.
        float maxHp = GetActorAttr(AttributeEnum.MaxHP);
        return (maxHp - Hitpoint) / maxHp;
    }

	//-------------------------------------------------------------
	// 接口 : 获取武器配件预设物体
	//-------------------------------------------------------------
	public static GameObject GetEquipPerfabObject(string equipment, EquipEnum eEnum, Global.CharIndex characterType)
	{
		// 判断是否是库房显示
		if (characterType >= Global.CharIndex.Enemy_Head && eEnum == EquipEnum.Weapon)
		{
			// Enemy types, which include shop display models, load weapons from the shared enemy
			// weapon folder whatever their class.
			equipment =  "Character_Equipment/Weapon/enemy/" + equipment;
		}
		else
		{
			// Other paths depend on the slot: weapons and armor pieces sit under a per-class
			// folder from Global.CharString, and trinkets share one folder.
			switch(eEnum)
			{
			case EquipEnum.Weapon:
				equipment = "Character_Equipment/Weapon/" + Global.CharString[(int)characterType] + "/" + equipment;
				break;
				
			case EquipEnum.Hat: 
				equipment = "Character_Equipment/Armor/" + Global.CharString[(int)characterType] + "/hat/" + equipment;
				break;
				
			case EquipEnum.Upper: 
				equipment = "Character_Equipment/Armor/" + Global.CharString[(int)characterType] + "/upper/" + equipment;
				break;
				
			case EquipEnum.Pants: 
				equipment = "Character_Equipment/Armor/" + Global.CharString[(int)characterType] + "/pants/" + equipment;
				break;
                
            case EquipEnum.Trinket: 
                equipment = "Character_Equipment/Trinket/" + equipment;
                break;
			}
		}
		
		
		
		// Resources.Load returns null when the path does not exist, and ChangeEquip then does
		// nothing.
		GameObject goPerfab = (GameObject)UnityEngine.Resources.Load(equipment, typeof(GameObject));
		return goPerfab;
	}
	
	public GameObject GetEquipPerfabObject(string equipment, EquipEnum eEnum)
	{
		return GetEquipPerfabObject(equipment, eEnum, m_characterType);
	}
	
	//-------------------------------------------------------------
	// 接口 : 获取技能模块预设物体
	//-------------------------------------------------------------
	public static GameObject GetSkillPerfabObject(string skill)
	{
		// Skill prefabs are loaded from the Skill folder under Resources.
		skill = "Skill/" + skill;
		GameObject goPerfab = (GameObject)UnityEngine.Resources.Load(skill, typeof(GameObject));
		return goPerfab;
	}
	
	//------------------------------------------------------------
	// Load Componment Perfab
	//------------------------------------------------------------
	public static GameObject GetComponentPerfabObject(string component)
	{
		// Component prefabs are loaded from the Component folder under Resources.
		component = "Component/" + component;
		GameObject goPerfab = (GameObject)UnityEngine.Resources.Load(component, typeof(GameObject));
		return goPerfab;
	}
	
	//-------------------------------------------------------------
	// 接口 : 带有部件增加的装备
	//-------------------------------------------------------------
	public void ChangeEquipWithComponentData(string equipment, EquipEnum eEnum, bool isNeedChangeData, EquipComponent comp, int comLevel)
	{
		// A null or empty name is ignored; otherwise the given component and level are used
		// instead of reading them from player data.
		if (string.IsNullOrEmpty(equipment))
		{
			return;
		}
		
		ChangeEquip(GetEquipPerfabObject(equipment, eEnum), eEnum, isNeedChangeData, comp, comLevel);
	}
	
	//-------------------------------------------------------------
	// 接口 : 替换装备
	// 创建道具，2013-01-17
	//-------------------------------------------------------------
	public void ChangeEquip(string equipment, EquipEnum eEnum, bool isNeedChangeData)
	{
		// A null or empty name is ignored.
		if (string.IsNullOrEmpty(equipment))
		{
			return;
		}
		
		EquipComponent comp = null;
		int comLevel = 0;
		// Only weapon, hat, upper and pants can carry a crafted component; trinkets are equipped
		// with no component and level 0.
		if (eEnum >= EquipEnum.Weapon && eEnum <= EquipEnum.Pants)
		{
			EquipComponent.GetMyComponentTypeAndLevel(equipment, eEnum, ref comp, ref comLevel);
		}
		
		ChangeEquip(GetEquipPerfabObject(equipment, eEnum), eEnum, isNeedChangeData, comp, comLevel);
	}
	
	//-------------------------------------------------------------
	// for skill only
	//-------------------------------------------------------------
	public bool ActorSkillCare(Skill.SkillCareEnum careType, ref float[] param)
	{
		// Asks the skills in list order and stops at the first one whose SkillCare accepts the
		// request.
		for (int i = 0; i < GetSkillNum(true); i++)
		{
			Skill skill = GetSkill(i);
			if (skill && skill.SkillCare(careType, ref param))
			{
				return true;
			}
		}
		
		return false;
	}

	
	//-------------------------------------------------------------
	// private 替换装备
	//-------------------------------------------------------------
	private void ChangeEquip(GameObject EquipPerfab, EquipEnum eEnum,bool isNeedChangeData, EquipComponent comp, int comLevel)
	{
		// A null prefab leaves the slot unchanged.
		if (EquipPerfab)
		{
			// 之前已经安装过装备，比较之前穿的装备名字和新的装备名字是否相同
			if(m_equipObjectList[(int)eEnum])
			{
				// Removing the "(Clone)" suffix lets an instance name be compared with a prefab
				// name, so equipping the same item again returns early.
				string curEquiName = m_equipObjectList[(int)eEnum].name.Replace("(Clone)",string.Empty);
				string newEquiName = EquipPerfab.name.Replace("(Clone)",string.Empty);
				
				if (curEquiName == newEquiName)
				{
					return;
				}
				
				// The old Equipment script and its object are destroyed before the new one is
				// made, so each slot holds at most one item.
				m_equipList[(int)eEnum].Destroy();
				Destroy (m_equipObjectList[(int)eEnum]);
			}
		

            // New equipment is created at INVALID_POS, out of sight, and must carry an Equipment
            // component, which gets its owner, component and component level.
            m_equipObjectList[(int)eEnum] = (GameObject)Instantiate(EquipPerfab, INVALID_POS, Quaternion.identity);
			m_equipList[(int)eEnum] = (Equipment)m_equipObjectList[(int)eEnum].GetComponent(typeof(Equipment));
			
			// 记录武器拥有者
			m_equipList[(int)eEnum].SetMyOwner(gameObject);
			
			// 获取该装备的制作部件，默认没有
			m_equipList[(int)eEnum].Comp = comp;
			m_equipList[(int)eEnum].ComLevel = comLevel;

			switch(eEnum)
			{
				case EquipEnum.Weapon:

					// 如果数组的结合大于0，且不是敌人，那么将材质合并到配件上
					if (bca is CharacterAi)
					{
						CharacterAi ca = (CharacterAi)bca;
						// Destroyed renderers are removed from the AI's renderer list before the
						// weapon's renderers are added; the list is copied to an array so it can
						// be changed during the loop.
						if (ca.Renderers.Count > 0)
						{
							Renderer[] rarray = ca.Renderers.ToArray(); 
							foreach (Renderer rd in rarray)
							{
								if (rd == null)
								{
									ca.Renderers.Remove(rd);
								}
							}
						}

						Renderer[] renders = m_equipList[(int)eEnum].GetComponentsInChildren<Renderer>();
						foreach (Renderer r in renders)
						{
							ca.Renderers.Add(r);
						}
					}
					
					// The old weapon passive is removed even when the new weapon has none.
					if (m_weaponSkill)
					{
						m_weaponSkill.Destroy();
						m_weaponSkill = null;
					}
					
					// Set Weapon Passive skill..
					Weapon w = m_equipObjectList[(int)eEnum].GetComponent<Weapon>();
					// A spawned passive skill is kept only if it has a Skill script; it is
					// parented to this unit and given this unit as its user, and otherwise it is
					// destroyed again.
					if (w)
					{
						if (w.m_weaponSkill)
						{
							GameObject passiveSkill = (GameObject)Instantiate(w.m_weaponSkill);
							if (passiveSkill)
							{
								Skill skillScript = (Skill)passiveSkill.GetComponent(typeof(Skill));
								if (skillScript)
								{
									passiveSkill.transform.parent = transform;
									skillScript.SetUser(this.gameObject);
									m_weaponSkill = skillScript;
								}
								else
								{
									Destroy(passiveSkill);
								}
							}
						}
						
						// The attack cooldown is reset from the new weapon's attack interval.
						SetAttackCoolDown();
						
						// Only player characters record the newly equipped weapon in the saved
						// player data.
						if (isNeedChangeData)
						{
							if (m_characterType < Global.CharIndex.Enemy_Head)
							{
								DataCache.CurrentPlayerInfo.SetWeaponStatus(m_characterType, m_equipObjectList[(int)eEnum].name.Replace("(Clone)",string.Empty), PlayerInfo.EquipmentStatus.Equipped);
							}
						}
					}
					break;
			
			case EquipEnum.Hat:
			case EquipEnum.Upper:
			case EquipEnum.Pants:
				// An armor piece with no name gets one built from the class string, its style and
				// its category, joined by underscores.
				Armor armor = m_equipObjectList[(int)eEnum].GetComponent<Armor>();
				if ( armor )
				{
					// 设置
					if (armor.m_name == null || armor.m_name == string.Empty)
					{
						armor.m_name = Global.CharString[(int)m_characterType];
						armor.m_name = armor.m_name + '_' + armor.m_style;
						armor.m_name = armor.m_name + '_' + Armor.categoryStr[(int)armor.m_category]; 
					}
					
					// Armor slots start at Hat, which is 1, so eEnum - 1 gives the category index:
					// Hat 0, Upper 1, Pants 2.
					string armCategoryStr = Armor.categoryStr[(int)eEnum - 1];
					string armClassStr = Global.CharString[(int)m_characterType];
					string caseSensitiveStr = armClassStr;
					
					// The element key has the form "class|category|name" and is passed to the mesh
					// generator.
					armClassStr = caseSensitiveStr + '|' + armCategoryStr + '|' + armor.m_name;
					
					// 更换装备
					CreateChar.generator.ChangeElements(armClassStr);
					
					if (isNeedChangeData)
					{
						if (m_characterType < Global.CharIndex.Enemy_Head)
						{
							DataCache.CurrentPlayerInfo.SetArmorStatus(m_characterType, 
    		   		                                                   (Armor.Category)((int)eEnum - 1),
    		   		                                                   armor.m_name, 
                                                                       PlayerInfo.EquipmentStatus.Equipped);
						}
					}
					
					// All skinned meshes, including inactive ones, are destroyed at once so the
					// rebuilt body does not overlap the old one.
					SkinnedMeshRenderer[] smrList = GetComponentsInChildren<SkinnedMeshRenderer>(true);
					
					for (int i = 0; i < smrList.Length; i++)
					{
    					if (smrList[i] != null)
						{
						    DestroyImmediate(smrList[i].gameObject);
						}
					}
					
					// The new body parts are created at LastPos with the unit's rotation and
					// parented to it.
					GameObject[] objArmor = CreateChar.CreateGameObject(m_meshPrefab, m_meshTorso, LastPos, transform.rotation);
					foreach (GameObject obj in objArmor)
					{
						obj.transform.parent = transform;
					}
				}
				
				break;
				
			case EquipEnum.Trinket:
				// The old trinket passive is removed before the new trinket's passive is spawned
				// the same way as the weapon's.
				if (m_trinketSkill)
				{
					m_trinketSkill.Destroy();
					m_trinketSkill = null;
				}
				
				Trinket trinket = m_equipObjectList[(int)eEnum].GetComponent<Trinket>();
				if ( trinket )
				{
					if (trinket.m_passiveSkill)
					{
						GameObject passiveSkill = (GameObject)Instantiate(trinket.m_passiveSkill);
						if (passiveSkill)
						{
							Skill skillScript = (Skill)passiveSkill.GetComponent(typeof(Skill));
							if (skillScript)
							{
								passiveSkill.transform.parent = transform;
								skillScript.SetUser(this.gameObject);
								m_trinketSkill = skillScript;
							}
							else
							{
								Destroy(passiveSkill);
							}
						}
					}
					
					// Only player characters record the equipped trinket in the saved player data.
					if (isNeedChangeData)
					{
						if (m_characterType < Global.CharIndex.Enemy_Head)
						{
							DataCache.CurrentPlayerInfo.SetTrinketStatus(m_characterType, m_equipObjectList[(int)eEnum].name.Replace("(Clone)",string.Empty), PlayerInfo.EquipmentStatus.Equipped);
						}
					}
				}
				break;	
			}
		}
	}
	
	/// <summary>
	/// When no head transform is cached, it is taken from the MeshInfo on the named mesh child, or
	/// from the first MeshInfo anywhere below the unit if that child is missing; null if neither
	/// exists.
	/// </summary>
	public Transform GetHeadTransfrom()
	{
		if (m_headTransform == null)
		{
			Transform meshTrans = transform.FindChild(Global.MESH_CHILD_NAME);
			if (meshTrans)
			{
				MeshInfo meshInfo = meshTrans.GetComponent<MeshInfo>();
				if (meshInfo)
				{
					return meshInfo.Head;
				}
			}
			else
			{
				MeshInfo meshInfo = transform.GetComponentInChildren<MeshInfo>();
				if (meshInfo)
				{
					return meshInfo.Head;
				}
			}
			
			return null;
		}
		
		return m_headTransform;
	}
	
	public Transform GetWeaponTransfrom()
	{
		// Finds the weapon or projectile bone by a fixed bone path for each character type and
		// caches it; BadRobot uses its own root, and a type with no case stays null and is looked
		// up again next call.
		if (m_weaponTransform == null)
		{
			Transform newTransform = null;
			
			switch (m_characterType)
			{
			case Global.CharIndex.Gunner: newTransform = Global.GetTransform(transform, "bone_girl/bone_girl Pelvis/bone_girl Spine/bone_girl Spine1/bone_girl Neck/bone_girl R Clavicle/bone_girl R UpperArm/bone_girl R Forearm/bone_girl R Hand"); break;
			case Global.CharIndex.Medic: newTransform = Global.GetTransform(transform, "bone_doctor/bone_doctor Pelvis/bone_doctor Spine/bone_doctor Spine1/bone_doctor Spine2/bone_doctor Neck/bone_doctor R Clavicle/bone_doctor R UpperArm/bone_doctor R Forearm"); break;
			case Global.CharIndex.Warrior: newTransform = Global.GetTransform(transform, "bone/bone Pelvis/bone Spine/bone Spine1/bone Neck/bone R Clavicle/bone R UpperArm/bone R Forearm"); break;
			case Global.CharIndex.Explode: newTransform = Global.GetTransform(transform, "bone_explode/bone_explode Pelvis/bone_explode Spine/bone_explode Spine1/weapon"); break;
			case Global.CharIndex.CharNum:
			case Global.CharIndex.Domo_Poison: newTransform = Global.GetTransform(transform, "bone_Domo/bone_Domo Pelvis/bone_Domo Spine/bone_Domo Neck/bone_Domo Head/projectile"); break;
			case Global.CharIndex.Alien_Cannon: newTransform = Global.GetTransform(transform, "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Cannon_Projectile"); break;
			case Global.CharIndex.Alien_Gun: newTransform = Global.GetTransform(transform, "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Gun_Projectile"); break;
			case Global.CharIndex.LaserLauncher:
			case Global.CharIndex.BlackHoleLauncher:
			case Global.CharIndex.LaserLauncherBoss: newTransform = Global.GetTransform(transform, "bone_body/projectile"); break;
			case Global.CharIndex.RocketLauncherBoss: newTransform = Global.GetTransform(transform, "bone_body/gun/projectile"); break;
					
			// Boss1 Boss2 Path...
			case Global.CharIndex.Buff_Attack: 
			case Global.CharIndex.Buff_Defence: 
			case Global.CharIndex.Buff_Heal: 
			case Global.CharIndex.Buff_Seal:
				newTransform = Global.GetTransform(transform, "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand"); break;
			case Global.CharIndex.Giant_Slam:
			case Global.CharIndex.Giant_Spin:
				newTransform = Global.GetTransform(transform, "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand"); break;
			case Global.CharIndex.BadRobot:
				newTransform = transform; break;
			case Global.CharIndex.Plant_Paralysis:
				newTransform = Global.GetTransform(transform, "Bone009/Bone010/Bone011/Bone012/Bone013/Projectile"); break;
                
            default:
                break;
			}
			
			m_weaponTransform = newTransform;
			
			return newTransform;
		}
		
		return m_weaponTransform;
	}

    /// <summary>
    /// Nothing runs while the game is paused, including cooldown and invulnerability countdowns.
    /// </summary>
    void Update()
    {
        if (LevelInfo.GAME_PAUSE)
            return;

        // Refreshed first because the cooldown, range, invulnerability and shadow code below all
        // read LastPos.
        LastPos = this.transform.position;

        UpdateAttackCoolDown();

        CheckAttackRadius();

        UpdateImmortal();

        UpdateAfterDeathAnim();

        // 阴影相机 Shadow Camera..
        if (m_ActorShadowCamera)
        {
            // The shadow camera is kept at a fixed offset from the unit and the shadow object is
            // placed on the unit.
            Vector3 pos = LastPos;
            pos.x += 1.108925f;
            pos.y += 3;
            pos.z += 1.318253f;
            m_ActorShadowCamera.transform.position = pos;
        }

        if (m_ActorShadow)
            m_ActorShadow.transform.position = LastPos;
    }
    
    /// <summary>
    /// HP sync runs here, after every Update of the frame has had a chance to change HP.
    /// </summary>
    void LateUpdate()
    {
        if (IsDead() == false)
        {
            DrawHp();
        }

        NetWorkCheckHpChange();
    }

    private void NetWorkCheckHpChange()
    {
        if (Global.IsNetWork)
        {
            if (networkView && networkView.isMine)
            {
                // Sends at most one HP RPC per frame and only when HP changed since the last
                // check; remote copies just overwrite their HP.
                if (m_lastHp != m_curHp)
                {
                    CallSynCharacterHp(m_curHp);
                }
                m_lastHp = m_curHp;
            }
        }
    }

    private void UpdateAfterDeathAnim()
    {
        if (ActorState == State.Die && AnimationManager.IsPlaying(transform, Global.Animation_Die) ==false)
        {
			if( m_characterType < Global.CharIndex.Enemy_Head )
			{
			}
        }
    }

    public void playMoveSound()
    {
        PlaySound(m_moveAudio);
    }

    /// <summary>
    /// Returns null for an empty slot.
    /// </summary>
    public Equipment GetEquip(EquipEnum eEnum)
    {
        return m_equipList[(int)eEnum];
    }

    public GameObject GetEquipObject(EquipEnum eEnum)
    {
        return m_equipObjectList[(int)eEnum];
    }

    public static int GetSkillSize()
    {
        return Global.MAX_EQUIPPED_SKILL;
    }

    /// <summary>
    /// Counts only the skills in m_skillList.
    /// </summary>
    public int GetSkillNum(bool includeweaponskill)
    {
        int num = m_skillList.Count;
        return num;
    }

    /// <summary>
    /// Out-of-range indexes return null instead of throwing.
    /// </summary>
    public Skill GetSkill(int index)
    {
        if (index >= 0 && index < m_skillList.Count)
            return m_skillList[index];

        return null;
    }

    /// <summary>
    /// Empty slots and out-of-range indexes both return null.
    /// </summary>
    public Buff GetBuff(int index)
    {
        if (index >= 0 && index < m_buffList.Length)
        {
            return m_buffList[index];
        }

        return null;
    }

    public void LoadCharacterSkills()
    {
        // Enemies never load player skills.
        if (m_characterType >= Global.CharIndex.Enemy_Head)
            return;

        if (DataCache.CurrentPlayerInfo != null)
        {
            List<short> idlist = DataCache.CurrentPlayerInfo.GetEquippedSkill(m_characterType);
            if (idlist != null)
            {
                int[] list = new int[idlist.Count];
                for (int i = 0; i < list.Length; i++)
                {
                    list[i] = idlist[i];
                }

                // On a network the owner also stores the skill ids so they can be sent later to
                // other clients.
                if (Global.IsNetWork && networkView.isMine)
                {
                    Event_InitCharacterSkill(list);
                    SetCharacterInitSkillData(list);
                }
                else
                {
                    Event_InitCharacterSkill(list);
                }
            }
        }
    }

	/// <summary>
	/// Resolves every id to a prefab name first, then destroys the current skills and loads new
	/// ones.
	/// </summary>
	public void Event_InitCharacterSkill(int[] skillIdList)
	{
		List<string> save = new List<string>();


		for (int i = 0; i < skillIdList.Length; i++)
		{
			save.Add(DataCache.GetPerfabStrFromIndex((short)skillIdList[i]));
		}

		for (int i = 0; i < m_skillList.Count; i++)
		{
			m_skillList[i].Destroy();
		}
		m_skillList.Clear();

		// Loads in reverse order, so ids [a, b, c] give m_skillList [c, b, a]; ids with no prefab
		// or no Skill script are skipped and the list gets shorter.
		for (int i = save.Count - 1; i >= 0; i--)
		{
			GameObject resPrefab = (GameObject)Resources.Load("Skill/" + save[i], typeof(GameObject));
			if (resPrefab)
			{
				GameObject skillPrefab = (GameObject)Instantiate(resPrefab);
				if (skillPrefab)
				{
					Skill skillScript = (Skill)skillPrefab.GetComponent(typeof(Skill));
					if (skillScript)
					{
						skillPrefab.transform.parent = gameObject.transform; 
						skillScript.SetUser(this.gameObject);
                        m_skillList.Add(skillScript);
					}
					else
					{
						Destroy(skillPrefab);
					}
				}
			}
		}
	}

    /// <summary>
    /// Returns true without changes if the skill is already equipped; otherwise returns whatever
    /// the player data reports for the add.
    /// </summary>
    public bool AddSkill(string name)
    {
        bool a = true;
        if (DataCache.CurrentPlayerInfo.IsEquippedSkill(m_characterType, name) == false)
        {
            a = DataCache.CurrentPlayerInfo.AddEquippedSkill(m_characterType, name);
        } 

        return a;
    }

    public void DelSkill(string name)
    {
        DataCache.CurrentPlayerInfo.DelEquippedSkill(m_characterType, name);
    }

    /// <summary>
    /// Removes every buff whose sender has the same instance id as the given object, calling its
    /// fade-out first and clearing its slot.
    /// </summary>
    public void DelSomeBodySendBuff(GameObject sender)
    {
        if (sender)
        {
            for (int i = 0; i < m_buffList.Length; i++)
            {
                if (m_buffList[i] != null
                    && m_buffList[i].GetSender().GetInstanceID() == sender.GetInstanceID())
                {
                    m_buffList[i].BuffFadeOver();
                    m_buffList[i].Destroy();
                    m_buffList[i] = null;
                }
            }
        }
    }

    // add a buff to accepter
    public Buff AddBuff(GameObject buffPrefab, GameObject sender, GameObject accepter)
    {
        // The buff object is always parented to the accepter, and the array searched is this
        // Actor's, so this method is meant to be called on the accepter itself.
        GameObject buffobj = (GameObject)Instantiate(buffPrefab);
        if (buffobj)
        {
            buffobj.transform.parent = accepter.transform;

            Buff buff = buffobj.GetComponent<Buff>();
            if (buff)
            {
                // A buff with the same prefab name or the same type family as an existing buff
                // takes that buff's slot, or is dropped, instead of stacking.
                for (int i = 0; i < m_buffList.Length; i++)
                {
                    // 如果buff引用不为空，则需要检查是否存在相同name或者相同buffType的情况
                    if (m_buffList[i] != null)
                    {
                        if (m_buffList[i].gameObject.name.Replace("(Clone)", string.Empty) == buff.gameObject.name.Replace("(Clone)", string.Empty))
                        {
                            // With m_IsNeedToReplace set the new buff replaces the old one;
                            // otherwise the new object is destroyed and the existing buff is
                            // returned.
                            if (buff.m_IsNeedToReplace)
                            {
                                m_buffList[i].Destroy();
                                m_buffList[i] = buff;
                                m_buffList[i].InitBuff(sender, accepter);
                            }
                            else
                            {
                                Destroy(buffobj);
                            }
                            return m_buffList[i];
                        }
                        else if (
								 m_buffList[i].m_buffType != null  && 
								 m_buffList[i].m_buffType != string.Empty  && 
								 buff.m_buffType != null  && 
								 buff.m_buffType != string.Empty)
                        {
                            // 猪的攻击名称带数字，所以需要在字符的结尾部分加上"_"，从而区别出数字的大小
                            string[] v1 = m_buffList[i].m_buffType.Split('_');
                            // Type families come from the text before the first underscore, and
                            // the number after it is the rank: an existing "X_1" is replaced by a
                            // new "X_2" or "X_1", while a new "X_0" is dropped and null is
                            // returned.
                            string[] v2 = buff.m_buffType.Split('_');

                            if (v2[0] == v1[0])
                            {
                                if (v2.Length < 2 || v1.Length < 2 || int.Parse(v2[1]) >= int.Parse(v1[1]))
                                {
                                    if (buff.m_IsNeedToReplace)
                                    {
                                        m_buffList[i].Destroy();
                                        m_buffList[i] = buff;
                                        m_buffList[i].InitBuff(sender, accepter);

                                    }
                                    else
                                    {
                                        Destroy(buffobj);
                                    }
                                    return m_buffList[i];
                                }
                                else
                                {
                                    Destroy(buffobj);
                                    return null;
                                }
                            }
                        }
                    }
                }

                // 直接添加到空缺的位置
                for (int i = 0; i < m_buffList.Length; i++)
                {
                    // Without a clash the buff goes into the first empty slot.
                    if (m_buffList[i] == null)
                    {
                        m_buffList[i] = buff;
                        m_buffList[i].InitBuff(sender, accepter);

                        return m_buffList[i];
                    }
                }

                // 不存在则新添加
                int index = 0;
                // With every slot full, the scan keeps the last i + 1 whose previous slot has a
                // later send time, starting from slot 0. For send times [5, 3, 8] it picks slot 1;
                // for [3, 8, 5] it picks slot 2.
                for (int i = 0; i < m_buffList.Length - 1; i++)
                {
                    // 如果i + 1的时间借宿的比i少，就直接替换i+1，因为i+1要比i更早结束
                    if (m_buffList[i].GetSendTime() >
                        m_buffList[i + 1].GetSendTime())
                    {
                        index = (i + 1);
                    }
                }

                // The buff in the chosen slot is destroyed and the new one takes its place.
                if (index >= 0 && index < m_buffList.Length)
                {
                    m_buffList[index].Destroy();
                    m_buffList[index] = buff;
                    m_buffList[index].InitBuff(sender, accepter);

                    return m_buffList[index];
                }
            }
        }

        return null;
    }

    // remove all buffs 
    public void DelAllBuff()
    {
        // Every buff gets its fade-out and then Destroy.
        for (int i = 0; i < m_buffList.Length; i++)
        {
            if (m_buffList[i] != null)
            {
                m_buffList[i].BuffFadeOver();
                m_buffList[i].Destroy();
            }
        }
    }

    // remove all the buff whose m_IsDebuff equals to true
    public void DelAllDeBuff()
    {
        // Same as DelAllBuff but only for buffs flagged as debuffs.
        for (int i = 0; i < m_buffList.Length; i++)
        {
            if (m_buffList[i] != null && m_buffList[i].m_IsDebuff)
            {
                m_buffList[i].BuffFadeOver();
                m_buffList[i].Destroy();
            }
        }
    }

    //-------------------------------------------------------------
    // 技能使用接口
    //-------------------------------------------------------------
    public bool UseSkill(int index)
    {
        // Returns true only when the index is valid and the skill reports that it was used.
        bool retval = false;
        if (index >= 0 && index < GetSkillNum(true))
        {
            Skill skill = GetSkill(index);
            if (skill)
            {
                if (skill.UseSkill(this.gameObject))
                {
                    retval = true;
                }
            }
        }

        return retval;
    }


	// use skill by its resource string name
	public bool UseSkill(string UI_NAME)
	{
		// Every skill with a matching UI name is tried; the owner also sends the use to other
		// clients, whose RPC copy calls back here without sending again because they are not the
		// owner.
		bool retval = false;
		for (int i = 0; i < GetSkillNum(true); i++)
		{
			Skill skill = GetSkill(i);
			if (skill && skill.UI_NAME == UI_NAME)
			{
				if (skill.UseSkill(this.gameObject))
				{
					if( Global.IsNetWork && networkView.isMine )
						CallCharacterUseSkill(UI_NAME);
					
					retval = true;
					// 使用技能后默认固定在原地
					if( IsHaveSelectPoint() )
					{
						// After a successful skill, a unit following a drawn path is set to Stay.
						AIFollow ai = GetComponent<AIFollow>();
						ai.command = AIFollow.Command.Stay;
					}
				}		
			}
		}
		
		return retval;
	}

    //-------------------------------------------------------------
    // Buff判断接口
    //-------------------------------------------------------------
    public Buff BuffCare(Buff.BuffCareEnum careEnum, ref GameObject go, ref float[] param)
    {
        // Buffs are asked in slot order and the first one that handles the request is returned; go
        // and param are passed by reference so the buff can fill them.
        foreach(Buff buff in m_buffList)
        {
            if (buff && buff.BuffCare(careEnum, ref go, ref param))
            {
                return buff;
            }
        }
		
        return null;
    }

    //-------------------------------------------------------------
    // 特效
    //-------------------------------------------------------------
    // hurt
    public void PlayHurtEffect(Vector3 position)
    {
        // Only units with an Enemy component and a hurt effect spawn one.
        Enemy enemy = gameObject.GetComponent<Enemy>();
        float	interval = Time.time - m_HurtTime;

        if (enemy && enemy.m_hurtSelectEffect && 
            interval > 1.0f)	//   每两次播放特效的时间间隔不要小于1.0s
        {
            GameObject effectobj = (GameObject)Instantiate(enemy.m_hurtSelectEffect, position, Quaternion.identity);

            m_HurtTime = Time.time;
        }
    }

    // revive
    public void PlayReviveEffect(Vector3 position)
    {
        // Only units with a Gunner component spawn the revive effect.
        Gunner gunner = gameObject.GetComponent<Gunner>();

        if (gunner)
        {
            GameObject effectobj = (GameObject)Instantiate(gunner.m_reviveEffect, position, Quaternion.identity);
        }
    }

    //-------------------------------------------------------------
    // 闪烁吸血怪不会出现Attacker为null的情况，其余怪物，在判断的时候就不会再出现空引用异常
    //-------------------------------------------------------------
    public void SetAttacker(GameObject attacker)
    {
        // A vanished unit keeps its current attacker.
        if( IsVanishing() )
        {
            return;    
        }
        
        BaseCharacterAi baseCharacter = gameObject.GetComponent<BaseCharacterAi>();
        if (baseCharacter)
        {
            baseCharacter.Attacker = attacker;
        }
    }

    //-------------------------------------------------------------
    // for mult attack
    //-------------------------------------------------------------
    public void PorcessCombos()
    {
        // add combos
        if (gameObject.tag == Global.ENEMY_TAG)
        {
            // An enemy hit by a character adds to the combo counter: 2 if the attacker has a
            // double-combo buff, otherwise 1.
            Enemy enemy = gameObject.GetComponent<Enemy>();
            if (enemy && enemy.Attacker && enemy.Attacker.tag == Global.CHARACTER_TAG)
            {
				// On a network only the attacker's owning client counts the combo, so one hit is
				// not counted on every machine.
				if( Global.IsNetWork && enemy.Attacker.networkView && !enemy.Attacker.networkView.isMine )
				{
					return;
				}
				
				GameObject go = null;
                float[] careParam = new float[Global.CARE_PARAM_NUM];
				Actor ep = null;

				if( enemy.Attacker )
				{
                	ep = enemy.Attacker.GetComponent<Actor>();
				}

                if (ep && ep.BuffCare(Buff.BuffCareEnum.DOUBLE_COMBO, ref go, ref careParam))
                {
                    LevelInfo.AddCombos(2);
                }
                else
                {
                    LevelInfo.AddCombos(1);
                }
            }
        }
        else
        {
            // Any non-enemy taking damage saves the combo and resets it.
            LevelInfo.SaveCombos();
            LevelInfo.ClearCombos();
        }
       
    }


    /// <summary>
    /// Characters play the death sound on their own audio source; enemies go through the UI manager
    /// if there is one.
    /// </summary>
    public void PlayDieSound()
    {
        if (m_characterType < Global.CharIndex.Enemy_Head)
        {
			PlaySound(m_dieAudio);
        }
        else
        {
            if (UIGameManager.Active)
            {
                UIGameManager.Active.PlaySfx(m_dieAudio);               
            }
        }
    }
    
    /// <summary>
    /// Vanished, invulnerable and dead units ignore damage, and on a network a character only takes
    /// damage on its owner's machine.
    /// </summary>
    public void OnApplyDamage(float damage)
    {
        if( IsVanishing() )
        {
            return;    
        }
        
        // miao shu bu kai
        if (m_immortalTimer > 0)
            return;

        if (IsDead())
            return;

        // 禁止操作其它玩家

        if (Global.IsNetWork && m_characterType < Global.CharIndex.Enemy_Head &&
			networkView && networkView.isMine == false)
        {
            return;
        }


        // Combos are counted before the damage is reduced, so a hit that reduction brings to 0
        // still counts.
        PorcessCombos();

        // All buff, defence and immunity changes happen in OnApplyDamageSub; a positive result
        // marks a character as hurt.
        damage = OnApplyDamageSub(damage);
        if (damage > 0.0f)
        {
            CharacterAi cbaa = bca as CharacterAi;
            if (cbaa)
            {
                cbaa.m_isHurt = true;
            }

        }

        // HP can go below zero here; the death branch only checks for 0 or less.
        Hitpoint -= damage;
        if (Hitpoint <= 0)
        {
            if( Global.IsNetWork )
            {
                // 角色BY服务器控制，怪物由可以打到自己的角色控制
                if( m_characterType < Global.CharIndex.Enemy_Head )
                {
                    if( networkView && networkView.isMine )
                    {
                        Event_ActorDie();
                        CallActorDie();
                    }
                }
                else
                {
                    // An enemy killed by another client's character only has its HP set to 0
                    // locally and waits for that client's death RPC.
                    Enemy enemyEntity = gameObject.GetComponent<Enemy>();   
                    if( enemyEntity )
					{
						if(enemyEntity.Attacker )
						{
							if( enemyEntity.Attacker.networkView && enemyEntity.Attacker.networkView.isMine )
							{
								Event_ActorDie();
								CallActorDie();
							}
							else
							{
								Hitpoint = 0;
							}
						}
						else
						{
							// 怪物死亡 有的会直接死亡 比如自爆Spore 所以需要调用此代码
							Event_ActorDie();
                        	CallActorDie();
						}
					}
                }
            }
            else
            {
                Event_ActorDie();       
            }
        }
        else if (damage > 0)
        {
            // A non-lethal hit plays the hurt sound, and a character also gets m_immortalTime of
            // flicker and the attacked tutorial.
            PlaySound(m_hurtAudio);
            CharacterAi cbb = bca as CharacterAi;
            if (cbb)
			{
				ShortImmortal( m_immortalTime );
				
				if( TutorialManager.Active )
				{
					TutorialManager.Active.StartTutorial(TutorialManager.TutorialIndex.Tutorial_Attacked);
				}
            }
        }
    }
    
    /// <summary>
    /// Like OnApplyDamage but with no combos, sound, invulnerability or tutorial; on a network only
    /// the server carries out the death.
    /// </summary>
    public void OnApplySilenceDamage(float damage)
    {
        if( IsVanishing() )
        {
            return;    
        }
        
        // miao shu bu kai
        if (m_immortalTimer > 0)
            return;

        if (IsDead())
            return;

        // 禁止操作其它玩家
        if (Global.IsNetWork && m_characterType < Global.CharIndex.Enemy_Head &&
            networkView && networkView.isMine == false)
            return;

        damage = OnApplyDamageSub(damage);

        if (damage > 0.0f)
        {
            CharacterAi cbaa = bca as CharacterAi;
            if (cbaa)
            {
                cbaa.m_isHurt = true;
            }

        }

        Hitpoint -= damage;
        if (Hitpoint <= 0)
        {
            if (Global.IsNetWork)
            {
                if (Network.isServer)
                {
                    Event_ActorDie();
                    CallActorDie();
                }
            }
            else
            {
                Event_ActorDie();
            }
        }
    }

    /// <summary>
    /// Damage that can never kill: HP is kept at 1 or more. With 10 HP and 15 damage, damage
    /// becomes 9 and HP becomes 1.
    /// </summary>
    public void OnApplyLimitedSilenceDamage(float damage)
    {
        if( IsVanishing() )
        {
            return;    
        }
        
        // miao shu bu kai
        if (m_immortalTimer > 0)
            return;

        if (IsDead())
            return;

        // 禁止操作其它玩家
        if (Global.IsNetWork && m_characterType < Global.CharIndex.Enemy_Head &&
            networkView && networkView.isMine == false)
            return;

        damage = OnApplyDamageSub(damage);

        if (Hitpoint > damage)
        {
            Hitpoint -= damage;
        }
        else
        {
            damage = Hitpoint - 1;
            Hitpoint = 1;
        }

        // The damage actually taken is passed to an attacker with a FlashEnemy component; this
        // reads bca.Attacker, so bca must be set.
        if (damage > 0.0f && bca.Attacker)
        {
            FlashEnemy flashEnemy = bca.Attacker.GetComponent<FlashEnemy>();
            if (flashEnemy && !isImmortal())
            {
                flashEnemy.RecordHistoryDamage(gameObject, damage);
            }
        }
    }

    /// <summary>
    /// Guarded by IsDead, so a local death followed by the death RPC does not die twice once the
    /// state is Die, FadeOut or StoreShow.
    /// </summary>
    public void Event_ActorDie()
    {
        if (!IsDead())
        {
			bca.Die();
			PlayDieSound();
		}
    }

    //-------------------------------------------------------------
    // 处理伤害后伤害的变动的情况，例如buff的引响
    //-------------------------------------------------------------
    private float OnApplyDamageSub(float damage)
    {
        // careParam is shared by the buff queries below, so each query's output sits in the same
        // array.
        GameObject go = null;
        float[] careParam = new float[Global.CARE_PARAM_NUM];
        // A buff that blocks damage ends the calculation with 0 before anything else.
        if (BuffCare(Buff.BuffCareEnum.CANOT_DAMAGE, ref go, ref careParam) != null)
        {
            return 0;
        }

        // A percentage-reduction buff writes the fraction to careParam[0]: 0.25 turns 100 damage
        // into 75.
        if (BuffCare(Buff.BuffCareEnum.REDUCE_DAMAGE_PERCENT, ref go, ref careParam) != null)
        {
            damage -= (careParam[0] * damage);
        }

        // Without an AI component every hit is 0.
        if (bca == null)
            return 0;

        // The AI's damage factor is applied before defence is subtracted.
        damage *= bca.DamageAdjust();

        if (m_characterType >= 0 && m_characterType < Global.CharIndex.Enemy_Head &&
            UIGameManager.Active)
        {
            UIGameManager.Active.CharacterHurt(m_characterType);
        }

        // Defence is subtracted from the fully modified value and the result is kept at 0 or more:
        // 30 damage against 40 defence gives 0.
        damage -= GetActorAttr(Actor.AttributeEnum.DEFENCE);
        if (damage < 0)
            damage = 0;

        // count Immunity
        if (gameObject.tag == Global.CHARACTER_TAG && damage > 0)
        {
            // The immunity roll reads the selected character's upper armor component from player
            // data, not the armor on this unit.
            string currentArmor = DataCache.CurrentPlayerInfo.GetCurrentArmor(UICharacterSelect.SelectCharacterType, Armor.Category.Upper);
            string comName = DataCache.CurrentPlayerInfo.GetArmorComponentName(UICharacterSelect.SelectCharacterType,
                                                                        Armor.Category.Upper,
                                                                        currentArmor);
            if (!string.IsNullOrEmpty(comName))
            {
                GameObject comObject = GetComponentPerfabObject(comName);
                if (comObject)
                {
                    EquipComponent comp = comObject.GetComponent<EquipComponent>();
                    if (comp)
                    {
                        int comLevel = DataCache.CurrentPlayerInfo.GetComponentLevel((int)comp.m_componentType, (int)UICharacterSelect.SelectCharacterType);
                        ComponentData data = DataTables.GetComponentData((int)comp.m_componentType, comLevel);
                        float randev = UnityEngine.Random.Range(0.0f, 1.0f);
                        // m_immunityPossibility is a percent chance and m_immunityPercent the
                        // share removed: with 20 and 30, a roll below 0.2 turns 50 damage into 35.
                        if (randev < (data.m_immunityPossibility) / (100f))
                        {
                            damage = damage * (100f - data.m_immunityPercent) / 100f;
                        }
                    }
                }

            }

        }
        
        // absorb
        careParam[0] = damage;
        // An absorbing buff receives the damage in careParam[0] and may write a new value back.
        if (BuffCare(Buff.BuffCareEnum.ABSORB_DAMAGE, ref go, ref careParam) != null)
        {
            damage = careParam[0];
        }
        return damage;
    }

    //--------
    // 短时间的无敌
    //--------
    public void ShortImmortal(float time)
    {
        // Sets the countdown and makes the renderers visible; UpdateImmortal then flickers them.
        // bca is cast to CharacterAi here.
        m_immortalTimer = time;

        // 渲染器设为可见
        if (bca && ((CharacterAi)bca).Renderers.Count > 0)
        {
            foreach (Renderer renderer in ((CharacterAi)bca).Renderers)
            {
                if (renderer)
                    renderer.enabled = true;
            }
        }
    }

    /// <summary>
    /// Ends invulnerability at once and shows both the renderers and the HP bar.
    /// </summary>
    public void CancelImmortal()
    {
        m_immortalTimer = 0;
        m_hideHpBar = false;

        // 渲染器设为可见
        if (bca && ((CharacterAi)bca).Renderers.Count > 0)
        {
            foreach (Renderer renderer in ((CharacterAi)bca).Renderers)
            {
                if (renderer)
                    renderer.enabled = true;
            }
        }
    }

    public bool isImmortal()
    {
        return m_immortalTimer > 0.0f;
    }

    public bool IsHidingHpBar()
    {
        return m_hideHpBar;
    }

    private void UpdateImmortal()
    {
        // PositiveInfinity marks invulnerability with no end and is never counted down.
        if (m_immortalTimer > 0 && m_immortalTimer != float.PositiveInfinity)
        {
            m_immortalTimer -= Time.deltaTime;

            if (m_immortalTimer <= 0)
            {
                CancelImmortal();
            }
            else
            {
                // 闪烁
                if (((int)(m_immortalTimer * 10.0f)) % 4 < 2)
                {
                    // Visibility follows tenths of a second left modulo 4: 1.25 s gives 12, which
                    // is below 2, so hidden; 1.45 s gives 14 mod 4 = 2, so shown. Each phase lasts
                    // 0.2 s.
                    m_hideHpBar = true;

                    // 渲染器设为不可见
                    if (bca && ((CharacterAi)bca).Renderers.Count > 0)
                    {
                        foreach (Renderer renderer in ((CharacterAi)bca).Renderers)
                        {
                            if (renderer)
                                renderer.enabled = false;
                        }
                    }
                }
                else
                {
                    m_hideHpBar = false;

                    // 渲染器设为可见
                    if (bca && ((CharacterAi)bca).Renderers.Count > 0)
                    {
                        foreach (Renderer renderer in ((CharacterAi)bca).Renderers)
                        {
                            if (renderer)
                                renderer.enabled = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys the equipment, skills, buffs and AI scripts, then removes the unit: at once
    /// offline, or on a network through Network.Destroy on the server after 1 s.
    /// </summary>
    public void DestroyActor()
    {
        // The unit is taken out of the dynamic A* scan before it goes away.
        AstarDynamicScan.RemoveDynamicScan(gameObject);
        // 销毁装备
        foreach (Equipment equip in m_equipList)
        {
            if (equip)
            {
                equip.Destroy();
            }
        }

        // 销毁技能
        foreach (Skill skill in m_skillList)
        {
            if (skill)
            {
                skill.Destroy();
            }
        }

        // 销毁Buff
        foreach (Buff buff in m_buffList)
        {
            if (buff)
            {
                buff.Destroy();
            }
        }

        if (bca)
        {
            bca.Destroy();
        }

        // 死亡表现层管理
        if (Global.IsNetWork)
        {
				// 企鹅死亡隐藏模型，等到动画播完在移除
				if (m_characterType >= Global.CharIndex.Enemy_Head)
				{
					// 销毁模型
					Transform trans = transform.FindChild(Global.MESH_CHILD_NAME);
					if (trans)
					{
						trans.gameObject.SetActiveRecursively(false);
					}
				}
				
				// Enemy meshes are hidden at once on every client, while only the server removes
				// the networked object.
				if (Network.isServer)
				{
					Invoke("NetworkDestroy", 1);
				}
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Removes the networked object on all clients through its view id.
    /// </summary>
    private void NetworkDestroy()
	{
		if (Global.IsNetWork)
		{
			NetworkView nv = GetComponent<NetworkView>();
			if (nv)
			{
				Network.Destroy(nv.viewID);
			}
		}
	}
	
    /// <summary>
    /// Dead units cannot be healed, and negative amounts are treated as 0.
    /// </summary>
    public void OnApplyHeal(float heal)
    {
        if (IsDead())
            return;

        if(heal < 0)
		{
			heal = 0;
		}
		
		Hitpoint += heal;
		// HP is capped at the fully modified MaxHP, which includes buffs and equipment.
		if (Hitpoint > GetActorAttr( AttributeEnum.MaxHP ))
		{
			Hitpoint = GetActorAttr( AttributeEnum.MaxHP );
		}
    }

    //-------------------------------------------------------------
    // 角色状态表现，目前先放到这里了
    //-------------------------------------------------------------
    public void DrawHp()
    {
    }

    //-------------------------------------------------------------
    // 攻击接口
    //-------------------------------------------------------------
    // 设置攻击cd
    public void SetAttackCoolDown()
    {
        // The cooldown starts from the modified attack interval; on a network the owner also sends
        // OnSetAttackCoolDown to other components on this object.
        SetAttackCoolDown(GetActorAttr(Actor.AttributeEnum.ATTACK_TAB));

        if (Global.IsNetWork && networkView && networkView.isMine)
        {
            SendMessage("OnSetAttackCoolDown", SendMessageOptions.DontRequireReceiver);
        }
    }

    // 设置攻击cd
    public void SetAttackCoolDown(float cd)
    {
        // The cooldown counts down in Update and is ready once it reaches 0 or less.
        m_curAttackInterval = cd;
    }

    // 询问是否达到cd
    public bool IsAttackCoolDown()
    {
        return m_curAttackInterval <= 0;
    }

    // 清零cd时间
    public void ClearAttackCoolDown()
    {
        m_curAttackInterval = 0;
    }

    // 点击战术地图，预备期间cd
    public void PreviewAttackCoolDown()
    {
        // 技能冷却有时间影响
        m_curAttackInterval = 0.8f;
    }

    // 判断决定攻击时间
    private void UpdateAttackCoolDown()
    {
        // Keeps going below zero while idle, which IsAttackCoolDown still treats as ready.
        m_curAttackInterval -= Time.deltaTime;
    }

    // 获取在本角色攻击范围内的对象
    public GameObject GetTargetInAttackRadiusTag(string tagName)
    {
        // Returns the nearest valid unit with the given tag that is within attack range, or null
        // if none.
        if (LevelInfo.Active == null)
            return null;

        GameObject[] allObject;
        if (tagName == Global.CHARACTER_TAG)
            allObject = LevelInfo.Active.m_currentCharObjects.ToArray();
        else if (tagName == Global.ENEMY_TAG)
            allObject = LevelInfo.Active.m_currentEnemyObjects.ToArray();
        else
            allObject = null;

        // Enemies check range against their cached list, so a unit that just walked into range can
        // take up to four more frames to count.
        List<GameObject> validobjects = new List<GameObject>();
        foreach (GameObject obj in allObject)
        {
            if (obj)
            {
                if (Global.IsValidObject(obj))
                {
                    if (IsInAttackRadius(obj))
                    {
                        validobjects.Add(obj);
                    }
                }
            }
        }

        // 默认情况
        GameObject retonject = null;
        if (validobjects.Count > 0)
        {
            retonject = validobjects[0];

            if (validobjects.Count > 1)
            {
                // Picks the smallest squared distance between LastPos values, keeping the earlier
                // unit on a tie.
                for (int i = 1; i < validobjects.Count; i++)
                {
                    float distance1 = (LastPos - retonject.GetComponent<Actor>().LastPos).sqrMagnitude;
                    float distance2 = (LastPos - validobjects[i].GetComponent<Actor>().LastPos).sqrMagnitude;

                    if (distance1 > distance2)
                    {
                        retonject = validobjects[i];
                    }
                }
            }
        }

        return retonject;
    }

    //-------------------------------------------------------------
    // 声音接口
    //-------------------------------------------------------------
    // 普通角色由自己控制播放声音，特殊角色播放声音资源保持到其他管理类进行维护
    public void PlaySound(AudioClip sound)
    {
		// Plays on m_audioSource through AudioManager.
		AudioManager.PlaySfx(m_audioSource, sound);
    }

    // 带音量的PlaySound
    public void PlaySound(AudioClip sound, float volume)
    {
        AudioManager.PlaySfx(m_audioSource, sound,  volume);
    }

    //-------------------------------------------------------------
    // 角色位置导航相关
    //-------------------------------------------------------------
    // move toward target
    public float MoveToward(GameObject target)
    {
        // A null target returns 0; the unit itself returns 1, as if already facing it.
        if (target)
        {
            if (target.GetInstanceID() == gameObject.GetInstanceID())
            {
                return 1.0f;
            }

            // Height is removed before normalizing so only the turn around the vertical axis
            // matters.
            Vector3 t2mdir = target.transform.position - LastPos;
            t2mdir.y = 0;
            t2mdir = t2mdir.normalized;

            return MoveToward(t2mdir);
        }

        return 0.0f;
    }

    // 移动逻辑
    public float MoveToward(Vector3 direction)
    {
        // Turns a little toward the direction each call and returns the dot product of forward and
        // direction: 1 when facing it, 0 at 90 degrees, -1 when facing away.
        Vector3 forward = transform.TransformDirection(Vector3.forward);
        float tarrot = Vector3.Dot(forward, direction);

        // 缓动转向...
        if (tarrot < 1)
        {
            // The turn step is rotation speed times frame time, used as the Slerp fraction, so a
            // higher speed turns faster.
            transform.rotation = Quaternion.Slerp(transform.rotation,
                                                  Quaternion.LookRotation(direction),
                                                  GetActorAttr(AttributeEnum.ROTAT_SPEED) * Time.deltaTime);
            // Pitch and roll are cleared so the unit stays upright.
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

            forward = transform.TransformDirection(Vector3.forward);
            tarrot = Vector3.Dot(forward, direction);
        }

        return tarrot;
    }

    //-------------------------------------------------------------
    // 接口 : 攻击范围
    //-------------------------------------------------------------
    void CheckAttackRadius()
    {
        // Only enemies use the cache, refreshed when the frame counter is a multiple of 5 (frames
        // 0, 5, 10 and so on) to save on range checks.
        if (gameObject.tag == Global.ENEMY_TAG && LevelInfo.Active && (checkAttackRadiusCount % 5) == 0)
        {
            foreach (GameObject go in LevelInfo.Active.m_currentCharObjects.ToArray())
            {
                if (InAttackRadius(go))
                {
                    if (!m_objectInAttackRadius.Contains(go))
                        m_objectInAttackRadius.Add(go);
                }
                else
                {
                    if (m_objectInAttackRadius.Contains(go))
                        m_objectInAttackRadius.Remove(go);
                }
            }
        }
        
        ++checkAttackRadiusCount;
    }

    /// <summary>
    /// Enemies answer from the cached list; characters compute the range directly.
    /// </summary>
    public bool IsInAttackRadius(GameObject target)
    {
        if (gameObject.tag == Global.ENEMY_TAG)
        {
            return m_objectInAttackRadius.Contains(target);
        }

        return InAttackRadius(target);
    }

    //-------------------------------------------------------------
    // 判断Target是否在Attack的作用范围内
    //-------------------------------------------------------------
    public bool InAttackRadius(GameObject target)
    {
        // A target without a collider is never in range.
        if (target && target.collider)
        {
            // Measures to the nearest point of the target's bounds, not its center, so large
            // targets can be hit from farther away.
            Vector3 closestPos = target.collider.ClosestPointOnBounds(LastPos);
            float distance = (closestPos - LastPos).sqrMagnitude;
            // Player character types use the fully modified attack radius; all other types use the
            // base value.
            float attackRadius = 0;
            if (Global.IsCharacterActor(m_characterType))
            {
                attackRadius = GetActorAttr(Actor.AttributeEnum.ATTACK_RADIUS);
            }
            else
            {
                attackRadius = GetActorAttrOnlyBase(Actor.AttributeEnum.ATTACK_RADIUS);
            }
			
            // Compares squared values: with radius 3, a closest point 2.5 away gives 6.25 < 9, so
            // in range.
            if (distance < (attackRadius * attackRadius))
            {
                return true;
            }
        }

        return false;
    }

	//-------------------------------------------------------------
	//是否正在复活中
	//-------------------------------------------------------------
	public bool IsInRelive()
	{
		return m_acotrInReLive;
	}
    
    //-------------------------------------------------------------
    // 停止路径寻找
    //-------------------------------------------------------------
    public void SetColliderStop()
    {
        // Only calls Stop on AIFollow; the stop flag and state are left as they are.
        if (m_AiFollow)
            m_AiFollow.Stop();
    }
    
    //-------------------------------------------------------------
    // 回避相关
    //-------------------------------------------------------------
    void OnCollisionEnter(Collision collision)
    {
        // Entering or staying in contact both start the same dodge check.
        AvoidProcess(collision);
    }
    
	void OnCollisionExit(Collision collision)
	{}

    void OnCollisionStay(Collision collision)
    {
        AvoidProcess(collision);
    }

    private void InitAAvoid()
    {}

    /// <summary>
    /// Only enemies dodge, and only when hitting an enemy, a wall or a character while not already
    /// dodging.
    /// </summary>
    void AvoidProcess(Collision collision)
    {
        // 属于怪物角色
        if (gameObject.tag == Global.ENEMY_TAG)
        {
            // 当被怪物，物体，人物碰撞时开启回避
            if (collision.gameObject.tag == Global.ENEMY_TAG ||
                collision.gameObject.tag == Global.WALL_TAG ||
                collision.gameObject.tag == Global.CHARACTER_TAG)
            {
                // 如果此时不在回避过程中
                if (m_IsAvoidCharacter == false)
                {
                    // isse decides whether a dodge starts: a rigidbody hit counts only if that
                    // Actor is stopped, a static hit only when the target is near.
                    bool isse = false;
                    CapsuleCollider ownCol = gameObject.GetComponent<CapsuleCollider>();
                    
                    // 判断撞到的是人还是物
                    // 人
                    if (collision.rigidbody != null)
                    {
                        Actor ac = (Actor)collision.gameObject.GetComponent(typeof(Actor)) as Actor;
                        if (ac && ac.IsActorMoveStop())
                        {
                            isse = true;
                        }
                    }
                    else
                    { // 障碍物
						
                        // 计算当前角色距离目标点的距离
                        float distance = Vector3.Distance(TargetMovePosition, LastPos);
                        // Distance to the target in collider diameters; a unit within 5 diameters
                        // of its target dodges walls instead of pushing against them.
                        float distanceRadio = 0;

                        if (ownCol)
                        {
                            distanceRadio = distance / (ownCol.radius * 2.0f);
                        }

                        // “5”用于修正处于目标点附近时经常出现的抖动现象
                        if (distanceRadio < 5.0f)
                        {
                            isse = true;
                        }
                    }


                   
                    // Both grow with the dodge count: count 0 gives 45 degrees and 0.5 s, and
                    // count 5 gives 95 degrees and 1.0 s.
                    float angle = m_avoidCount * 10 + AvoidAngleMin;
                   
                    angle = Mathf.Clamp(angle, AvoidAngleMin, AvoidAngleMax);

                    float avoidTime = m_avoidCount * 0.1f + AvoidTimeMin;

                    avoidTime = Mathf.Clamp(avoidTime, AvoidTimeMin, AvoidTimeMax);

                    // A stopped enemy does not dodge; the counter wraps back to 0 after passing 5.
                    if (isse && !(IsActorMoveStop()))
                    {
                        ++m_avoidCount;

                        if (m_avoidCount > 5)
                        {
                            m_avoidCount = 0;
                        }

                        // 计算欲移动点的方向向量
                        Vector3 tarDir = TargetMovePosition - LastPos;
                        
                        // 分别计算目标向量绕y轴左右偏移angle度的向量，以作为角色的二选一的回避移动方向
                        Vector3 leftDir = Quaternion.Euler(0, -angle, 0) * tarDir;
                        // The two candidate points are the target direction turned left or right
                        // by the angle and added to the current position, so their distance is the
                        // distance to the target.
                        Vector3 rightDir = Quaternion.Euler(0, angle, 0) * tarDir;
                        
                        // 根据回避向量，计算出回避目标坐标
                        Vector3 leftRestultPos = LastPos + leftDir;
                        Vector3 rightResultPos = LastPos + rightDir;

                        if (IsLastAvoidIsLeft == true)
                        {
                            AvoidCharacterPos = leftRestultPos;
                        }
                        else
                        {
                            AvoidCharacterPos = rightResultPos;
                        }

                        // 检测左边目标对象是否合法 - 根据胶囊范围
                        // 需要检测的方向
                        if (ownCol)
                        {
                            // Each side is tested with a capsule of the unit's own radius and
                            // height, three radii out along that direction, against enemy, wall
                            // and character layers.
                            Vector3 endLeftDir = LastPos + leftDir.normalized * ownCol.radius * 3.0f;
                            Vector3 endLeftDir0 = endLeftDir + new Vector3(0, ownCol.height, 0);

                            Vector3 endRightDir = LastPos + rightDir.normalized * ownCol.radius * 3.0f;
                            Vector3 endRightDir0 = endRightDir + new Vector3(0, ownCol.height, 0);

                            // Layermask
                            int enemyLayerMask = 1 << LayerMask.NameToLayer(Global.Enemy_Layer);
                            int wallLayerMask = 1 << LayerMask.NameToLayer(Global.Wall_Layer);
                            int activeLayerMask = 1 << LayerMask.NameToLayer(Global.Char_Layer);

                            bool isLeftConflict = Physics.CheckCapsule(endLeftDir, endLeftDir0, ownCol.radius, enemyLayerMask | wallLayerMask | activeLayerMask);
                            m_debugPos = endLeftDir;
                            bool isRightConflict = Physics.CheckCapsule(endRightDir, endRightDir0, ownCol.radius, enemyLayerMask | wallLayerMask | activeLayerMask);
                            m_debugPos1 = endRightDir;

                            // A free left side wins, then a free right side; if both are free or
                            // both are blocked the last side is kept.
                            if (!isLeftConflict)
                            {
                                AvoidCharacterPos = leftRestultPos;
                                IsLastAvoidIsLeft = true;
                            }
                            else if (isLeftConflict && !isRightConflict)
                            {
                                AvoidCharacterPos = rightResultPos;
                                IsLastAvoidIsLeft = false;
                            }
                            else if (isLeftConflict && isRightConflict || !isLeftConflict && !isRightConflict)
                            {
                                if (IsLastAvoidIsLeft == true)
                                {
                                    AvoidCharacterPos = leftRestultPos;
                                    IsLastAvoidIsLeft = true;
                                }
                                else
                                {
                                    AvoidCharacterPos = rightResultPos;
                                    IsLastAvoidIsLeft = false;
                                }
                            }
                        }

                        // The flag blocks new dodges until countAvoidTime clears it after the
                        // dodge time.
                        IsAvoidCharacter = true;

                        // 回避方向多转变几次，这样回避以后角色可以顺利的向目标点移动
                        // 在游戏运行过程中对回避算法进行过非常多条的修正，
                        // 所以设置回避时间间隔在这个过程中非常重要
					    
						StartCoroutine(countAvoidTime(avoidTime));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the dodge flag after the given number of seconds, which allows the next dodge.
    /// </summary>
    IEnumerator countAvoidTime(float time)
    {
        yield return new WaitForSeconds(time);
        
        IsAvoidCharacter = false;
    }

    //-------------------------------------------------------------
    // 路径点选择相关
    //-------------------------------------------------------------
    public void InitSelectPointList()
    {
        // Must be called before path points are used: it creates the point list and adds a
        // LineRenderer for drawing them.
        m_selectPointList = new List<Vector3>();
        m_lineRenderer = gameObject.AddComponent<LineRenderer>();
        if (m_lineRenderer)
        {
            m_lineRenderer.SetWidth(0.2f, 0.2f);
            m_lineRenderer.material = new Material(Shader.Find("Particles/Additive"));
            m_lineRenderer.SetColors(LineRednerShowColor, LineRednerShowColor);
            m_lineRenderer.SetVertexCount(0);
            m_lineRenderer.useWorldSpace = true;
        }
    }
	
	/// <summary>
	/// Drag movement needs both this public switch and the temporary one set through
	/// SetTempDragMove.
	/// </summary>
	public bool					m_isUserDragMove							= true;
	private bool				m_isUserTempDragMove						= true;
	public	bool				IsUserDragMove()
	{
		if( m_isUserTempDragMove && m_isUserDragMove )
		{
			return true;
		}
		return false;
	}
	
	public void SetTempDragMove(bool value)
	{
		m_isUserTempDragMove = value;
	}

    /// <summary>
    /// Does nothing before InitSelectPointList.
    /// </summary>
    public void ClearSelectPointList()
    {
        if (m_selectPointList != null)
        {
            m_selectPointList.Clear();
            RefeshLineRender();
        }
    }

    public void AddNewSelectPointList(Vector3 newPos)
    {
        // Units without a capsule collider never record path points.
        CapsuleCollider ownCol = gameObject.GetComponent<CapsuleCollider>();
        
        if (ownCol == null)
            return;
        
        // Needs the list below its maximum size, point adding still allowed, and the new point
        // more than DRAG_SELECT_POINT_DISTANCE away from the last point.
        if (m_selectPointList != null && m_selectPointList.Count < Global.SELECT_POINT_ARRAY_MAX_SIZE && GetCanAddNewPoint())
        {
            Vector3 last = GetLastSelectPointList();
            
            if ((last - newPos).sqrMagnitude > Global.DRAG_SELECT_POINT_DISTANCE * Global.DRAG_SELECT_POINT_DISTANCE)
            {


                // With an empty list the last point is INVALID_POS, so the path starts at the
                // unit's position.
                Vector3 beginPos = GetLastSelectPointList();
				bool isNewCharacterBegainPos = false;
				if( beginPos == INVALID_POS )
				{
					beginPos = LastPos;
					isNewCharacterBegainPos = true;
				}
				
				// Start and end share the new point's height so the steps move along the ground.
				beginPos.y = newPos.y;
                Vector3 dtDir = newPos - beginPos;

                Vector3 stepDir = dtDir.normalized;
                Vector3 dtPos = beginPos;
                float sy = dtPos.y;
                while (true)
                {

                    // Adds a point every DRAG_SELECT_POINT_DISTANCE toward the new position until
                    // one lands within 0.3 of it (squared 0.09), the list fills, or a step lands
                    // on a blocked node.
                    dtPos += stepDir * Global.DRAG_SELECT_POINT_DISTANCE;
                    if (m_selectPointList.Count < Global.SELECT_POINT_ARRAY_MAX_SIZE)
                    {
                        Vector3 resultPos = dtPos;
						last = GetLastSelectPointList();
                        
                        Int3 newInt3 = AstarPath.ToLocal(dtPos);
                        Node nextNode = AstarPath.GetNode(newInt3);
                        
                        // On a blocked node the A* path from that step to the new position is
                        // added, each point at the start height, and stepping stops.
                        if (!nextNode.walkable)
                        {
                            // 计算新节点的路径
                            Vector3[] nextNodePath = AstarPath.CalculatePaths(dtPos, newPos);
                            if (nextNodePath != null)
                            {
                                foreach (Vector3 v in nextNodePath)
                                {
                                    Vector3 np = v;
                                    np.y = sy;
                                    m_selectPointList.Add(np);


                                }
                            }
                            break;
                        }
						else
						{
                        	m_selectPointList.Add(resultPos);
						} 
                    }
                    else
                    {
                        // A full list stops further adds and switches the foot marker to the last
                        // path point.
                        SetCanAddNewPoint(false);
						break;
                    }

                    if ((dtPos - newPos).sqrMagnitude < 0.09f)
                    {
                        break;
                    }
                }

                RefeshLineRender();
            }
        }
    }

    /// <summary>
    /// Copies the whole point list into the line renderer, or empties the line when the list is
    /// empty.
    /// </summary>
    private void RefeshLineRender()
    {
        if (m_selectPointList != null && m_lineRenderer != null)
        {
            if (m_selectPointList.Count > 0)
            {
                m_lineRenderer.SetVertexCount(m_selectPointList.Count);

                for (int i = 0; i < m_selectPointList.Count; i++)
                {
                    m_lineRenderer.SetPosition(i, m_selectPointList[i]);
                }

            }
            else
            {
                m_lineRenderer.SetVertexCount(0);
            }
        }
    }

    public bool IsHaveSelectPoint()
    {
        if (m_selectPointList != null && m_selectPointList.Count > 0)
            return true;
        return false;
    }

    /// <summary>
    /// Only the alpha changes, from 0.5 when shown to 0.1 when hidden.
    /// </summary>
    public void HideLineRender()
    {
        if (m_lineRenderer != null)
            m_lineRenderer.SetColors(LineRednerHideColor, LineRednerHideColor);
    }

    public void ShowLineRender()
    {
        if (m_lineRenderer != null)
            m_lineRenderer.SetColors(LineRednerShowColor, LineRednerShowColor);
    }

    /// <summary>
    /// Returns INVALID_POS when there are no points.
    /// </summary>
    public Vector3 GetFirstSelectPointList()
    {
        if (m_selectPointList != null && m_selectPointList.Count > 0)
        {
            Vector3 ret = m_selectPointList[0];
            return ret;
        }
        return INVALID_POS;
    }

    public Vector3 GetLastSelectPointList()
    {
        if (m_selectPointList != null && m_selectPointList.Count > 0)
        {
            Vector3 ret = m_selectPointList[m_selectPointList.Count - 1];
            return ret;
        }
        return INVALID_POS;
    }

    /// <summary>
    /// Called as the unit reaches each point, which also shortens the drawn line.
    /// </summary>
    public void RemoveFirstSelectPointList()
    {
        if (m_selectPointList != null && m_selectPointList.Count > 0)
        {
            m_selectPointList.RemoveAt(0);
            RefeshLineRender();
        }
    }

    /// <summary>
    /// MOUSE mode follows the stored pointer position at the marker's own height while button 0 is
    /// held, and switches to SELECT_POINT once it is released.
    /// </summary>
    public void FixFootPoint(GameObject footEffect)
    {
        if (footEffect)
        {
            switch (m_fbFollowState)
            {
                case FootPointFollowState.CHARACTER:
                    footEffect.transform.position = LastPos;
                    break;

                case FootPointFollowState.MOUSE:
                    if (GameInput.OnHeld(0))
                    {
                        m_mbPoint.y = footEffect.transform.position.y;
                        footEffect.transform.position = m_mbPoint;
                    }
                    else
                    {
                        m_fbFollowState = FootPointFollowState.SELECT_POINT;
                    }
                    break;

                case FootPointFollowState.SELECT_POINT:
                    if (m_selectPointList != null && m_selectPointList.Count > 0)
                    {
                        footEffect.transform.position = GetLastSelectPointList();
                    }
                    else
                    {
                        footEffect.transform.position = LastPos;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Ignored unless drag movement is allowed; MOUSE is refused and SELECT_POINT used instead once
    /// the list is full, and the list must already exist.
    /// </summary>
    public void SetFootPointFollowState(FootPointFollowState type, Vector3 mbPos)
    {
        if(IsUserDragMove())
        {
        switch (type)
        {
            case FootPointFollowState.CHARACTER:
                m_fbFollowState = type;
                break;

            case FootPointFollowState.MOUSE:
                if (m_selectPointList.Count < Global.SELECT_POINT_ARRAY_MAX_SIZE)
                {
                    m_fbFollowState = type;
                }
                else
                {
                    m_fbFollowState = FootPointFollowState.SELECT_POINT;
                }
                break;

            case FootPointFollowState.SELECT_POINT:
                m_fbFollowState = type;
                break;
        }
            m_mbPoint = mbPos;
        }
    }

    /// <summary>
    /// Starts walking toward the first path point only when there is no current select point, so a
    /// walk already under way is not changed.
    /// </summary>
    public void StartDragMove()
    {
        if(IsUserDragMove())
        {
        Vector3 lastpos = GetUserSelectPoint();
        Vector3 nextpos = GetFirstSelectPointList();

        if (lastpos == INVALID_POS && nextpos != INVALID_POS)
        {
            SetUserSelectPoint(nextpos);
        }
		}
    }


    /// <summary>
    /// Changing the permission always moves the foot marker to SELECT_POINT mode.
    /// </summary>
    public void SetCanAddNewPoint(bool value)
    {
        m_canAddNewPoint = value;  
        m_fbFollowState = FootPointFollowState.SELECT_POINT;
    }


    public bool GetCanAddNewPoint()
    {
        return m_canAddNewPoint;
    }

    /// <summary>
    /// Reactivates the whole mesh hierarchy once a camera sees the unit again.
    /// </summary>
    void OnBecameVisible()
    {
        if (MeshObject && MeshObject.active == false)
        {
            MeshObject.SetActiveRecursively(true);
        }
    }

    void OnBecameInvisible()
    {
        if (MeshObject && MeshObject.active)
        {
            MeshObject.SetActiveRecursively(false);
        }
    }

    //-------------------------------------------------------------
    // 多人支持代码段
    //-------------------------------------------------------------
	
	public void NetWorkAwake()
	{
		// The init data holder is created for character types and for Enemy_Head itself.
		if( m_characterType <= Global.CharIndex.Enemy_Head)
		{
			CharacterInitData = new NetWorkCharacterInitData();
		}
	}

    // 角色同步
    // 添加角色到List
	
    public void CallAddActorToList()
    {
        // Only the owner tells the other clients to add this unit to their level lists.
        if (networkView && networkView.isMine)
        {
			networkView.RPC("RPC_AddActorToList", RPCMode.Others);
        }
    }

    public void CallRemoveActorToList()
    {
        if (networkView)
        {
            networkView.RPC("RPC_RemoveActorFromList", RPCMode.Others);
        }
    }
	
	// 角色上把自己动画相关参数同步到别人的机器上
	public void CallCharacterEventMove(float animspeed)
	{
		// The move, stop and attack Call methods mirror animation events on other clients without
		// checking ownership.
		if (networkView)
        {
            networkView.RPC("RPC_EventCharacterMove", RPCMode.Others, animspeed);
        }
	}
	
	public void CallCharacterEventStop()
	{
		if (networkView)
        {
            networkView.RPC("RPC_EventCharacterStop", RPCMode.Others);
        }
	}
	
	
	public void CallCharacterEventAttackMove(string attack, string attackEnd, float normalSpeed)
	{
		if (networkView)
        {
            networkView.RPC("RPC_EventCharacterAttackMove", RPCMode.Others, attack, attackEnd, normalSpeed);
        }
	}
	
	public void CallCharacterEventAttack(string attack, string attackEnd, float normalSpeed)
	{
		if (networkView)
        {
            networkView.RPC("RPC_EventCharacterAttack", RPCMode.Others, attack, attackEnd, normalSpeed);
        }
	}

	/// <summary>
	/// These setters only fill CharacterInitData; InvokeCallCharacterInitToOtherClient sends them
	/// later.
	/// </summary>
	public void SetCharacterEventCreateWeapon(string weapon, EquipComponent comp, int level)
	{
		CharacterInitData.WeaponName = weapon;
		
		if (comp == null)
		{
			CharacterInitData.WeaponComponent = string.Empty;
		}
		else
		{
			CharacterInitData.WeaponComponent = comp.name;
		}
		
		CharacterInitData.WeaponComponentLevel = level;
	}
	
	public void SetCharacterEventCreateTrinket(string trinket)
	{
		CharacterInitData.TrinketName = trinket;
	}
	
	public void SetCharacterEventCreateHat(string hat, EquipComponent comp, int level)
	{
		CharacterInitData.HatName = hat;
		
		if (comp == null)
		{
			CharacterInitData.HatComponent = string.Empty;
		}
		else
		{
			CharacterInitData.HatComponent = comp.name;
		}
		
		CharacterInitData.HatComponentLevel = level;
	}
	
	public void SetCharacterEventCreateUpper(string upper, EquipComponent comp, int level)
	{
		CharacterInitData.UpperName = upper;
		
		if (comp == null)
		{
			CharacterInitData.UpperComponent = string.Empty;
		}
		else
		{
			CharacterInitData.UpperComponent = comp.name;
		}
		
		CharacterInitData.UpperComponentLevel = level;
		
	}
	
	public void SetCharacterEventCreatePants(string pants, EquipComponent comp, int level)
	{
		CharacterInitData.PantsName = pants;
		
		if (comp == null)
		{
			CharacterInitData.PantsComponent = string.Empty;
		}
		else
		{
			CharacterInitData.PantsComponent = comp.name;
		}
		
		CharacterInitData.PantsComponentLevel = level;
	}
	
	public void SetCharacterEventWeaponLevel(int weaponLevel)
	{
		CharacterInitData.WeaponLevel = weaponLevel;
	}
	
	public void SetCharacterEventCharacterLevel(int characterLevel)
	{
		CharacterInitData.CharacterLevel = characterLevel;
	}
	
	// 延迟1秒
	public void CallCharacterInitToOtherClient()
	{
		// The init data is sent one second later so equipment and skills have been collected
		// first.
		Invoke("InvokeCallCharacterInitToOtherClient",1.0f);
	}
	
	public void CallCharacterChangeWeapon(string weapon, int weaponeLevel)
	{
		if( networkView )
		{
			EquipComponent comp = null;
			int compLevel = 0;
			// Sends the weapon with its component first, then the weapon level, which needs the
			// weapon to exist on the receiver.
			EquipComponent.GetMyComponentTypeAndLevel(weapon, EquipEnum.Weapon, ref comp, ref compLevel);
			networkView.RPC("RPC_EventCharacterCreateWeapon", RPCMode.Others, weapon, comp ? comp.name : string.Empty, compLevel);
			networkView.RPC("RPC_EventCharacterInitWeapon", RPCMode.Others,  weaponeLevel);
		}
	}
	
	public void CallCharacterUseSkill(string uiName)
	{
		if( networkView )
		{
			networkView.RPC("RPC_EventCharacterUseSkill", RPCMode.Others, uiName);
		}
	}
	
	public void SetCharacterInitSkillData(int[] skillIdList)
	{
		// Only the first four ids are stored, one per init data slot.
		for (int i = 0; i < skillIdList.Length; i++)
		{
			switch (i)
			{
				case 0:
				{
					CharacterInitData.skillId_1 = skillIdList[0];
					break;
				}
				
				case 1:
				{
					CharacterInitData.skillId_2 = skillIdList[1];
					break;
				}
				
				case 2:
				{
                    CharacterInitData.skillId_3 = skillIdList[2];
					break;
				}
				
				case 3:
				{
					CharacterInitData.skillId_4 = skillIdList[3];
					break;
				}
			}
		}
		
		// Get skill level
		for (int i = 0; i < skillIdList.Length; i++)
		{
			// Each slot also gets the skill's type and the player's level for that type, if the
			// prefab has a Skill script.
			if (DataCache.CurrentPlayerInfo != null)
            {
				string skillName = DataCache.GetPerfabStrFromIndex((short)skillIdList[i]);
                GameObject perfabSkill = GetSkillPerfabObject(skillName);
                if (perfabSkill)
                {
                    Skill resultSkill = perfabSkill.GetComponent<Skill>();
                    if (resultSkill)
                    {
                        int skillLevel = DataCache.CurrentPlayerInfo.GetSkillLevel((int)resultSkill.m_skillType, (int)m_characterType);
                        int skillType = (int)resultSkill.m_skillType;
                        
                        switch (i)
                        {
                            case 0:
                            CharacterInitData.skillLevel_1 = skillLevel;
                            CharacterInitData.skillType_1 = skillType;
                            break;

                            case 1:
                            CharacterInitData.skillLevel_2 = skillLevel;
                            CharacterInitData.skillType_2 = skillType;
                            break;

                            case 2:
                            CharacterInitData.skillLevel_3 = skillLevel;
                            CharacterInitData.skillType_3 = skillType;
                            break;

                            case 3:
                            CharacterInitData.skillLevel_4 = skillLevel;
                            CharacterInitData.skillType_4 = skillType;
                            break;
                        }
                    }
                }
			}
		}
	}
	
	// 同步角色属性到其他客户端
	private	void InvokeCallCharacterInitToOtherClient()
	{
		// Buffered RPCs are kept by the network layer and also delivered to clients that connect
		// later, so late joiners see the same equipment, level and skills.
		if (networkView && networkView.isMine)
		{   
			networkView.RPC("RPC_EventCharacterCreateWeapon", RPCMode.OthersBuffered, CharacterInitData.WeaponName, 
            								CharacterInitData.WeaponComponent, 
            								CharacterInitData.WeaponComponentLevel);
			
			networkView.RPC("RPC_EventCharacterCreateTrinket",  RPCMode.OthersBuffered, CharacterInitData.TrinketName);
		
			networkView.RPC("RPC_EventCharacterCreateHat",  RPCMode.OthersBuffered, CharacterInitData.HatName, 
            								CharacterInitData.HatComponent, 
            								CharacterInitData.HatComponentLevel);
        								
			networkView.RPC("RPC_EventCharacterCreateUpper",  RPCMode.OthersBuffered, CharacterInitData.UpperName, 
            								CharacterInitData.UpperComponent, 
            								CharacterInitData.UpperComponentLevel);
      
			networkView.RPC("RPC_EventCharacterCreatePants", RPCMode.OthersBuffered, CharacterInitData.PantsName, 
            								CharacterInitData.PantsComponent, 
            								CharacterInitData.PantsComponentLevel);
			
			// Renderers are refreshed after all armor has been created, and the weapon level is
			// set after the weapon exists.
			networkView.RPC("RPC_EventCharacterUpdateRenders", RPCMode.OthersBuffered);
			
			networkView.RPC("RPC_EventCharacterInitWeapon", RPCMode.OthersBuffered, CharacterInitData.WeaponLevel);
			networkView.RPC("RPC_EventCharacterInitCharacterHp", RPCMode.OthersBuffered, CharacterInitData.CharacterLevel);
			networkView.RPC("RPC_EventCharacterInitCharacterSkill", RPCMode.OthersBuffered,  
                                                    CharacterInitData.skillId_1, 
                                                    CharacterInitData.skillId_2, 
                                                    CharacterInitData.skillId_3, 
                                                    CharacterInitData.skillId_4,

                                                    CharacterInitData.skillLevel_1,
                                                    CharacterInitData.skillLevel_2,
                                                    CharacterInitData.skillLevel_3,
                                                    CharacterInitData.skillLevel_4,
                                                    
                                                    CharacterInitData.skillType_1,
                                                    CharacterInitData.skillType_2,
                                                    CharacterInitData.skillType_3,
                                                    CharacterInitData.skillType_4);
		}
	}
    
	/// <summary>
	/// Buffered, so later clients also learn of the death.
	/// </summary>
	public void CallActorDie()
	{
		if (networkView)
		{
			networkView.RPC("RPC_EventCallActorDie", RPCMode.OthersBuffered);
		}
	}
	
	/// <summary>
	/// Not buffered: only clients already connected get the HP value.
	/// </summary>
	public void CallSynCharacterHp(float hp)
	{
		if (networkView)
		{
			networkView.RPC("RPC_EventCallSynCharacterHp", RPCMode.Others, hp);
		}
	}
	
	/// <summary>
	/// Gives the interpolator the current position and rotation so it does not blend from a stale
	/// state.
	/// </summary>
	public void CallInitNetworkInterpolatedTransformState()
	{
		NetworkInterpolatedTransform nit = GetComponent<NetworkInterpolatedTransform>();
		if (nit)
		{
			nit.InitState(LastPos, transform.rotation);
		}
	}
	
	/// <summary>
	/// The target is sent by NetworkViewID because object references cannot cross the network.
	/// </summary>
	public void CallSetCharacterTraget(NetworkViewID viewId)
	{
		if (networkView)
		{
			networkView.RPC("RPC_EventCallSetCharacterTraget", RPCMode.Others, viewId);
		}
	}
    
	// Remote Procedure Calls ... Calls
	[RPC]
	protected void RPC_AddActorToList()
	{
		CancelInvoke("Event_ActorDie");	// revived before the fall that RPC_EventCallActorDie delays: it does not fall
		// Does nothing when there is no active level.
		if( LevelInfo.Active)
		{
			if (m_characterType < Global.CharIndex.Enemy_Head)
			{
				// A character that is not listed yet, for example after dying, is added back, set
				// to Idle, given 2 s of invulnerability, cleared of buffs and has its power values
				// reset.
				if (!LevelInfo.Active.m_currentCharObjects.Contains(gameObject))
				{
					LevelInfo.Active.m_currentCharObjects.Add(gameObject);
					LevelInfo.Active.m_currentCharActors.Add(this);
					
					ActorState = State.Idle;
					AnimationManager.PlayAnimation(this.transform, Global.Animation_Idle);
                    collider.isTrigger = false; // 测试开启 默认禁用，让角色走到一起有效
					
					ShortImmortal(2.0f);
					
					DelAllBuff();
					
					// 解决多人模式下子弹大小不一致的问题
					CharacterAi ca = GetComponent<CharacterAi>();
					ca.m_powerLevel = 0;
					ca.m_currentPowerPercentage = 0;
					ca.m_isPowerUp = ca.m_isPowerDown = false;
				}
			}
			else
			{
				if (!LevelInfo.Active.m_currentEnemyObjects.Contains(gameObject))
				{
					LevelInfo.Active.m_currentEnemyObjects.Add(gameObject);
					LevelInfo.Active.m_currentEnemyActors.Add(this);
				}
			}
			
            // Other components on the object can refresh their transform lookups through
            // FindTransform.
            SendMessage("FindTransform", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Removes the object from the level's object list if it is there.
	/// </summary>
	[RPC]
	protected void RPC_RemoveActorFromList()
	{
		if (LevelInfo.Active)
		{
			if (m_characterType < Global.CharIndex.Enemy_Head)
			{
				if (LevelInfo.Active.m_currentCharObjects.Contains(gameObject))
				{
					LevelInfo.Active.m_currentCharObjects.Remove(gameObject);
				}
			}
			else
			{
				if (LevelInfo.Active.m_currentEnemyObjects.Contains(gameObject))
				{
					LevelInfo.Active.m_currentEnemyObjects.Remove(gameObject);
				}
			}
		}
	}
	
	[RPC]
	protected void RPC_EventCharacterMove(float animspeed)
	{
		CharacterAi ca = GetComponent<CharacterAi>();
		if (ca)
		{
			ca.Event_MoveAnimation(animspeed);
		}
	}
	
	[RPC]
	protected void RPC_EventCharacterStop()
	{
		CharacterAi ca = GetComponent<CharacterAi>();
		if (ca)
		{
			ca.Event_StopAnimation();
		}
	}
	
	[RPC]
	protected void RPC_EventCharacterAttackMove(string attack, string attackEnd, float normalSpeed)
	{
		CharacterAi ca = GetComponent<CharacterAi>();
		if (ca)
		{
			ca.Event_AttackMoveAnimation(attack, attackEnd, normalSpeed);
		}
	}
	
	[RPC]
	protected void RPC_EventCharacterAttack(string attack, string attackEnd, float normalSpeed)
	{
		CharacterAi ca = GetComponent<CharacterAi>();
		if (ca)
		{
			ca.Event_AttackAnimation(attack, attackEnd, normalSpeed);
		}
	}
	
	/// <summary>
	/// A component name that loads no prefab passes a null component, so the weapon is made without
	/// one.
	/// </summary>
	[RPC]
	protected void RPC_EventCharacterCreateWeapon(string weapon, string compName, int level)
	{
		BaseCharacterAi ca = GetComponent<BaseCharacterAi>();
		if (ca)
		{
			EquipComponent comp = null;
			GameObject go = GetComponentPerfabObject(compName);
			if (go)
			{
				comp = go.GetComponent<EquipComponent>();
			}
			
			ca.Event_CharacterCreateWeapon(weapon, comp, level);
		}
	}
	
	[RPC]
	protected void RPC_EventCharacterCreateTrinket(string trinket)
	{
		BaseCharacterAi ca = GetComponent<BaseCharacterAi>();
		if (ca)
		{
			ca.Event_CharacterCreateTrinket(trinket);
		}
	}
	
	[RPC]
	protected void RPC_EventCharacterCreateHat(string hat, string compName, int level)
	{
		BaseCharacterAi ca = GetComponent<BaseCharacterAi>();
		if (ca)
		{
			EquipComponent comp = null;
			GameObject go = GetComponentPerfabObject(compName);
			if (go)
			{
				comp = go.GetComponent<EquipComponent>();
			}
			
			ca.Event_CharacterCreateHat(hat, comp, level);
		}
	}
	
	[RPC]
	protected void RPC_EventCharacterCreateUpper(string upper, 
                                                string compName, 
                                                int level)
	{
		BaseCharacterAi ca = GetComponent<BaseCharacterAi>();
		if (ca)
		{
			EquipComponent comp = null;
			GameObject go = GetComponentPerfabObject(compName);
			if (go)
			{
				comp = go.GetComponent<EquipComponent>();
			}
			
			ca.Event_CharacterCreateUpper(upper, comp, level);
		}
	}
	
	[RPC]
	protected void RPC_EventCharacterCreatePants(string pants, string compName, int level)
	{
		BaseCharacterAi ca = GetComponent<BaseCharacterAi>();
		if (ca)
		{
			EquipComponent comp = null;
			GameObject go = GetComponentPerfabObject(compName);
			if (go)
			{
				comp = go.GetComponent<EquipComponent>();
			}
			
			ca.Event_CharacterCreatePants(pants, comp, level);
		}
	}
	
	[RPC]
	protected void RPC_EventCharacterUpdateRenders()
	{
		CharacterAi ca = GetComponent<CharacterAi>();
		if (ca)
		{
			ca.Event_UpdateCharacterRenders();
		}
	}
	
	[RPC]
	protected void RPC_EventCharacterInitWeapon(int weaponLevel)
	{
		// Does nothing if no weapon has been created yet.
		Weapon w = (Weapon) GetEquip(EquipEnum.Weapon);
		if (w)
		{
			w.Event_WeaponInitAttr(weaponLevel);
		}
	}
	
	/// <summary>
	/// Initializes attributes from the sender's level with 0 experience.
	/// </summary>
	[RPC]
	protected void RPC_EventCharacterInitCharacterHp(int characterLevel)
	{
		Event_InitActorAttr(characterLevel, 0);
	}
	
	/// <summary>
	/// Stores all twelve values, then rebuilds the skills from the four ids; the levels and types
	/// are only stored.
	/// </summary>
	[RPC]
	// 同步技能ID, 同时会根据不同的技能ID初始化技能LEVEL
	protected void RPC_EventCharacterInitCharacterSkill(int id_1, int id_2, int id_3, int id_4,
														int level_1, int level_2, int level_3, int level_4,
														int type_1, int type_2, int type_3, int type_4)
	{
		CharacterInitData.skillId_1 = id_1;
		CharacterInitData.skillId_2 = id_2;
		CharacterInitData.skillId_3 = id_3;
		CharacterInitData.skillId_4 = id_4;
		
		CharacterInitData.skillLevel_1 = level_1;
		CharacterInitData.skillLevel_2 = level_2;
		CharacterInitData.skillLevel_3 = level_3;
		CharacterInitData.skillLevel_4 = level_4;
		CharacterInitData.skillType_1 = type_1;
		CharacterInitData.skillType_2 = type_2;
		CharacterInitData.skillType_3 = type_3;
		CharacterInitData.skillType_4 = type_4;
		
		int[] skillIdList = new int[4];
		skillIdList[0] = CharacterInitData.skillId_1;
		skillIdList[1] = CharacterInitData.skillId_2;
		skillIdList[2] = CharacterInitData.skillId_3;
		skillIdList[3] = CharacterInitData.skillId_4;
		
		Event_InitCharacterSkill(skillIdList);
	}
	
	/// <summary>
	/// Runs the same name lookup as a local use; the receiver is not the owner, so it does not send
	/// the RPC again.
	/// </summary>
	[RPC]
	protected void RPC_EventCharacterUseSkill(string UIname)
	{
		UseSkill(UIname);
	}
	
	[RPC]
	protected void RPC_EventCallActorDie()
	{
		if (!IsDead())
		{
			// Death is delayed 0.3 s; RPC_AddActorToList cancels the pending call if the unit is
			// listed again first.
			Invoke("Event_ActorDie", 0.3f);
		}
	}
	
	/// <summary>
	/// Overwrites HP directly with no clamping or death check.
	/// </summary>
	[RPC]
	protected void RPC_EventCallSynCharacterHp(float hp)
	{
		m_curHp = hp;
	}
	
	[RPC]
	protected void RPC_EventCallSetCharacterTraget(NetworkViewID viewId)
	{
		if (LevelInfo.Active)
		{
			GameObject target = null;
			
			// Looks for the enemy with that view id; if none is found the target is cleared.
			for (int i = 0; i < LevelInfo.Active.m_currentEnemyObjects.Count; ++i)
			{
				GameObject go = LevelInfo.Active.m_currentEnemyObjects[i];
				if (go && go.networkView && go.networkView.viewID == viewId)
				{
					target = go;
					break;
				}
			}
			
			SetUserSelectTarget(target);
		}
	}
	
}
