/*
 * Update does nothing once the wave has ended. While an end is pending it only counts down the
 * delay. Otherwise it checks only offline or on the server, and only after the level is created
 * and unpaused, for a loss first and then a win. End sets the result once, and later calls are
 * ignored. EndWave stores the result in Global.isJustWin, notifies the network loader for missions
 * online and starts the UI settlement.
 */
using UnityEngine;

/// <summary>
/// 一波的结束控制：
/// 胜利 —— 场景中所有刷怪点都已关闭（怪物全部刷完并被消灭）；
/// 失败 —— 所有主角都死了：弹出续命菜单，放弃续命时 UIRevive 调用 End(false)；续命成功后
///         UIRevive 调用 ResetLoseMissions 重新检查失败条件。没有续命菜单时、联网时（同 EndlessLevel，
///         两人都死了由服务器结束）直接失败。
/// 结束前有一段延时（IsEnding 期间进度条闪烁），然后由 UIGameManager.StartWaveEnd 结算这一波。
/// </summary>
public class MissionManager : MonoBehaviour
{
	public static MissionManager Active = null;

	public float m_endDelay = 2.0f;		// 达成胜负条件后到结算的延时

	/// <summary>
	/// Both outcomes set this. While it is true the win check is skipped, so a wave that has
	/// already been lost cannot also be won.
	/// </summary>
	[HideInInspector]
	public bool IsEnding = false;		// 已达成胜负条件，等待结算

	private bool m_loseReported = false;	// 已经因主角全部死亡而弹出续命菜单
	private bool m_endPending = false;
	private bool m_ended = false;
	private bool m_win;
	private float m_endTimer;
	private Spawner[] m_spawners;

	void Awake()
	{
		Active = this;
	}

	void Start()
	{
		GameObject[] objects = GameObject.FindGameObjectsWithTag(Global.SPAWNER_TAG);
		m_spawners = new Spawner[objects.Length];
		for (int i = 0; i < objects.Length; i++)
		{
			m_spawners[i] = objects[i].GetComponent<Spawner>();
		}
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
		if (m_ended)
		{
			return;
		}

		// The countdown is checked before the pause and client guards, so it runs even while
		// paused.
		if (m_endPending)
		{
			m_endTimer -= Time.deltaTime;
			if (m_endTimer <= 0)
			{
				EndWave();
			}
			return;
		}

		if (LevelInfo.GAME_PAUSE || LevelInfo.Active == null || !LevelInfo.m_createDone)
		{
			return;
		}

		if (Global.IsNetWork && !Network.isServer)
		{
			return;
		}

		// m_loseReported stops the revive menu from reopening every frame until ResetLoseMissions
		// clears it.
		if (!m_loseReported && IsAllPlayersDead())
		{
			m_loseReported = true;
			IsEnding = true;
			if (!Global.IsNetWork && UIGameManager.Active && UIGameManager.Active.m_reviveMenu)
			{
				UIGameManager.Active.StartReviveMenu();
			}
			else
			{
				End(false, m_endDelay);
			}
		}
		else if (!IsEnding && IsAllSpawnersClosed())
		{
			End(true, m_endDelay);
		}
	}

	public void End(bool win, float delay)
	{
		if (m_endPending || m_ended)
		{
			return;
		}

		IsEnding = true;
		m_endPending = true;
		m_win = win;
		m_endTimer = delay;
	}

	/// <summary>
	/// This clears only the loss latch, so the next Update checks for dead players again.
	/// </summary>
	public void ResetLoseMissions()
	{
		m_loseReported = false;
	}

	void EndWave()
	{
		m_endPending = false;
		m_ended = true;
		Global.isJustWin = m_win;

		if (Global.IsNetWork && MissionLevel.Active && NetworkLevelLoad.ACTIVE)
		{
			NetworkLevelLoad.ACTIVE.OnMissionWaveEnd(m_win);
		}

		if (UIGameManager.Active)
		{
			UIGameManager.Active.StartWaveEnd(m_win);
		}
	}

	// 场景中有主角且全部死亡（无尽模式 EndlessLevel 也用它）
	public static bool IsAllPlayersDead()
	{
		bool hasPlayer = false;
		foreach (GameObject go in GameObject.FindGameObjectsWithTag(Global.CHARACTER_TAG))
		{
			Actor actor = go.GetComponent<Actor>();
			if (actor && go.GetComponent<CharacterAi>())
			{
				hasPlayer = true;
				if (!actor.IsDead())
				{
					return false;
				}
			}
		}
		return hasPlayer;
	}

	bool IsAllSpawnersClosed()
	{
		// With no spawners in the scene, this check never reports a win.
		if (m_spawners.Length == 0)
		{
			return false;
		}

		foreach (Spawner spawner in m_spawners)
		{
			if (spawner && spawner.State != Spawner.SpawnerState.Close)
			{
				return false;
			}
		}
		// Destroyed (null) spawners are skipped. Any enemy still alive keeps the wave open.
		return LevelInfo.Active.m_currentEnemyObjects.Count == 0;
	}
}
