/*
 * Drives a player character each frame: it picks an attack target, moves the character inside the
 * level bounds, chooses and times attack animations, and runs a power level that fills up while
 * the character stays near another player. BaseAI is the per-frame entry point. It chooses a
 * target, passes it to UpdateAttack, and then calls UpdateMove, which turns the m_speed
 * displacement into movement and walk or stop animations. In network games only the owning
 * instance decides these, and it forwards each change of animation state once through the Actor's
 * event calls. AiUpdate also syncs endless and mission statistics: the properties below mirror
 * every value into a two-slot array on the active level, and the RPC handlers at the end write the
 * values received from the other machine.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class CharacterAi : BaseCharacterAi {
	
	private enum EventState {
		EventNone = 0,
		EventMove = 1,
		EventStop = 2,
		EventAttackMove = 3,
		EventAttack = 4,
	}
	
	public GameObject m_reviveEffect;
	
	/// <summary>
	/// Per-frame displacement set from outside this class, not a velocity. Its x is applied to
	/// world -z and its y to world x, both in UpdateMove and in the MoveToward call in BaseAI.
	/// </summary>
	[HideInInspector]
	public Vector2	m_speed;
	/// <summary>
	/// The previous m_speed, used to detect the frame where movement goes from nonzero to zero. It
	/// is written only when the bounds check in UpdateMove passes.
	/// </summary>
	private Vector2	m_oldSpeed;
	
	public GameObject	m_microbot;
	public GameObject	m_levelUpEffect;
	public GameObject	m_myCameraPerfab;
	private Camera		m_myCamera;
	
	private GameObject 	m_UiCharacter;
	private Texture		m_load;
	
	public GameObject 	m_aimEffect;
	public GameObject 	m_cannotAimEffect;
	private GameObject 	m_aimEffectObject;
	
	
	public Texture Load {
		get {
			return m_load;
		}
		set {
			m_load = value;
		}
	}
	
	public GameObject AimEffectObj {
		get {
			return m_aimEffectObject;
		}
		set {
			m_aimEffectObject = value;
		}
	}
	
	/// <summary>
	/// The last animation event this owner instance sent over the network. A move, stop,
	/// attack-move or attack event is sent again only when the state changes (or, for moves, when
	/// the animation speed changes).
	/// </summary>
	private EventState m_eventState;
	
	//For development curve
	public bool		m_useExpDevelopmentCurve = true;
	public bool		m_useHpDevelopmentCurve = true;
	
	public float	m_baseExp =		100.0f;
	public float	m_expVariable1 = 11.0f;
	public float	m_expVariable2 = 1.0f;
	public float	m_expVariable3 = 2.0f;
	public float	m_expVariable4 = 7.0f;
	public float	m_expVariable5 = 20.0f;
	public float	m_expVariable6 = 1.0f;

	public float	m_basicHp = 		20.0f;
	public float	m_hpWeight = 		1.7f;
	public float	m_hpVariable1 = 	2.0f;
	public float	m_hpVariable2 = 	2.0f;
	public float	m_hpVariable3 =		1.0f;
	
	/// <summary>
	/// Current power level, from 0 up to EndlessLevel.POWER_MAX_LEVEL. It is raised and lowered in
	/// SynchronizeEndlessAndMissionData, and AddPowerBuff applies one buff per level.
	/// </summary>
	[HideInInspector]
	public int		m_powerLevel;
	/// <summary>
	/// Progress toward the next power level, from 0 to 100. At the maximum level it is held at 100
	/// until the character loses connection.
	/// </summary>
	[HideInInspector]
	public float	m_currentPowerPercentage;
	/// <summary>
	/// Set to true by PowerUp and PowerDown, and not cleared anywhere in this class.
	/// </summary>
	[HideInInspector]
	public bool		m_isPowerUp;
	[HideInInspector]
	public bool		m_isPowerDown;
	/// <summary>
	/// Label for the newest power buff, built by AddPowerBuff only when a level is gained.
	/// </summary>
	[HideInInspector]
	public string	m_powerUpText;
	
	/// <summary>
	/// Time.time when this instance started counting. Endless_Time is the whole number of seconds
	/// since then.
	/// </summary>
	private float	m_startTime;
	/// <summary>
	/// Set to true when the character takes damage. SyncMissionData turns it into Mission_Perfect =
	/// false and reports the failed perfect run.
	/// </summary>
	[HideInInspector]
	public bool		m_isHurt;
	
	/// <summary>
	/// Renderers of the character and its weapon, collected by Event_UpdateCharacterRenders.
	/// </summary>
	private List<Renderer> m_renderers = new List<Renderer>();
	public List<Renderer> Renderers
	{
		get
		{
			return m_renderers;
		}
	}
	
	private int m_endless_wave;
	/// <summary>
	/// Each setter below copies its value into a two-slot array on the active level. Slot 0 is used
	/// for the server's own character, and on a client for the remote copy. Slot 1 is used for the
	/// client's own character, and on the server for the remote copy. So slot 0 holds the server
	/// player's figure on both machines. Offline, the value always goes to slot 0.
	/// </summary>
	public int Endless_Wave
	{
		get
		{
			return m_endless_wave;
		}
		set
		{
			m_endless_wave = value;
			
			// Nothing is mirrored when no endless level is active; the value is only stored in the
			// field.
			if( EndlessLevel.Active )
			{
				if( Global.IsNetWork && networkView )
				{
					if( ( Network.isServer && networkView.isMine ) ||
						( Network.isClient && !networkView.isMine ) )
					{
						EndlessLevel.Active.m_wave[0] = m_endless_wave;
					}
					else if( ( Network.isClient && networkView.isMine ) ||
						( Network.isServer && !networkView.isMine ) )
					{
						EndlessLevel.Active.m_wave[1] = m_endless_wave;
					}
				}
				else
				{
					EndlessLevel.Active.m_wave[0] = m_endless_wave;
				}
			}
		}
	}
	
	private int m_endless_enemyKilledNumber, m_endless_bossKilledNumber;
	public int Endless_EnemyKilledNumber
	{
		get
		{
			return m_endless_enemyKilledNumber;
		}
		set
		{
			m_endless_enemyKilledNumber = value;
			
			if( EndlessLevel.Active )
			{
				if( Global.IsNetWork )
				{
					if( ( Network.isServer && networkView.isMine ) ||
						( Network.isClient && !networkView.isMine ) )
					{
						EndlessLevel.Active.m_enemyKilledNumber[0] = m_endless_enemyKilledNumber;
					}
					else if( ( Network.isClient && networkView.isMine ) ||
						( Network.isServer && !networkView.isMine ) )
					{
						EndlessLevel.Active.m_enemyKilledNumber[1] = m_endless_enemyKilledNumber;
					}
				}
				else
				{	
					EndlessLevel.Active.m_enemyKilledNumber[0] = m_endless_enemyKilledNumber;
				}
			}
		}
	}
	
	public int Endless_BossKilledNumber
	{
		get
		{
			return m_endless_bossKilledNumber;
		}
		set
		{
			m_endless_bossKilledNumber = value;
			
			if( EndlessLevel.Active )
			{
				if( Global.IsNetWork )
				{
					if( ( Network.isServer && networkView.isMine ) ||
						( Network.isClient && !networkView.isMine ) )
					{
						EndlessLevel.Active.m_bossKilledNumber[0] = m_endless_bossKilledNumber;
					}
					else if( ( Network.isClient && networkView.isMine ) ||
						( Network.isServer && !networkView.isMine ) )
					{
						EndlessLevel.Active.m_bossKilledNumber[1] = m_endless_bossKilledNumber;
					}
				}
				else
				{
					EndlessLevel.Active.m_bossKilledNumber[0] = m_endless_bossKilledNumber;
				}
			}
		}
	}
	
	private int m_endless_time;
	public int Endless_Time
	{
		get
		{
			return m_endless_time;
		}
		set
		{
			m_endless_time = value;
			
			if( EndlessLevel.Active )
			{
				if( Global.IsNetWork )
				{
					if( ( Network.isServer && networkView.isMine ) ||
						( Network.isClient && !networkView.isMine ) )
					{
						EndlessLevel.Active.m_time[0] = m_endless_time;
					}
					else if( ( Network.isClient && networkView.isMine ) ||
						( Network.isServer && !networkView.isMine ) )
					{
						EndlessLevel.Active.m_time[1] = m_endless_time;
					}
				}
				else
				{
					EndlessLevel.Active.m_time[0] = m_endless_time;
				}
			}
		}
	}
	
	private int	m_endless_bestCombo;
	public int Endless_BestCombo
	{
		get
		{
			return m_endless_bestCombo;
		}
		set
		{
			m_endless_bestCombo = value;
			
			if( EndlessLevel.Active )
			{
				if( Global.IsNetWork )
				{
					if( ( Network.isServer && networkView.isMine ) ||
						( Network.isClient && !networkView.isMine ) )
					{
						EndlessLevel.Active.m_bestCombo[0] = m_endless_bestCombo;
					}
					else if( ( Network.isClient && networkView.isMine ) ||
						( Network.isServer && !networkView.isMine ) )
					{
						EndlessLevel.Active.m_bestCombo[1] = m_endless_bestCombo;
					}
				}
				else
				{
					EndlessLevel.Active.m_bestCombo[0] = m_endless_bestCombo;
				}
			}
		}
	}
	
	private int m_endless_perfectWave;
	public int Endless_PerfectWave
	{
		get
		{
			return m_endless_perfectWave;
		}
		set
		{
			m_endless_perfectWave = value;
			
			if( EndlessLevel.Active )
			{
				if( Global.IsNetWork )
				{
					if( ( Network.isServer && networkView.isMine ) ||
						( Network.isClient && !networkView.isMine ) )
					{
						EndlessLevel.Active.m_perfectWave[0] = m_endless_perfectWave;
					}
					else if( ( Network.isClient && networkView.isMine ) ||
						( Network.isServer && !networkView.isMine ) )
					{
						EndlessLevel.Active.m_perfectWave[1] = m_endless_perfectWave;
					}
				}
				else
				{
					EndlessLevel.Active.m_perfectWave[0] = m_endless_perfectWave;
				}
			}
		}
	}
	
	private int	m_mission_collectMoney;
	/// <summary>
	/// Mission values use the same slot rule as the endless values, applied to the active
	/// MissionLevel's arrays.
	/// </summary>
	public int Mission_collectMoney
	{
		get
		{
			return m_mission_collectMoney;
		}
		set
		{
			m_mission_collectMoney = value;
			
			if( MissionLevel.Active )
			{
				if( Global.IsNetWork )
				{
					if( ( Network.isServer && networkView.isMine ) ||
						( Network.isClient && !networkView.isMine ) )
					{
						MissionLevel.Active.m_collectedMoney[0] = m_mission_collectMoney;
					}
					else if( ( Network.isClient && networkView.isMine ) ||
						( Network.isServer && !networkView.isMine ) )
					{
						MissionLevel.Active.m_collectedMoney[1] = m_mission_collectMoney;
					}
				}
				else
				{
					MissionLevel.Active.m_collectedMoney[0] = m_mission_collectMoney;
				}
			}
		}
	}
	
	private bool m_mission_perfect;
	public bool Mission_Perfect
	{
		get
		{
			return m_mission_perfect;
		}
		set
		{
			m_mission_perfect = value;
			
			if( MissionLevel.Active )
			{
				if( Global.IsNetWork )
				{
					if( ( Network.isServer && networkView.isMine ) ||
						( Network.isClient && !networkView.isMine ) )
					{
						MissionLevel.Active.m_perfect[0] = m_mission_perfect;
					}
					else if( ( Network.isClient && networkView.isMine ) ||
						( Network.isServer && !networkView.isMine ) )
					{
						MissionLevel.Active.m_perfect[1] = m_mission_perfect;
					}
				}
				else
				{
					MissionLevel.Active.m_perfect[0] = m_mission_perfect;
				}
			}
		}
	}
	
	private int	m_mission_bestCombo;
	public int Mission_BestCombo
	{
		get
		{
			return m_mission_bestCombo;
		}
		set
		{
			m_mission_bestCombo = value;
			
			if( MissionLevel.Active )
			{
				if( Global.IsNetWork )
				{
					if( ( Network.isServer && networkView.isMine ) ||
						( Network.isClient && !networkView.isMine ) )
					{
						MissionLevel.Active.m_comboNum[0] = m_mission_bestCombo;
					}
					else if( ( Network.isClient && networkView.isMine ) ||
						( Network.isServer && !networkView.isMine ) )
					{
						MissionLevel.Active.m_comboNum[1] = m_mission_bestCombo;
					}
				}
				else
				{
					MissionLevel.Active.m_comboNum[0] = m_mission_bestCombo;
				}
			}
		}
	}
	
	// Use this for initialization
	public override void Start () {
		
		// The base setup runs first, because the steps below read m_Actor, such as its LastPos and
		// its equipment.
		base.Start();
		
		if( Global.IsNetWork )
		{
			// Only the owning instance collects its renderers and starts the clock. Remote copies
			// get their time through RPC_EventCallTimeString.
			if( networkView.isMine )
			{
				Event_UpdateCharacterRenders();
				
				m_startTime = Time.time;
			}
			
			// Creates the hidden link effect that SynchronizeEndlessAndMissionData shows while
			// another player is in range. If both level types are active, the mission prefab
			// replaces the endless one.
			if( EndlessLevel.Active )
			{
				if( EndlessLevel.Active.m_connectEffectPrefab )
				{
					m_connectEffect =
						( GameObject )Instantiate( EndlessLevel.Active.m_connectEffectPrefab,
													m_Actor.LastPos, Quaternion.identity );
					m_connectEffect.transform.parent = gameObject.transform;
					m_connectAnim = m_connectEffect.GetComponentInChildren<Animation>();
					m_connectEffect.SetActiveRecursively( false );
				}
			}
			
			if( MissionLevel.Active )
			{
				if( MissionLevel.Active.m_connectEffectPrefab )
				{
					m_connectEffect =
						( GameObject )Instantiate( MissionLevel.Active.m_connectEffectPrefab,
													m_Actor.LastPos, Quaternion.identity );
					m_connectEffect.transform.parent = gameObject.transform;
					m_connectAnim = m_connectEffect.GetComponentInChildren<Animation>();
					m_connectEffect.SetActiveRecursively( false );
				}
			}
		}
		else
		{
			Event_UpdateCharacterRenders();
			
			m_startTime = Time.time;
		}
		
		// The optional camera prefab is created and parented to this character, so it follows the
		// character's transform.
		if( m_myCameraPerfab )
		{
			m_myCamera = ( ( GameObject )GameObject.Instantiate( m_myCameraPerfab ) ).GetComponent<Camera>();
			m_myCamera.transform.parent = transform;
		}
	}
	
	/// <summary>
	/// Appends every child renderer and then the weapon's renderers. The list is never cleared, so
	/// each call adds the entries again.
	/// </summary>
	public void Event_UpdateCharacterRenders()
	{
		foreach( Renderer renderer in GetComponentsInChildren<Renderer>() )
		{
			m_renderers.Add( renderer );
		}
		
		Equipment weapon = m_Actor.GetEquip( Actor.EquipEnum.Weapon );
		foreach( Renderer weaponRenderer in weapon.GetComponentsInChildren<Renderer>() )
		{
			m_renderers.Add( weaponRenderer );
		}
	}
	
	public override void AiUpdate()
	{
		base.AiUpdate();
		
		// Runs after the base update, so the power and statistics logic sees this frame's state.
		SynchronizeEndlessAndMissionData();
	}
	
	/// <summary>
	/// Link range in world units. It is compared as a squared distance, so the default of 7 means a
	/// squared distance of 49 or less.
	/// </summary>
	public float m_connectDistance = 7.0f;
	public void SynchronizeEndlessAndMissionData()
	{
		// The power mechanic only runs online, once enough players are ready. The else branch also
		// covers the case where a network game has not yet reached that point.
		if( Global.IsNetWork && networkView && Global.IsReadyPlayerNumEnough() )
		{
			bool bConnected = false;
			
			if( LevelInfo.Active && LevelInfo.Active.m_currentCharObjects.Count > 1 )
			{
				// Only the first other valid character in the list is tested. The break runs
				// whether or not that character is within range. The object and actor lists are
				// read with the same index.
				for( int i = 0; i < LevelInfo.Active.m_currentCharObjects.Count; i++ )
				{
					GameObject gameObject = LevelInfo.Active.m_currentCharObjects[i];
					if( gameObject != this.gameObject && Global.IsValidObject( gameObject ) &&
						Global.IsValidObject( this.gameObject ) )
					{
						if( ( LevelInfo.Active.m_currentCharActors[i].LastPos - m_Actor.LastPos ).sqrMagnitude <=
							( m_connectDistance * m_connectDistance ) )
						{
							bConnected = true;
							
							if( !m_isConnected )
							{
								// The effect is turned on and looped only on the frame the link
								// starts. After that, only its position follows the actor.
								m_connectEffect.SetActiveRecursively( true );
								m_connectAnim.wrapMode = WrapMode.Loop;
								m_connectAnim.Play();
							}
							m_connectEffect.transform.position = m_Actor.LastPos;
							m_isConnected = true;
							
							if( ( m_powerLevel < EndlessLevel.POWER_MAX_LEVEL ) ||
								( m_currentPowerPercentage != 100 ) )
							{
								// Fills at 100 / PowerIncreaseTime[level] percent per second, so a
								// full level takes PowerIncreaseTime[level] seconds. For example,
								// with a time of 5 it fills at 20 percent per second, so about 0.4
								// percent in a 0.02 second frame.
								m_currentPowerPercentage += 100.0f / EndlessLevel.PowerIncreaseTime[m_powerLevel] * Time.deltaTime;
								if( m_currentPowerPercentage >= 100.0f )
								{
									// Reaching the last level pins the bar at 100, which stops any
									// further filling. Every other level starts again at 0.
									if( m_powerLevel == ( ( EndlessLevel.POWER_MAX_LEVEL - 1 ) ) )
									{
										m_powerLevel++;
										m_currentPowerPercentage = 100.0f;
									}
									else
									{
										m_powerLevel++;
										m_currentPowerPercentage = 0.0f;
									}
									
									PowerUp();
								}
							}
						}
						
						break;
					}
				}
			}
			
			if( !bConnected )
			{
				if( m_isConnected )
				{
					m_connectAnim.Stop();
					m_connectEffect.SetActiveRecursively( false );
				}
				
				m_isConnected = false;
				
				// While unlinked, the bar drains at 100 / PowerDecreaseTime[level] percent per
				// second until both the level and the percentage are 0.
				if( ( m_powerLevel != 0 ) || ( m_currentPowerPercentage != 0 ) )
				{
					m_currentPowerPercentage -= 100.0f / EndlessLevel.PowerDecreaseTime[m_powerLevel] * Time.deltaTime;
					// A level is lost when the bar goes below 0. At the maximum level a level is
					// lost as soon as the bar dips under 100. After a drop the bar refills to 100,
					// so the next level drains from full. At level 0 the bar is clamped to 0
					// instead, but PowerDown still runs.
					if( ( m_currentPowerPercentage < 0.0f ) ||
						( ( m_powerLevel == EndlessLevel.POWER_MAX_LEVEL ) && ( m_currentPowerPercentage < 100.0f ) ) )
					{
						if( m_powerLevel == 0 )
						{
							m_currentPowerPercentage = 0.0f;
						}
						else
						{
							m_powerLevel--;
							if( m_powerLevel < EndlessLevel.POWER_MAX_LEVEL )
							{
								m_currentPowerPercentage = 100.0f;
							}
						}
						
						PowerDown();
					}
				}
			}
			
			// Statistics are pushed every 50 frames rather than every frame.
			if( Time.frameCount % 50 == 0 )
			{
				SyncMiscMine();
				SyncMissionData();
			}
		}
		else
		{
			if( Time.frameCount % 50 == 0 )
			{
				// Offline, only the elapsed time and mission data are refreshed. There is no power
				// logic here.
				Endless_Time = ( int )( Time.time - m_startTime );
				
				SyncMissionData();
			}
		}
	}
	
	/// <summary>
	/// Owner only: recomputes the elapsed seconds and sends the time and best combo to the other
	/// machine, where the RPC handlers store them in the matching slot.
	/// </summary>
	private void SyncMiscMine()
	{
		if( networkView.isMine && Global.IsValidObject( gameObject ) )
		{
			Endless_Time = ( int )( Time.time - m_startTime );
			
			networkView.RPC( "RPC_EventCallTimeString", RPCMode.Others, Endless_Time );
			networkView.RPC( "RPC_EventCallBestCombo", RPCMode.Others, Endless_BestCombo );
		}
	}
	
	/// <summary>
	/// The owner computes perfect (not hurt) and best combo, then sends both. Offline, only the
	/// perfect flag is updated, and best combo is left as it was.
	/// </summary>
	private void SyncMissionData()
	{
		if( MissionLevel.Active )
		{
			if( Global.IsNetWork )
			{
				if( networkView.isMine )
				{
					Mission_Perfect = ( !m_isHurt );
					Mission_BestCombo = LevelInfo.GetCurLevelMaxCombos();
					
					networkView.RPC( "RPC_EventCallMissionPerfect", RPCMode.Others, Mission_Perfect );
					networkView.RPC( "RPC_EventCallMissionBestComboNum", RPCMode.Others, Mission_BestCombo );
	
					CheckAndNotifyPerfectLevelFailed();
				}
			}
			else
			{
				Mission_Perfect = ( !m_isHurt );
				
				CheckAndNotifyPerfectLevelFailed();
			}
		}
	}
	
	/// <summary>
	/// Reports to the level only when the character has been hurt. Being unhurt never clears an
	/// earlier failure here.
	/// </summary>
	public void CheckAndNotifyPerfectLevelFailed()
	{
		if( m_isHurt )
		{
			LevelInfo.SetPerfectLevelFailed();
		}
	}
	
	/// <summary>
	/// Adds the buffs for every level up to the current one and sets the power-up text for the new
	/// top level.
	/// </summary>
	public void PowerUp()
	{
		m_isPowerUp = true;
		
		AddPowerBuff( true );
	}
	
	/// <summary>
	/// Removes all power buffs and then applies the ones for the lowered level again, without any
	/// text.
	/// </summary>
	public void PowerDown()
	{
		m_isPowerDown = true;
		
		DelPowerBuff();
		AddPowerBuff( false );
	}
	
	/// <summary>
	/// Any buff whose type begins with "PowerBuff" is destroyed. Empty slots in the buff list are
	/// skipped.
	/// </summary>
	private void DelPowerBuff()
	{
		for( int i = 0; i < m_Actor.m_buffList.Length; i++ )
		{
			if( m_Actor.m_buffList[i] != null && m_Actor.m_buffList[i].m_buffType.StartsWith( "PowerBuff" ) )
			{
				m_Actor.m_buffList[i].Destroy();
			}
		}
	}
	
	/// <summary>
	/// Does nothing outside an endless or mission level. The endless level's prefabs are used when
	/// both are active.
	/// </summary>
	private void AddPowerBuff( bool showText )
	{
		if( !EndlessLevel.Active && !MissionLevel.Active )
		{
			return;
		}
		
		GameObject[] buffPrefabs;
		
		if( EndlessLevel.Active )
		{
			buffPrefabs = EndlessLevel.Active.m_buffPrefabs;
		}
		else
		{
			buffPrefabs = MissionLevel.Active.m_buffPrefabs;
		}
		
		// Buff prefab i-1 is applied for each level i, so level 3 applies prefabs 0, 1 and 2. At
		// level 0 nothing is added.
		for( int i = 1; i <= m_powerLevel; i++ )
		{
			m_Actor.AddBuff( buffPrefabs[i - 1], gameObject, gameObject );
			
			if( ( i == m_powerLevel ) && showText )
			{
				TextDataEnum languageType = UICharacterSelect.LanguageType;
				Buff buff = buffPrefabs[m_powerLevel - 1].GetComponent<Buff>();
				if( buff.m_buffType.Equals( "PowerBuffAttackUp" ) )
				{
					m_powerUpText = DataTables.GetTextDataByID( 339, languageType );	// "Attack Up"
					int buffLevel = 0;
					if( buff is AttributeBuff )
					{
						// The fraction becomes a truncated whole percent. For example, 0.15 gives
						// " +15%" after the label, and 0.159 still gives 15.
						buffLevel = ( int )( ( ( AttributeBuff )buff ).m_AttackPercentFix * 100 );
					}
					if( buffLevel > 0 )
					{
						m_powerUpText += " +" + buffLevel + "%";
					}
				}
				else if( buff.m_buffType.Equals( "PowerBuffDamageReduce" ) )
				{
					m_powerUpText = DataTables.GetTextDataByID( 341, languageType );	// "Damage Reduce"
					int buffLevel = 0;
					if( buff is AttributeBuff )
					{
						buffLevel = ( int )( ( ( AttributeBuff )buff ).m_ReduceDamagePercentFix * 100 );
					}
					if( buffLevel > 0 )
					{
						// For damage reduction the percentage comes before the label, unlike the
						// attack and speed formats.
						m_powerUpText = string.Empty + buffLevel + "% " + m_powerUpText;
					}
				}
				else if( buff.m_buffType.Equals( "PowerBuffSpeedUp" ) )
				{
					m_powerUpText = DataTables.GetTextDataByID( 338, languageType );	// "Run Up"
					int buffLevel = 0;
					if( buff is AttributeBuff )
					{
						buffLevel = ( int )( ( ( AttributeBuff )buff ).m_MoveSpeedPercentFix * 100 );
					}
					if( buffLevel > 0 )
					{
						m_powerUpText += " +" + buffLevel + "%";
					}
				}
				else if( buff.m_buffType.Equals( "PowerBuffDoubleCombo" ) )
				{
					m_powerUpText = DataTables.GetTextDataByID( 340, languageType );	// "Time Bonus Double"
				}
				else if( buff.m_buffType.Equals( "PowerBuffSlowImmunity" ) )
				{
					m_powerUpText = DataTables.GetTextDataByID( 342, languageType );	// "Immune Fatigue"
				}
				else if( buff.m_buffType.Equals( "PowerBuffPoisonImmunity" ) )
				{
					m_powerUpText = DataTables.GetTextDataByID( 343, languageType );	// "Immune Toxic"
				}
				else
				{
					// Buff types with no label leave empty text.
					m_powerUpText = string.Empty;
				}
			}
		}
	}
	
	public override float DamageAdjust(){
		return 1;
	}
	
	/// <summary>
	/// Decides the target and movement for one frame. selectTarget and selectPoint come from the
	/// caller; Actor.INVALID_POS means no point was chosen.
	/// </summary>
	public override void BaseAI( GameObject selectTarget, Vector3 selectPoint ) {
		
		// A dead, vanishing or teleporting actor does nothing, and LastTarget is not updated on
		// such frames.
		if( m_Actor.IsDead() || m_Actor.IsVanishing() || m_Actor.IsTeleporting() ) {
			return;	
		}
		
		if( TutorialManager.Active && UIGameManager.Active && LevelInfo.Active ) {
			if( TutorialManager.Active.IsNeedTutorial( TutorialManager.TutorialIndex.Tutorial_Skill ) || 
				TutorialManager.Active.IsNeedTutorial( TutorialManager.TutorialIndex.Tutorial_SelectEnemy ) ) 
			{
		
				// Counts enemies within attack radius and remembers one that is not the current
				// target and whose viewport position lies inside the central 0.2 to 0.8 box. That
				// keeps the tutorial hand on screen. With several candidates, the last one in the
				// list wins.
				int iEnemiesInRadius = 0;
				GameObject gotSelectableEnemy = null;
				for( int i = 0; i < LevelInfo.Active.m_currentEnemyObjects.Count; ++i )
				{
					GameObject goTarget = LevelInfo.Active.m_currentEnemyObjects[i];
					Vector3 tarPos = LevelInfo.Active.m_currentEnemyActors[i].LastPos;
					float attackRadius = m_Actor.GetActorAttr( Attribute.AttributeEnum.ATTACK_RADIUS );
					if( ( m_Actor.LastPos - tarPos ).sqrMagnitude <= ( attackRadius * attackRadius ) )
					{
						iEnemiesInRadius++;
						if( LastTarget != goTarget )
						{
							Vector3 scrPos = Camera.mainCamera.WorldToViewportPoint( tarPos );
							if( scrPos.x > 0.2 && scrPos.x < 0.8f && scrPos.y > 0.2 && scrPos.y < 0.8f )
							{
								gotSelectableEnemy = goTarget;
							}
						}
					}
				}
				
				// At least two enemies in range are needed. The skill tutorial takes priority when
				// it is waiting; otherwise the select-enemy tutorial starts if a candidate was
				// found.
				if( iEnemiesInRadius >= 2 )
				{
					if( UIGameManager.Active.IsSkillTutorialHanging() )
					{
						TutorialManager.Active.StartTutorial( TutorialManager.TutorialIndex.Tutorial_Skill );
					}
					else if( gotSelectableEnemy )
					{
						TutorialManager.Active.InitSelectEnmeyHand( gotSelectableEnemy );
						TutorialManager.Active.StartTutorial( TutorialManager.TutorialIndex.Tutorial_SelectEnemy );
					}
				}
			}
		}
		
		GameObject authoritySelectTarget = null;
		float[] bc = new float[Global.CARE_PARAM_NUM];
		Weapon weapon = ( Weapon )m_Actor.GetEquip( Actor.EquipEnum.Weapon );
		
		//check select target
		if( !Global.IsValidObject( selectTarget ) ) {
			selectTarget = null;
		}
		
		//keep attacking when already lock
		bool bCheckRange = false;
		// With no explicit target or point, the previous target is kept while it is still valid
		// and in range. bCheckRange records that the range has already been checked.
		if( selectTarget==null && selectPoint==Actor.INVALID_POS && LastTarget && m_Actor.IsInAttackRadius( LastTarget ) && Global.IsValidObject( LastTarget ) ) {
			selectTarget = LastTarget;
			bCheckRange = true;
		} 
		
		//find new target if no target alive
		if( Time.frameCount%5 == 0 ) {
			if( selectTarget==null || !m_Actor.IsInAttackRadius( selectTarget ) ) {
				if( selectPoint == Actor.INVALID_POS ) {
					selectTarget = m_Actor.GetTargetInAttackRadiusTag( Global.ENEMY_TAG );
					bCheckRange = true;
				}
			}
		}
		
		// A buff claiming target selection overrides every earlier choice, as long as its target
		// is valid.
		if( m_Actor.BuffCare(Buff.BuffCareEnum.TARGET_SELECT, ref authoritySelectTarget, ref bc) && Global.IsValidObject(authoritySelectTarget) ) {
			selectTarget = authoritySelectTarget;	
		} 
		
		bool bLostTarget = false;
		
		// When the target is lost, a 0.5 second pause starts. Until it ends, the owner does not
		// move from m_speed with no target.
		if ( selectTarget == null && m_hasTarget == true )
		{
			bLostTarget = true;
			
			m_hasTarget = false;
		}
		
		if( bLostTarget )
		{
			m_loseTargetTimer = 0.5f;
		}
		
		if( m_loseTargetTimer > 0.0f )
		{
			m_loseTargetTimer -= Time.deltaTime;
			
			if( m_loseTargetTimer <= 0.0f )
			{
				m_loseTargetTimer = 0.0f;
			}
		}
		
		if( weapon )
		{
			if( selectTarget )
			{
				if ( bCheckRange || m_Actor.IsInAttackRadius( selectTarget ) )
				{
					bCheckRange = true;
					
					UpdateAttack( weapon, selectTarget );
				}
			}
			else
			{
				// targete is dead.
				// stay for 0.5s?
				if ( m_loseTargetTimer <= 0.0f ||
					( Global.IsNetWork && networkView && !networkView.isMine ) )
				{
					if( m_speed != Vector2.zero ) {
						m_Actor.MoveToward( new Vector3( m_speed.y, 0, -m_speed.x ) );
					}
				}
			}
		}
		
		if( Global.IsNetWork && networkView && networkView.isMine )
		{
			// Only the owner sends a target change, and only when the target has a network view
			// whose ID can be sent.
			if( selectTarget && LastTarget != selectTarget && selectTarget.networkView )
			{
				m_Actor.CallSetCharacterTraget( selectTarget.networkView.viewID );
			}
		}
		
		// Saved before UpdateMove so the next frame's keep-target logic sees this frame's choice.
		LastTarget = selectTarget;
	
		UpdateMove( selectTarget );
		
	}
	
	private void UpdateMove( GameObject target ) {
			
		if( LevelInfo.Active ) {
			bool bCanPass = false;	
			
			// Already outside a bound, a step that does not go further outside is allowed. This
			// lets a character that ended up out of bounds walk back in.
			if( ( m_Actor.LastPos.z > LevelInfo.Active.CharMaxZ && m_Actor.LastPos.z - m_speed.x <= m_Actor.LastPos.z )
				|| ( m_Actor.LastPos.z < LevelInfo.Active.CharMinZ && m_Actor.LastPos.z - m_speed.x >= m_Actor.LastPos.z )
				|| ( m_Actor.LastPos.x > LevelInfo.Active.CharMaxX && m_Actor.LastPos.x + m_speed.y <= m_Actor.LastPos.x )
				|| ( m_Actor.LastPos.x < LevelInfo.Active.CharMinX && m_Actor.LastPos.x + m_speed.y >= m_Actor.LastPos.x ) ) {
				
				bCanPass = true;		
				
			} 
			
			// A step is taken when the position after it is inside all four bounds, or when the
			// rule above allows it. Otherwise the character does not move.
			if( ( m_Actor.LastPos.z - m_speed.x <= LevelInfo.Active.CharMaxZ && m_Actor.LastPos.z - m_speed.x >= LevelInfo.Active.CharMinZ
				&& m_Actor.LastPos.x + m_speed.y <= LevelInfo.Active.CharMaxX && m_Actor.LastPos.x + m_speed.y >= LevelInfo.Active.CharMinX ) 
				|| bCanPass ) {
				if( m_speed != Vector2.zero ) {
					transform.Translate( new Vector3( m_speed.y, 0, -m_speed.x ), Space.World );
					
					// Decide the running animation speed from move speed.
					float animationSpeed = m_speed.magnitude / ( Time.deltaTime * m_Actor.GetActorAttr( Attribute.AttributeEnum.MOVE_SPEED ) );
					if( animationSpeed < 0.5f )
					{
						// If it is running with a gun, the animation speed will be very slow.
						// We are going to lock the animation speed that it will never be lower than 0.5f.
						// If we need something more smooth, we may also lock the move speed as well.
						animationSpeed = 0.5f;
					}
					
					if( Global.IsNetWork )
					{
						if( networkView.isMine )
						{
							Event_MoveAnimation( animationSpeed );
							
							// The owner animates locally, and sends the move event only when it
							// starts moving or the animation speed changes.
							if( m_eventState != EventState.EventMove || animationSpeed != m_lastMoveAnimSpeed )
							{
								m_Actor.CallCharacterEventMove( animationSpeed );
							}
							m_eventState = EventState.EventMove;
						}
					}
					else
					{
						Event_MoveAnimation( animationSpeed );
					}
					
					
					m_lastMoveAnimSpeed = animationSpeed;
		        }
		        else
		        {
		        	// The stop animation plays only on the frame movement drops to zero, not on
		        	// every idle frame.
		        	if( m_speed == Vector2.zero && m_oldSpeed != Vector2.zero )
		        	{
		        		if( Global.IsNetWork )
						{
							if( networkView.isMine )
							{
								Event_StopAnimation();
								
								if( m_eventState != EventState.EventStop )
								{
									m_Actor.CallCharacterEventStop();
								}
								m_eventState = EventState.EventStop;
							}
						}
						else
						{
							Event_StopAnimation();
						}
					}
				}
				
				m_oldSpeed = m_speed;
			}
		}

	}
	
	/// <summary>
	/// Speed is updated every call, but the walk clip restarts only when starting from rest or when
	/// the walk clip is not playing. The additive walk-bump clip starts together with it.
	/// </summary>
	public void Event_MoveAnimation( float animspeed )
	{
		if( m_Actor.IsDead() )
		{
			return;
		}
		
		AnimationManager.SetSpeed( transform, Global.Animation_Walk, animspeed );
		if( m_oldSpeed == Vector2.zero || !AnimationManager.IsPlaying( transform, Global.Animation_Walk ) )
		{
			AnimationManager.PlayAnimation( transform, Global.Animation_Walk, false, WrapMode.Loop, animspeed );
			m_Actor.ActorState = Actor.State.Move;
			
			SetWalkBumpAnimWeight( Global.Animation_Walk_Bump, AnimationBlendMode.Additive );
			AnimationManager.PlayAnimation( transform, Global.Animation_Walk_Bump, false, WrapMode.Loop, animspeed );
		}
	}
	
	public void Event_StopAnimation()
	{
		if( m_Actor.IsDead() )
		{
			return;
		}
		
		SetWalkBumpAnimWeight( Global.Animation_Walk_Bump, AnimationBlendMode.Blend );
		AnimationManager.PlayAnimation( transform, Global.Animation_Idle, WrapMode.Loop );
		m_Actor.ActorState = Actor.State.Idle;	
	}
	
	/// <summary>
	/// Applies the same blend mode to the bump clip on both the base and torso animations. It does
	/// nothing if either is missing.
	/// </summary>
	public void SetWalkBumpAnimWeight( string walk_bump, AnimationBlendMode abm )
	{
		Animation baseanim = AnimationManager.GetBaseAnim( transform );
		Animation torsoanim = AnimationManager.GetTorsoAnim( transform );
		
		if( baseanim != null && torsoanim != null )
		{
			baseanim[walk_bump].blendMode = abm;
			torsoanim[walk_bump].blendMode = abm;
			
			if( abm == AnimationBlendMode.Additive )
			{
				// Must set layer with different value as different animation clips.
				// Also if blend mode is additive, weight must > 0.0f.
				baseanim[walk_bump].layer = 1;
				baseanim[walk_bump].weight = 0.5f;
				
				torsoanim[walk_bump].layer = 1;
				torsoanim[walk_bump].weight = 0.5f;
			}
			else
			{
				// Must set layer back to 0 and remove the weight.
				baseanim[walk_bump].layer = 0;
				baseanim[walk_bump].weight = 0.0f;
				
				torsoanim[walk_bump].layer = 0;
				torsoanim[walk_bump].weight = 0.0f;
			}
		}
	}

	public override void UpdateAttack( Weapon weapon, GameObject target )
	{
		if( weapon == null )
			return;
		if( target == null )
			return;
		
		// MoveToward turns the actor toward the target. An attack is made only when its return
		// value is above 0.95.
		float fResult = m_Actor.MoveToward( target );
		
		//attack if shootable
		if( fResult > 0.95f ) {
			
			switch( m_attackType ) {
				case AttackType.Melee:
				case AttackType.OneShot:
				case AttackType.MultiShot:
				case AttackType.LayMine:
				{
					if( m_Actor.IsAttackCoolDown() ) {
						
						// Use support skill?
						string attackAnimName, attackEndAnimName;
						// A skill can supply its own clip names. Otherwise Swordman and Gunner
						// build names as Attack + weapon number + variant. For example, sword type
						// 2 with variant 1 gives Attack + "2_1", and variant 0 adds no suffix.
						if( !UseSkillAttackAnim( out attackAnimName, out attackEndAnimName ) )
						{
							if( m_Actor.m_characterType == Global.CharIndex.Swordman ||
								m_Actor.m_characterType == Global.CharIndex.Gunner )
							{
								// Picks a variant different from the last one when more than two
								// exist.
								int attackNum = GetAttackAnimationNum();
								int random = GetRandomValueWithException( attackNum, m_lastAttackAnimSet );
								m_lastAttackAnimSet = random;
								
								string ext = ( random == 0 ?
											string.Empty : ( "_" + random ) );
								string weaponNum = string.Empty;
								
								if( m_Actor.m_characterType == Global.CharIndex.Swordman )
								{
									Sword sword = ( Sword )m_Actor.GetEquip( Actor.EquipEnum.Weapon );
									if( sword )
									{
										weaponNum = ( sword.m_type == Sword.Type.Sword ?
														string.Empty : ( string.Empty + ( int )sword.m_type ) );
									}
								}
								else if( m_Actor.m_characterType == Global.CharIndex.Gunner )
								{
									Gun gun = ( Gun )m_Actor.GetEquip( Actor.EquipEnum.Weapon );
									if( ( gun is Shotgun ) || ( gun is MultiShotGun ) )
									{
										weaponNum = "1";
									}
								}
								
								attackAnimName = Global.Animation_Attack + weaponNum + ext;
								attackEndAnimName = Global.Animation_Attack_End + weaponNum + ext;
							}
						}
							
						Animation baseAnim = AnimationManager.GetBaseAnim( transform );
						// A missing or empty name, or a clip that does not exist, falls back to
						// the plain attack clips, so the indexing below always finds a clip.
						if( attackAnimName == null || attackAnimName == string.Empty ||
							baseAnim[attackAnimName] == null )
						{
							attackAnimName = Global.Animation_Attack;
						}
						if( attackEndAnimName == null || attackEndAnimName == string.Empty ||
							baseAnim[attackEndAnimName] == null )
						{
							attackEndAnimName = Global.Animation_Attack_End;
						}
						
						m_currentAttackAnim = attackAnimName;
						m_currentAttackEndAnim = attackEndAnimName;
						
						float attackAnimationSpeed = 1.0f;
						
						//attack speed correctiong
						GameObject authoritySSSource = null;
						float[] bc = new float[Global.CARE_PARAM_NUM];
						// An attack-speed buff replaces the default speed of 1 with its first
						// parameter.
						if(m_Actor.BuffCare(Buff.BuffCareEnum.ATTACK_SPEED, ref authoritySSSource, ref bc)) {
							attackAnimationSpeed = bc[0];
						}
						
						// Gun attack has multi-anim issue now ( each shot will play a seperate anim ), so we don't have to
						// adjust the speed here for now.
						
						// Adjust the attack speed to match the attack tab perfectly.
						if( m_attackType == AttackType.Melee || m_attackType == AttackType.OneShot )
						{
							// Applies only to character types ordered before Gunner, and only when
							// ATTACK_TAB is nonzero, which avoids dividing by zero.
							if( m_Actor.m_characterType < Global.CharIndex.Gunner )
							{
								float attackTab = m_Actor.GetActorAttr( Attribute.AttributeEnum.ATTACK_TAB );
								if( attackTab != 0 )
								{
									float attackAnimTime = attackTab;
									
									attackAnimTime = baseAnim[attackAnimName].length + baseAnim[attackEndAnimName].length;
									// Scales the attack and end clips to fit the attack interval.
									// For example, clips of 0.6 s + 0.4 s with an interval of 0.5
									// give a factor of 2.0. Melee always applies this factor;
									// OneShot only applies it when it speeds the animation up.
									float attackAnimationSpeedFromAttackTab = attackAnimTime / attackTab;
									
									if( m_attackType == AttackType.Melee ||
										( m_attackType == AttackType.OneShot && attackAnimationSpeedFromAttackTab > 1.0f ) )
									{
										attackAnimationSpeed *= attackAnimationSpeedFromAttackTab;
									}
								}
							}
						}
						
						// animation control
						if( m_speed != Vector2.zero )
						{
							if( Global.IsNetWork )
							{
								if( networkView.isMine )
								{
									Event_AttackMoveAnimation( attackAnimName, attackEndAnimName, attackAnimationSpeed );
									
									if( m_eventState != EventState.EventAttackMove )
									{
										m_Actor.CallCharacterEventAttackMove( attackAnimName, attackEndAnimName, attackAnimationSpeed );
									}
									m_eventState = EventState.EventAttackMove;
								}
							}
							else
							{
								Event_AttackMoveAnimation( attackAnimName, attackEndAnimName, attackAnimationSpeed );
							}
				        }
				        else
				        {
				        	if( Global.IsNetWork )
							{
								if( networkView.isMine )
								{
									Event_AttackAnimation( attackAnimName, attackEndAnimName, attackAnimationSpeed );
									
									if( m_eventState != EventState.EventAttack )
									{
										m_Actor.CallCharacterEventAttack( attackAnimName, attackEndAnimName, attackAnimationSpeed );
									}
									m_eventState = EventState.EventAttack;
								}
							}
							else
							{
								Event_AttackAnimation( attackAnimName, attackEndAnimName, attackAnimationSpeed );
							}
				        }
				        
						// weapon speak
						weapon.SetTarget( target );
						weapon.SetDamage( m_Actor.GetActorAttr( Attribute.AttributeEnum.ATTACK_POW ) );
						weapon.PrepareObjectsAttacked( target );
						weapon.PlayEffect( attackAnimName, attackAnimationSpeed );
						// The weapon's attack time is the clip length divided by the speed. For
						// example, a 1.0 s clip at speed 2 gives 0.5 s.
						weapon.SetAttackTime( AnimationManager.GetLength( transform, attackAnimName ) / attackAnimationSpeed );
						
						if( weapon is Gun )
						{
							Gun gun = ( Gun )weapon;
							if( gun.m_hasFakeGun )
							{
								gun.AttackByEnergyOrb();
							}
						}
						
						PostAttack();
						
						m_Actor.PlaySound( weapon.m_attackAudio, 0.7f );
						m_Actor.ActorState = Actor.State.Attack;
					}
				}
				break;
				
				case AttackType.Continous_Buff:
				case AttackType.Continous_Attack:
				{
					float attackAnimationSpeed = 1.0f;
					
					//attack speed correctiong
					GameObject authoritySSSource = null;
					float[] bc = new float[Global.CARE_PARAM_NUM];
					if(m_Actor.BuffCare(Buff.BuffCareEnum.ATTACK_SPEED, ref authoritySSSource, ref bc)) {
						attackAnimationSpeed = bc[0];
					}
					
					// Continuous attacks start their looping animation only from idle, or after a
					// skill has finished. On later frames the loop keeps running.
					if( m_Actor.ActorState == Actor.State.Idle || m_needToReturnFromSkill ) {
						
						m_needToReturnFromSkill = false;
						
						// animation control
						AnimationManager.PlayAnimation( transform, Global.Animation_Attack_Prepare, attackAnimationSpeed );
						AnimationManager.PlayAnimation( transform, Global.Animation_Attack, true, WrapMode.Loop, attackAnimationSpeed );
						
						//weapon speak
						weapon.SetTarget( target );
						m_Actor.PlaySound( weapon.m_attackAudio, 0.7f );

					}
					m_Actor.ActorState = Actor.State.Attack;
						
					//check attack
					if(m_Actor.IsAttackCoolDown()) {
						weapon.SetTarget( target );
						weapon.SetDamage( m_Actor.GetActorAttr( Attribute.AttributeEnum.ATTACK_POW ) );
						PostAttack();
					} 
				}
				break;
				
			}
		}
		
	}
	
	/// <summary>
	/// Plays the attack and end clips additively over the running walk.
	/// </summary>
	public void Event_AttackMoveAnimation( string attack, string attackEnd, float normalSpeed )
	{
		if( m_Actor.IsDead() )
		{
			return;
		}
		
		SetAttackAnimWeight( attack, attackEnd, AnimationBlendMode.Additive );
		AnimationManager.PlayAnimation( transform, string.Empty, attack, normalSpeed );
		AnimationManager.PlayAnimation( transform, string.Empty, attackEnd, true, normalSpeed );
	}
	
	/// <summary>
	/// Plays the attack, then the end clip, then idle, all queued as normal blended clips.
	/// </summary>
	public void Event_AttackAnimation( string attack, string attackEnd, float normalSpeed )
	{
		if( m_Actor.IsDead() )
		{
			return;
		}
		
		SetAttackAnimWeight( attack, attackEnd, AnimationBlendMode.Blend );
		AnimationManager.PlayAnimation( transform, attack, normalSpeed );
		AnimationManager.PlayAnimation( transform, attackEnd, true, normalSpeed );
		AnimationManager.PlayAnimation( transform, Global.Animation_Idle, true, WrapMode.Loop );
	}

	/// <summary>
	/// Attack clips use layer 2 when additive, above the walk-bump layer 1, at half weight on both
	/// base and torso. Blend mode resets them to layer 0 with no weight.
	/// </summary>
	public void SetAttackAnimWeight( string attack, string attackEnd, AnimationBlendMode abm )
	{
		Animation baseanim = AnimationManager.GetBaseAnim( transform );
		Animation torsoanim = AnimationManager.GetTorsoAnim( transform );
		
		if( baseanim != null && torsoanim != null )
		{
			baseanim[attack].blendMode = abm;
			baseanim[attackEnd].blendMode = abm;
			
			torsoanim[attack].blendMode = abm;
			torsoanim[attackEnd].blendMode = abm;
			
			if( abm == AnimationBlendMode.Additive )
			{
				baseanim[attack].layer = 2;
				baseanim[attack].weight = 0.5f;
				
				baseanim[attackEnd].layer = 2;
				baseanim[attackEnd].weight = 0.5f;
				
				torsoanim[attack].layer = 2;
				torsoanim[attack].weight = 0.5f;
				
				torsoanim[attackEnd].layer = 2;
				torsoanim[attackEnd].weight = 0.5f;
			}
			else
			{
				baseanim[attack].layer = 0;
				baseanim[attack].weight = 0.0f;
				
				baseanim[attackEnd].layer = 0;
				baseanim[attackEnd].weight = 0.0f;
				
				torsoanim[attack].layer = 0;
				torsoanim[attack].weight = 0.0f;
				
				torsoanim[attackEnd].layer = 0;
				torsoanim[attackEnd].weight = 0.0f;
			}
		}
	}
	
	/// <summary>
	/// Clears the additive walk-bump and the last attack clips recorded by UpdateAttack.
	/// </summary>
	public void CancellAllAnimWeight()
	{
		SetWalkBumpAnimWeight( Global.Animation_Walk_Bump, AnimationBlendMode.Blend );
		SetAttackAnimWeight( m_currentAttackAnim, m_currentAttackEndAnim, AnimationBlendMode.Blend );
	}
	
	/// <summary>
	/// The variant used by the previous attack. It starts at -1, before any attack has been made.
	/// </summary>
	private int m_lastAttackAnimSet = -1;
	
	/// <summary>
	/// Counts the consecutively named attack clips: Attack, Attack_1, Attack_2, and so on. For
	/// example, those three clips give 3. It stops at the first gap.
	/// </summary>
	private int GetAttackAnimationNum()
	{
		int attackAnimNum = 0;
		
		Animation baseanim = AnimationManager.GetBaseAnim( transform );
		string ext = ( attackAnimNum == 0 ? string.Empty : ( "_" + attackAnimNum ) );
		while( baseanim[Global.Animation_Attack + ext] != null )
		{
			attackAnimNum++;
			ext = ( "_" + attackAnimNum );
		}
		
		return attackAnimNum;
	}
	
	/// <summary>
	/// For n above 2, it collects the indices other than exception and picks from the first n-1 of
	/// them. For example, n=4 with exception 2 gives {0,1,3}. With n of 2 or less, any index can be
	/// returned, including a repeat.
	/// </summary>
	private int GetRandomValueWithException( int n, int exception )
	{
		int result = 0;
		if( n > 2 )
		{
			int[] except = new int[n];
			int except_n = 0;
			for( int i = 0; i < n; i++ )
			{
				if( i == exception )
					continue;
				except[except_n++] = i;
			}
			
			result = except[Random.Range( 0, n - 1 )];
		}
		else
		{
			result = Random.Range( 0, n );
		}
		
		return result;
	}
	
	/// <summary>
	/// The link effect is parented to this object, and it is also destroyed here explicitly.
	/// </summary>
	public override void Destroy()
	{
		base.Destroy();
		
    	if( m_connectEffect )
		{
    		GameObject.Destroy(m_connectEffect);
		}
	}
	
	public override void Die() {
		// Online, only the owner opens the death UI, pushes its final time and combo, and asks for
		// the revive button.
		if( Global.IsNetWork )
		{
			if( networkView && networkView.isMine )
			{
				EndlessLevelActionWhenDie();
				SyncMiscMine();
				
				NetworkLevelLoad.ACTIVE.CallShowReviveButton();
			}
		}
		else
		{
			EndlessLevelActionWhenDie();
		}

		// Additive layers are cleared before the base death logic runs.
		CancellAllAnimWeight();
		base.Die();
		
		if( LevelInfo.Active )
		{
			// Removing the character from both level lists stops other characters from linking to
			// it. Removing from both keeps the lists aligned by index.
			LevelInfo.Active.m_currentCharObjects.Remove( gameObject );
			LevelInfo.Active.m_currentCharActors.Remove( m_Actor );
		}
	}
	
	/// <summary>
	/// Skills and items are disabled in any level. The revive menu opens only in an endless level
	/// that has one set.
	/// </summary>
	private void EndlessLevelActionWhenDie()
	{
		if( UIGameManager.Active )
		{
			UIGameManager.Active.DisableAllSkillAndItem();
		}
		
		if( EndlessLevel.Active && UIGameManager.Active && UIGameManager.Active.m_reviveMenu )
		{
			UIGameManager.Active.StartReviveMenu();
		}
	}
	
	/// <summary>
	/// Formats seconds as "HH : MM : SS", with hours capped at 99. For example, 3725 seconds gives
	/// "01 : 02 : 05".
	/// </summary>
	private string GetTimeString( float timeInSecond )
	{
		int secondsPlayed = ( int )timeInSecond;
		int hour = secondsPlayed / ( 60 * 60 );
	    int min = ( secondsPlayed % ( 60 * 60 ) ) / 60;
	    int sec = secondsPlayed % 60;
		
		string hourStr  = ( hour > 99 ) ? "99" : ( ( hour < 10 ) ? ( "0" + hour ) : ( "" + hour ) );
		string minStr   = ( min < 10 ) ? ( "0" + min ) : ( "" + min );
		string secStr   = ( sec < 10 ) ? ( "0" + sec ) : ( "" + sec );
		return hourStr + " : " + minStr + " : " + secStr;
	}
	
	private bool m_isConnected;
	private GameObject m_connectEffect;
	private Animation m_connectAnim;
	
	private float	m_loseTargetTimer;
	
	private float	m_lastMoveAnimSpeed;
	
	void LateUpdate()
	{
		UpdateFocusCharacter();
	}
	
	private void UpdateFocusCharacter()
	{
	}
	
	public override float GetBasicMaxExp(int level) {
		
		return 0;
	}
	
	/// <summary>
	/// Looks up max HP for this character type and level in the data table, returning 0 when there
	/// is no row.
	/// </summary>
	public override float GetBasicMaxHp(int level) {
		
		CharacterData data = DataTables.GetCharacterData(m_Actor.m_characterType, level);
		if(data!=null)
			return data.m_hp;
		return 0;
	}
	
	/// <summary>
	/// Each handler below runs on the receiving machine, where networkView.isMine is false. The
	/// setter therefore stores the value in the sender's slot.
	/// </summary>
	[RPC]
	protected void	RPC_EventCallEnemyKilledNumber( int number ) {
		Endless_EnemyKilledNumber = number;
	}
	
	[RPC]
	protected void	RPC_EventCallBossKilledNumber( int number ) {
		Endless_BossKilledNumber = number;
	}
	
	// Time
	[RPC]
	protected void	RPC_EventCallTimeString( int timestr ) {
		Endless_Time = timestr;
	}
	
	[RPC]
	protected void	RPC_EventCallBestCombo( int combo ) {
		Endless_BestCombo = combo;
	}
	
	[RPC]
	protected void 	RPC_EventCallPerfectWave( int number ) {
		Endless_PerfectWave = number;
	}
	
	[RPC]
	protected void	RPC_EventCallWave( int number ) {
		Endless_Wave = number;
	}
	
	[RPC]
	protected void	RPC_EventCallMissionCollectMoney( int number ) {
		Mission_collectMoney = number;
	}
	
	[RPC]
	protected void  RPC_EventCallMissionPerfect( bool value ) {
		Mission_Perfect = value;
	}
	
	[RPC]
	protected void	RPC_EventCallMissionBestComboNum( int number ) {
		Mission_BestCombo = number;
	}
}
