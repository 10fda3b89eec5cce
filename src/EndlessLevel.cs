/*
 * Runs the endless mode from Update. It waits until the network reports enough players ready,
 * spawns the first wave on the host, and then watches for two events. When all players are dead it
 * sets IsWaveEnd, and StartWaveEnd runs right away if this is the network server or, offline, if
 * there is no revive menu. Otherwise the host waits until every Spawner under the current wave
 * object has closed, then calls WaveClear, which raises CurrentWave and schedules SpawnWave after
 * m_waveInterval. The score, rank and reward helpers read the per-player arrays indexed by
 * PlayerIndex.
 */
using UnityEngine;

/// <summary>
/// 无尽模式关卡：一波接一波地刷怪（m_waveSpawners 依次循环，循环一轮后换成进阶怪物；每波的怪物数
/// 随波数增加，不超过所选难度的上限），记录每个玩家的波数、用时、杀敌、连击和完美波数，主角全部死亡
/// 且不续命时结束（单机时按难度记下最高分和最高波数），由 EndlessLevelEnd 显示分数、评价和奖励。
/// 联网时由服务器刷怪并同步给客户端。
/// </summary>
public class EndlessLevel : MonoBehaviour
{
	public static EndlessLevel Active = null;
	public enum PlayerIndex
	{
		P1,
		P2,
	};

	public static int POWER_MAX_LEVEL = MissionLevel.POWER_MAX_LEVEL;
	public static float[] PowerIncreaseTime = MissionLevel.PowerIncreaseTime;
	public static float[] PowerDecreaseTime = MissionLevel.PowerDecreaseTime;
	/// <summary>
	/// Filled from Resources in Awake only for network games; offline the entries stay null.
	/// </summary>
	[HideInInspector]
	public GameObject[] m_buffPrefabs = new GameObject[POWER_MAX_LEVEL];

	public GameObject[] m_waveSpawners;				// 每一波的刷怪点组（子物体是 Spawner）
	public float m_waveInterval = 3.0f;				// 两波之间的间隔
	public int m_baseMoneyDrop = 5;					// 怪物掉落金币的基数（乘以波数）
	public int m_coinPerWave = 50;					// 结算时每过一波奖励的金币
	/// <summary>
	/// The thresholds must be in descending order, because GetRank walks them until the score
	/// reaches one. RankName has one more entry, used for scores below every threshold.
	/// </summary>
	public int[] m_rankScore = new int[] { 100000, 50000, 20000, 5000 };	// 评价 S、A、B、C 的分数线
	public static string[] RankName = new string[] { "S", "A", "B", "C", "D" };
	/// <summary>
	/// Indexed by the selected difficulty, so that level has to be between 0 and 4.
	/// </summary>
	public static int[] MaxEnemyNumber = new int[] { 5, 40, 50, 81, 100 };	// 每波最多的怪物数，按难度（商店的 SingleDiffLeve / MultiDiffLeve）

	[HideInInspector]
	public GameObject m_currentSpawner;
	[HideInInspector]
	public int CurrentWave = 1;
	[HideInInspector]
	public bool IsWaveEnd = false;					// 主角全部死亡，等待续命或结束

	/// <summary>
	/// Index 0 belongs to P1 and index 1 to P2 in each of these arrays.
	/// </summary>
	[HideInInspector]
	public int[] m_wave = new int[2];
	[HideInInspector]
	public int[] m_time = new int[2];
	[HideInInspector]
	public int[] m_enemyKilledNumber = new int[2];
	[HideInInspector]
	public int[] m_bossKilledNumber = new int[2];
	[HideInInspector]
	public int[] m_bestCombo = new int[2];
	[HideInInspector]
	public int[] m_perfectWave = new int[2];

	public bool m_isDisconect = false;
	public GameObject m_disconnectUiPrefab;
	[HideInInspector]
	public GameObject m_disconnectUiObject;
	public GameObject m_connectEffectPrefab;

