/*
 * Awake finds every child by a fixed path and sizes the player rows by mode: one offline, two
 * online. Activate fills all texts, credits the rewards to the player data and records a won
 * mission, then restarts the reveal from ShowTitle. Each UpdateLevelEnd call runs at most one
 * reveal step once the inherited wait is over, then moves on by one state until it reaches Wait.
 * From Wait it only mirrors both players' choices online and lets the server reload. Joystick key
 * A sends the highlighted button's method name to this object.
 */
using UnityEngine;

/// <summary>
/// 任务关卡的结算面板：依次显示标题（任务完成/失败）、每个玩家收集的金币、最高连击和是否完美，
/// 然后显示奖励（收集的金币、宝石，任务完成时加上任务表的奖励）与“重来”“退出”按钮。任务完成时记录到
/// 玩家数据中，拾到的图纸归玩家所有。
/// 联网时两人都选择重来后由服务器重新载入任务。
/// 与无尽模式的结算面板 EndlessLevelEnd 相同的部分从它继承：重来/退出标志、计时、Start（先隐藏面板）和“退出”。
/// </summary>
public class MissionLevelEnd : EndlessLevelEnd
{
	/// <summary>
	/// This hides the base EndState. The order matters: UpdateLevelEnd moves on by adding one, and
	/// it maps ShowMoney, ShowCombo and ShowPerfect onto Category by their offset from ShowMoney.
	/// </summary>
	public new enum EndState
	{
		ShowTitle,
		ShowCategory,
		ShowMoney,
		ShowCombo,
		ShowPerfect,
		ShowRewards,
		ShowButtons,
		Wait,
	};
	/// <summary>
	/// Length counts the categories and sizes m_itemName and the second dimension of m_itemText.
	/// Money, Combo and Perfect must stay in the same order as ShowMoney, ShowCombo and
	/// ShowPerfect.
	/// </summary>
	public new enum Category
	{
		Money,
		Combo,
		Perfect,
		Length,
	};

	GameObject m_bgPanel;
	GameObject m_items;
	GameObject[] m_player;
	SpriteText[] m_playerName;
	SpriteText[] m_itemName = new SpriteText[(int)Category.Length];
	SpriteText[,] m_itemText;

	GameObject m_title;
	SpriteText m_titleText;
	UIPanel m_titlePanel;

	GameObject m_restartButton;
	/// <summary>
	/// Index 0 is the server's player and index 1 the client's, as Restart uses them. Both flags
	/// exist even offline.
	/// </summary>
	GameObject[] m_restartFlag = new GameObject[2];
	SpriteText m_restartText;
	GameObject m_quitButton;
	GameObject[] m_quitFlag = new GameObject[2];
	SpriteText m_quitText;

	GameObject m_rewardObject;
	SpriteText m_rewardText;
	SpriteText m_coinNumberText;
	SpriteText m_gemNumberText;

	EndState m_waveEndState;
	/// <summary>
	/// Awake lowers this to 1 offline before it builds m_player, m_playerName and m_itemText, so
	/// every per-player loop covers only the rows that were looked up.
	/// </summary>
	int m_playerNum = 2;