	public bool canGetKeyA = false;
	private bool m_isReady;
	private bool m_waitNextWave;
	private bool m_ended;

	void Awake()
	{
		if (Global.IsNetWork)
		{
			for (int i = 0; i < POWER_MAX_LEVEL; ++i)
			{
				m_buffPrefabs[i] = Resources.Load("Buff/" + MissionLevel.PowerBuff[i], typeof(GameObject)) as GameObject;
			}
		}

		Active = this;
	}

	void OnDestroy()
	{
		if (Active == this)
		{
			Active = null;
		}
	}

	void Update()
	{
		// Pressing the joystick A key while the disconnect prompt is armed ends the game the same
		// way the prompt's button does.
		if (JoystickCtrl.Active && canGetKeyA && JoystickCtrl.Active.TurnOn && InputAdapter.GetKeyA())
		{
			canGetKeyA = false;
			ShowDisconnectJoystick();
		}

		// The host is either an offline game or the network server; only the host spawns waves and
		// clears them.
		bool isHost = !Global.IsNetWork || Network.isServer;
		if (!m_isReady)
		{
			if (Global.IsNetWork && !Global.IsReadyPlayerNumEnough())
			{
				return;
			}
			m_isReady = true;
			if (isHost)
			{
				SpawnWave();
			}
			return;
		}

		// Once m_ended is set, all wave logic stops for good.
		if (m_ended || LevelInfo.GAME_PAUSE || !LevelInfo.m_createDone)
		{
			return;
		}

		if (!IsWaveEnd && MissionManager.IsAllPlayersDead())
		{
			// IsWaveEnd is set in every case, which also keeps WaveClear from running while the
			// players are down.
			IsWaveEnd = true;
			// 单机时由续命菜单决定是否结束；联网时两人都死了由服务器结束
			if (Global.IsNetWork ? Network.isServer : (UIGameManager.Active == null || UIGameManager.Active.m_reviveMenu == null))
			{
				StartWaveEnd();
			}
		}
		else if (isHost && !IsWaveEnd && !m_waitNextWave && IsWaveSpawnersClosed())
		{
			WaveClear();
		}
	}

	// 刷出当前波的怪物
	void SpawnWave()
	{
		// The previous wave's spawner group is destroyed before the next one is created.
		if (m_currentSpawner)
		{
			Destroy(m_currentSpawner);
		}
		if (m_waveSpawners != null && m_waveSpawners.Length > 0)
		{
			// Groups are used in a cycle: with 4 groups, wave 5 uses the first group again, and
			// from then on UsingAdvancedEnemy returns true.
			m_currentSpawner = Instantiate(m_waveSpawners[(CurrentWave - 1) % m_waveSpawners.Length]) as GameObject;
			LimitEnemyNumber();
		}
		m_waitNextWave = false;

		if (UIGameManager.Active)
		{
			UIGameManager.Active.ResetEndlessEnemyNum();
		}
	}

	// 每波的怪物随波数增加（刷怪点的怪物数乘以波数），总数不超过难度的上限
	void LimitEnemyNumber()
	{
		// left is the remaining budget for the whole wave. Each count is scaled by the wave and
		// capped by what is left, so later spawners can get zero. Example: limit 40, wave 3, first
		// spawner counts {5, 10}: 15 is taken, then min(30, 25) = 25, which leaves 0 for every
		// spawner after it.
		int left = MaxEnemyNumber[Global.IsNetWork ? UIShop.MultiDiffLeve : UIShop.SingleDiffLeve];
		foreach (Spawner spawner in m_currentSpawner.GetComponentsInChildren<Spawner>())
		{
			int[] number = new int[spawner.m_enemyNumber.Length];
			for (int i = 0; i < number.Length; i++)
			{
				number[i] = Mathf.Min(spawner.m_enemyNumber[i] * CurrentWave, left);
				left -= number[i];
			}
			// The scaled array replaces the one on the instantiated copy only, so the prefab keeps
			// its unscaled counts for the next cycle.
			spawner.m_enemyNumber = number;
		}
	}