	/// <summary>
	/// FindChild takes fixed child paths. If a child is renamed in the prefab, the lookup yields
	/// null and the following .gameObject or GetComponent call throws. Offline only Player1 is
	/// looked up.
	/// </summary>
	void Awake()
	{
		if (!Global.IsNetWork)
			m_playerNum = 1;

		m_title = transform.FindChild("Title_MissionCompleted").gameObject;
		m_titleText = m_title.GetComponent<SpriteText>();
		m_titlePanel = m_title.GetComponent<UIPanel>();

		m_bgPanel = transform.FindChild("BG").gameObject;
		m_items = transform.FindChild("Titles").gameObject;
		m_itemName[(int)Category.Money] = transform.FindChild("Titles/Text_Money").GetComponent<SpriteText>();
		m_itemName[(int)Category.Combo] = transform.FindChild("Titles/Text_BestCombo").GetComponent<SpriteText>();
		m_itemName[(int)Category.Perfect] = transform.FindChild("Titles/Text_Perfect").GetComponent<SpriteText>();

		m_player = new GameObject[m_playerNum];
		m_playerName = new SpriteText[m_playerNum];
		m_itemText = new SpriteText[m_playerNum, (int)Category.Length];
		for (int i = 0; i < m_playerNum; ++i)
		{
			string strPlayer = "Player" + (i + 1);
			m_player[i] = transform.FindChild(strPlayer).gameObject;
			m_playerName[i] = transform.FindChild(strPlayer + "/Name_Player").GetComponent<SpriteText>();
			m_itemText[i, (int)Category.Money] = transform.FindChild(strPlayer + "/Number_Money").GetComponent<SpriteText>();
			m_itemText[i, (int)Category.Combo] = transform.FindChild(strPlayer + "/Number_BestCombo").GetComponent<SpriteText>();
			m_itemText[i, (int)Category.Perfect] = transform.FindChild(strPlayer + "/Number_Perfect").GetComponent<SpriteText>();
		}

		m_restartButton = transform.FindChild("Button_Restart").gameObject;
		m_restartFlag[0] = transform.FindChild("Button_Restart/P1").gameObject;
		m_restartFlag[1] = transform.FindChild("Button_Restart/P2").gameObject;
		m_restartText = transform.FindChild("Button_Restart/Text").GetComponent<SpriteText>();

		m_quitButton = transform.FindChild("Button_Quit").gameObject;
		m_quitFlag[0] = transform.FindChild("Button_Quit/P1").gameObject;
		m_quitFlag[1] = transform.FindChild("Button_Quit/P2").gameObject;
		m_quitText = transform.FindChild("Button_Quit/Text").GetComponent<SpriteText>();

		m_rewardObject = transform.FindChild("Reward").gameObject;
		m_rewardText = m_rewardObject.transform.FindChild("Text_Reward").GetComponent<SpriteText>();
		m_coinNumberText = m_rewardObject.transform.FindChild("Icon_Money/Text").GetComponent<SpriteText>();
		m_gemNumberText = m_rewardObject.transform.FindChild("Icon_Rocks/Text").GetComponent<SpriteText>();
	}

	/// <summary>
	/// Nothing is shown here; UpdateLevelEnd reveals each part later. Gold and gems are added to
	/// the player data inside this call.
	/// </summary>
	public void Activate(bool result)
	{
		MissionLevel level = MissionLevel.Active;
		if (level && level.m_disconnectUiObject)
			level.m_disconnectUiObject.SetActiveRecursively(false);
		TextDataEnum language = UICharacterSelect.LanguageType;

		// Without an active MissionLevel the mission index chosen in the shop is used. The title
		// shows it one-based, so index 0 reads as 1.
		int missionId = level ? level.m_missionId : UIShop.SELECT_MISSION_INDEX;
		m_titleText.Text = DataTables.GetTextDataByID(422, language) + (missionId + 1) + " " + DataTables.GetTextDataByID(result ? 262 : 263, language);
		m_itemName[(int)Category.Money].Text = DataTables.GetTextDataByID(128, language);
		m_itemName[(int)Category.Combo].Text = DataTables.GetTextDataByID(241, language);
		m_itemName[(int)Category.Perfect].Text = DataTables.GetTextDataByID(298, language);
		// 单机时本机角色的最高连击就是本关的最高连击（联网时各自的角色在 CharacterAi.SyncMissionData 里取得并由 RPC 同步给对方）
		if (!Global.IsNetWork && level && LevelInfo.Active)
		{
			GameObject character = LevelInfo.Active.m_charObject[(int)UICharacterSelect.SelectCharacterType];
			if (character)
				character.GetComponent<CharacterAi>().Mission_BestCombo = LevelInfo.GetCurLevelMaxCombos();
		}

		for (int i = 0; i < m_playerNum; ++i)
		{
			if (!Global.IsNetWork)
				m_playerName[i].Text = string.Empty;
			else
				m_playerName[i].Text = (i == 0) ? Global.NetworkPlay1Name : Global.NetworkPlay2Name;

			// Without a level the number texts keep whatever they held before.
			if (level)
			{
				m_itemText[i, (int)Category.Money].Text = string.Empty + level.m_collectedMoney[i];
				m_itemText[i, (int)Category.Combo].Text = string.Empty + level.m_comboNum[i];
				// Perfect shows "1" only for a won mission and a perfect player. A lost mission
				// always shows "0".
				m_itemText[i, (int)Category.Perfect].Text = (result && level.m_perfect[i]) ? "1" : "0";
			}
		}

		m_rewardText.Text = DataTables.GetTextDataByID(301, language);
		// Example: 120 gold and 3 gems gathered in the level, with a table reward of 500 on a win,
		// show and credit 620 gold and 3 gems.
		int coinNum = LevelInfo.GetGainGlod();
		int gemNum = LevelInfo.GetGemGain();
		// 任务完成：加上任务表（MissionWaveData）的奖励，拾到的图纸归玩家所有
		if (result)
		{
			// The wave table is read one-based (missionId + 1). A missing row adds no coins, but
			// the win still counts.
			WaveData data = DataTables.GetMissionWaveData(missionId + 1);
			if (data != null)
				coinNum += data.m_GainMoney;
			if (level && level.BulePrintName != string.Empty)
				LevelInfo.AddBlueprint(level.BulePrintName);
		}
		m_coinNumberText.Text = string.Empty + coinNum;
		m_gemNumberText.Text = string.Empty + gemNum;
		DataCache.CurrentPlayerInfo.AddGold(coinNum);
		DataCache.CurrentPlayerInfo.AddSilicon(gemNum);

		if (result)
		{
			// Only a win records the mission for the selected character. A loss still credits the
			// gathered coins and gems.
			DataCache.CurrentPlayerInfo.SetMissionStatus(UICharacterSelect.SelectCharacterType, missionId);
		}

		m_restartText.Text = DataTables.GetTextDataByID(302, language);
		m_quitText.Text = DataTables.GetTextDataByID(303, language);

		// A zero wait lets the title step run as soon as the inherited wait check passes.
		m_waveEndState = EndState.ShowTitle;
		SetWaveEndWaitTime(0.0f);
	}

	public new void UpdateLevelEnd()
	{
		// canGetKeyA is set by InitShowRestartQuitButtonParams and cleared by offline Restart. The
		// button's method name reaches Restart here or the inherited Quit.
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn && canGetKeyA && InputAdapter.GetKeyA() && JoystickCtrl.Active.curButton != null)
		{
			base.SendMessage(JoystickCtrl.Active.curButton.method, JoystickCtrl.Active.curButton.args, SendMessageOptions.DontRequireReceiver);
		}