	bool IsWaveSpawnersClosed()
	{
		// False when there is no group or the group has no spawners, so an empty group never
		// counts as cleared.
		if (m_currentSpawner == null)
		{
			return false;
		}
		Spawner[] spawners = m_currentSpawner.GetComponentsInChildren<Spawner>();
		foreach (Spawner spawner in spawners)
		{
			if (spawner.State != Spawner.SpawnerState.Close)
			{
				return false;
			}
		}
		return spawners.Length > 0;
	}

	/// <summary>
	/// 当前波被清空：记录本机玩家的波数与完美波数，开始下一波（联网时服务器同步给客户端）
	/// </summary>
	public void WaveClear()
	{
		foreach (GameObject go in GameObject.FindGameObjectsWithTag(Global.CHARACTER_TAG))
		{
			CharacterAi ai = go.GetComponent<CharacterAi>();
			// Only characters without CharacterAi are skipped offline; in network play the other
			// player's character is skipped too, so each machine records only its own player.
			if (ai == null || (Global.IsNetWork && !go.networkView.isMine))
			{
				continue;
			}

			ai.Endless_Wave = CurrentWave;
			// A wave counts as perfect when m_isHurt stayed false the whole time. The flag is
			// reset here for the next wave.
			if (!ai.m_isHurt)
			{
				ai.Endless_PerfectWave = ai.Endless_PerfectWave + 1;
			}
			ai.m_isHurt = false;

			if (Global.IsNetWork)
			{
				go.networkView.RPC("RPC_EventCallWave", RPCMode.Others, ai.Endless_Wave);
				go.networkView.RPC("RPC_EventCallPerfectWave", RPCMode.Others, ai.Endless_PerfectWave);
			}
		}

		CurrentWave++;
		// This blocks Update from calling WaveClear again until SpawnWave clears the flag.
		m_waitNextWave = true;

		if (UIGameManager.Active)
		{
			UIGameManager.Active.InitWaveStart(CurrentWave);
		}

		// Only the host tells the network loader and schedules the next spawn.
		if (!Global.IsNetWork || Network.isServer)
		{
			if (Global.IsNetWork && NetworkLevelLoad.ACTIVE)
			{
				NetworkLevelLoad.ACTIVE.OnEndlessWaveClear();
			}
			Invoke("SpawnWave", m_waveInterval);
		}
	}

	public void StartWaveEnd()
	{
		// Death and a disconnect can both reach this method, so the guard makes the end happen
		// only once.
		if (m_ended)
		{
			return;
		}
		m_ended = true;
		IsWaveEnd = true;
		// Cancels a wave spawn that WaveClear may have scheduled.
		CancelInvoke("SpawnWave");

		// 单机：按难度记下最高分和最高波数（商店的难度面板显示）
		if (!Global.IsNetWork)
		{
			// Offline the high score and the wave come from P1's slot and are saved under the
			// current single-player difficulty.
			DataCache.CurrentPlayerInfo.SetEndlessHighScoreSingle(UIShop.SingleDiffLeve, CalculateScore(PlayerIndex.P1));
			DataCache.CurrentPlayerInfo.SetEndlessHighestWaveSingle(UIShop.SingleDiffLeve, m_wave[0]);
		}

		if (Global.IsNetWork && Network.isServer && NetworkLevelLoad.ACTIVE)
		{
			NetworkLevelLoad.ACTIVE.OnEndlessWaveEnd();
		}

		if (UIGameManager.Active)
		{
			UIGameManager.Active.StartWaveEnd(m_isDisconect);
		}
	}

	// 循环一轮之后使用进阶版的怪物
	public bool UsingAdvancedEnemy()
	{
		// True once the wave number is larger than the number of groups, which means from the
		// second cycle on.
		return m_waveSpawners != null && m_waveSpawners.Length > 0 && CurrentWave > m_waveSpawners.Length;
	}

	public int GetBaseMoneyDrop(float rate, float percentage)
	{
		// rate is the chance of any drop, from 0 to 1.
		if (Random.Range(0.0f, 1.0f) > rate)
		{
			return 0;
		}
		// The amount grows with the wave: base 5 at wave 4 with percentage 0.5 gives 10. A drop
		// that succeeds is never less than 1.
		int drop = (int)(m_baseMoneyDrop * CurrentWave * percentage);
		return (drop < 1) ? 1 : drop;
	}

	// Boss 掉落宝石，进阶 Boss 多掉一颗
	public int GetGemDrop(bool isBoss, bool isAdv, int level)
	{
		if (!isBoss)
		{
			return 0;
		}
		return isAdv ? 2 : 1;
	}

	public int GetCoinNumberReward()
	{
		// Only finished waves count: at wave 6 with 50 coins per wave the reward is 250.
		return (CurrentWave - 1) * m_coinPerWave;
	}

	public int CalculateScore(PlayerIndex index)
	{
		int i = (int)index;
		// Example: wave 10, 200 kills, 2 bosses, best combo 150 and 4 perfect waves gives 10000 +
		// 2000 + 1000 + 1500 + 4000 = 18500.
		return m_wave[i] * 1000 + m_enemyKilledNumber[i] * 10 + m_bossKilledNumber[i] * 500
			+ m_bestCombo[i] * 10 + m_perfectWave[i] * 1000;
	}

	public string GetRank(PlayerIndex index)
	{
		int score = CalculateScore(index);
		int rank = 0;
		// For 18500 the loop fails 100000, 50000 and 20000 and stops at 5000, index 3, which gives
		// "C". A score below 5000 runs off the end to index 4, which gives "D".
		while (rank < m_rankScore.Length && score < m_rankScore[rank])
		{
			rank++;
		}
		return RankName[rank];
	}

	public void GetCurrencyTypeNumber(ref Global.CurrencyType type, ref int num, bool isPartnerRevive)
	{
		// A revive always costs 20 Walnutrium. Reviving a partner costs a quarter of that, 5 by
		// integer division.
		type = Global.CurrencyType.Walnutrium;
		num = 20;
		if (isPartnerRevive)
		{
			num = num / 4;
		}
	}

	public void ShowDisconnect()
	{
		if (m_disconnectUiPrefab)
		{
			// A new prompt is created only if none exists or the old one is hidden.
			if (m_disconnectUiObject == null || !m_disconnectUiObject.active)
			{
				m_disconnectUiObject = Instantiate(m_disconnectUiPrefab) as GameObject;
				SpriteText disConnectText = m_disconnectUiObject.transform.FindChild("BG/Text").GetComponent<SpriteText>();
				disConnectText.Text = DataTables.GetTextDataByID(334, UICharacterSelect.LanguageType);
			}
			if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
			{
				// After 0.8 s the joystick navigation is pointed at the prompt.
				Invoke("InitShowDisconnectButtonParams", 0.8f);
			}
		}
	}

	void InitShowDisconnectButtonParams()
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
			GameObject yesButton = m_disconnectUiObject.transform.FindChild("Yes").gameObject;
			if (yesButton && yesButton.activeInHierarchy)
			{
				JoystickCtrl.Active.AddToButtonGroup(yesButton, "ShowDisconnectJoystick", null, JoystickCtrl.Active.menuBG);
			}
			JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);
			JoystickCtrl.Active.curButton = (JoystickCtrl.Active.menuBG.Count > 0) ? (ButtonParams)JoystickCtrl.Active.menuBG[0] : null;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
			JoystickCtrl.Active.ShowArrow();

			// The A key in Update is armed only after the button group is set up.
			canGetKeyA = true;
		}
	}

	void ShowDisconnectJoystick()
	{
		canGetKeyA = false;
		// The disconnect flag is set before StartWaveEnd, so the UI is told that the game ended by
		// disconnect.
		m_isDisconect = true;
		StartWaveEnd();
	}
}