		UpdateWaveEndWaitTime();
		if (m_waveEndState != EndState.Wait && CheckWaveEndWaitOk())
		{
			switch (m_waveEndState)
			{
				case EndState.ShowTitle:
					if (UIGameManager.Active && UIGameManager.Active.WaveFinishedMusic)
						AudioManager.PlayMusicOneShot(LevelInfo.Active.GetAudioSource(), UIGameManager.Active.WaveFinishedMusic);
					m_title.SetActiveRecursively(true);
					m_titlePanel.BringIn();
					SetWaveEndWaitTime(1.0f);
					break;

				case EndState.ShowCategory:
					m_bgPanel.SetActiveRecursively(true);
					for (int i = 0; i < m_playerNum; ++i)
					{
						m_player[i].active = true;
						m_playerName[i].gameObject.active = true;
					}
					m_items.SetActiveRecursively(true);
					SetWaveEndWaitTime(1.0f);
					break;

				case EndState.ShowMoney:
				case EndState.ShowCombo:
				case EndState.ShowPerfect:
					for (int i = 0; i < m_playerNum; ++i)
					{
						// Offset example: ShowMoney maps to Money (0), ShowCombo to Combo (1) and
						// ShowPerfect to Perfect (2), for every player row.
						m_itemText[i, (int)m_waveEndState - (int)EndState.ShowMoney].gameObject.active = true;
					}
					SetWaveEndWaitTime(0.5f);
					break;

				case EndState.ShowRewards:
					m_rewardObject.SetActiveRecursively(true);
					SetWaveEndWaitTime(1.0f);
					break;

				// No wait is set here, so the increment below brings the state to Wait on this
				// same call. The flags start hidden so online choices begin blank.
				case EndState.ShowButtons:
					m_restartButton.SetActiveRecursively(true);
					m_quitButton.SetActiveRecursively(true);
					for (int i = 0; i < 2; ++i)
					{
						m_restartFlag[i].active = false;
						m_quitFlag[i].active = false;
					}
					if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
						Invoke("InitShowRestartQuitButtonParams", 0.1f);
					break;
			}
			// Example: ShowButtons (6) becomes Wait (7), after which the switch no longer runs.
			m_waveEndState = m_waveEndState + 1;
		}

		// 联网时显示双方的选择，都选重来时由服务器重新载入任务
		if (Global.IsNetWork && m_waveEndState == EndState.Wait)
		{
			// The flags are rewritten on each call from the inherited m_restartReady and
			// m_quitAlready, so they follow the latest choices.
			for (int i = 0; i < 2; ++i)
			{
				m_restartFlag[i].active = m_restartReady[i];
				m_quitFlag[i].active = m_quitAlready[i];
			}

			// Only the server reloads. Both flags are cleared first so the next call cannot ask
			// for a second load before the scene changes.
			if (m_restartReady[0] && m_restartReady[1] && Network.isServer && NetworkLevelLoad.ACTIVE)
			{
				m_restartReady[0] = m_restartReady[1] = false;
				NetworkLevelLoad.ACTIVE.OnStartLoadMissionNetWorkGame(UIShop.SELECT_MISSION_INDEX);
			}
		}
	}

	/// <summary>
	/// The group is rebuilt from the buttons that are active, and the first one is selected, which
	/// is Restart when both are shown. Key A is enabled only at the end, so no press can dispatch
	/// before a button is selected.
	/// </summary>
	private void InitShowRestartQuitButtonParams()
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
			if (m_restartButton.activeInHierarchy)
				JoystickCtrl.Active.AddToButtonGroup(m_restartButton, "Restart", null, JoystickCtrl.Active.menuBG);
			if (m_quitButton.activeInHierarchy)
				JoystickCtrl.Active.AddToButtonGroup(m_quitButton, "Quit", null, JoystickCtrl.Active.menuBG);

			JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);
			JoystickCtrl.Active.curButton = (JoystickCtrl.Active.menuBG.Count > 0) ? (ButtonParams)JoystickCtrl.Active.menuBG[0] : null;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
			JoystickCtrl.Active.ShowArrow();

			canGetKeyA = true;
		}
	}

	// 单机时重新载入本任务（“退出”用 EndlessLevelEnd 的 Quit）
	void Restart()
	{
		// Online, a restart is only requested while neither player has chosen quit. The index is 0
		// on the server and 1 on the client, the same as the flag arrays.
		if (Global.IsNetWork)
		{
			if (!m_quitAlready[0] && !m_quitAlready[1] && NetworkLevelLoad.ACTIVE)
			{
				NetworkLevelLoad.ACTIVE.CallReadyToRestart(Network.isServer ? 0 : 1);
			}
		}
		else
		{
			// Offline the joystick state is cleared before the scene loads, so no further A press
			// reaches this panel.
			if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
			{
				canGetKeyA = false;
				JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
				JoystickCtrl.Active.curButton = null;
				JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
				JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
				JoystickCtrl.Active.HideArrow();
			}
			Global.LoadScene(Global.Scene3Array[UIShop.SELECT_MISSION_INDEX]);
		}
	}
}
