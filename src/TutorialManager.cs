/*
 * Drives the in-game tutorial steps one at a time and records each finished step in the player's
 * tutorial flags. StartTutorial filters out steps already done and, with an active joystick, the
 * touch-only steps, then StartTutorialSub shows a dialog and tells UIGameManager. Update runs a
 * read-time countdown: when it ends it adds a hand pointer or a dismiss hint, and for some steps
 * accepts a press to end them. While idle, Update also runs two delay timers armed by EndTutorial.
 * These timers chain the Switch step after Combo and hold back SelectEnemy after Skill.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	#region Tutorial Manager Variables
	/// <summary>
	/// Values index the player's m_tutorialStatus array, so they must stay in step with it.
	/// </summary>
	public enum TutorialIndex
	{
		Tutorial_Invalid				= -1,
		Tutorial_Move					= 0,
		Tutorial_Attack					= 1,
		Tutorial_Attacked				= 2,
		Tutorial_Skill					= 3,
		Tutorial_Combo					= 4,
		Tutorial_Switch					= 5,
		Tutorial_SelectEnemy			= 6,
		Tutorial_Step_Num
	}
	
	private TutorialIndex m_index			= TutorialIndex.Tutorial_Invalid;
	public TutorialIndex Index				{ get { return m_index; } set { m_index = value; } }

	public TextDataEnum LanguageType		= TextDataEnum.ENGLISH;

	public static TutorialManager Active	= null;

	private float m_actionTimer				= 0.0f;
	/// <summary>
	/// Delay before the Switch step starts on its own once Combo is done; armed by EndTutorial for
	/// Combo.
	/// </summary>
	private float m_switchTimer				= 0.0f;
	public float m_actionTime				= 1.5f;
	public float m_switchTime				= 6f;
	
	public GameObject m_dialog;
	private GameObject m_dialogObject;
	
	public GameObject m_dialogLow;
	private GameObject m_dialogObjectLow;
	
	public GameObject m_handJoystick;
	private GameObject m_handJoystickObject;
	
	public GameObject m_handSkill;
	private GameObject m_handSkillObject;

	public GameObject m_handCombo;
	private GameObject m_handComboObject;
	
	public GameObject m_handSwitch;
	private GameObject m_handSwitchObject;
	
	public GameObject m_handSelectEnemy;
	private GameObject m_handSelectEnemyObject;
	/// <summary>
	/// The enemy last passed to InitSelectEnmeyHand, handed back by GetSelectEnemy.
	/// </summary>
	private GameObject m_selectEnemy;
	
	public GameObject m_dialogDismiss = null;
	private GameObject m_dialogDismissObject = null;

	/// <summary>
	/// Cooldown after the Skill step; while it runs, m_CanSelectEnemy stays false and SelectEnemy
	/// cannot start.
	/// </summary>
	private float m_SelectEnemyTimer		= 0.0f;
	public float m_SelectEnemyTime			= 6f;

	private bool m_CanSelectEnemy			= true;

	/// <summary>
	/// One-shot guard for StartTutorialTest only.
	/// </summary>
	private bool hasDone					= false;
	#endregion

	// Initialization
	private void Start ()
	{
		LanguageType							= UICharacterSelect.LanguageType;
		
		Active									= this;
	}
	
	private void OnDestroy ()
	{
		Active									= null;
	}
	
	public bool IsActive ()
	{			
		return (Active.Index == TutorialIndex.Tutorial_Invalid) ? false : true;
	}

	public TutorialIndex GetActiveType ()
	{			
		return Active.Index;
	}
	
	public void StartTutorial (TutorialIndex ti)
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn && JoystickCtrl.Active.ExistJoystick())
		{
			// Move, Skill, Switch and SelectEnemy are skipped while a joystick is connected and
			// on; Attack, Attacked and Combo still run.
			if (ti == TutorialIndex.Tutorial_Move || ti == TutorialIndex.Tutorial_Skill || ti == TutorialIndex.Tutorial_Switch
				|| ti == TutorialIndex.Tutorial_SelectEnemy)
			{
				return;
			}
		}
		if (DataCache.CurrentPlayerInfo.m_tutorialStatus[(int)ti])
		{
			return;
		}

		StartTutorialSub(ti);
	}

	/// <summary>
	/// Same filters as StartTutorial, but it only reports instead of starting.
	/// </summary>
	public bool IsNeedTutorial(TutorialIndex ti)
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn && JoystickCtrl.Active.ExistJoystick())
		{
			if (ti == TutorialIndex.Tutorial_Move || ti == TutorialIndex.Tutorial_Skill || ti == TutorialIndex.Tutorial_Switch
				|| ti == TutorialIndex.Tutorial_SelectEnemy)
			{
				return false;
			}
		}
		
		if (DataCache.CurrentPlayerInfo.m_tutorialStatus[(int)ti])
		{
			return false;
		}

		return true;
	}

	public void InitSelectEnmeyHand(GameObject selectEnemy)
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn && JoystickCtrl.Active.ExistJoystick())
		{
			return;
		}

		// No hand is placed while a step is showing or during the SelectEnemy cooldown.
		if (IsActive() || (selectEnemy == null) || !m_CanSelectEnemy)
		{
			return;
		}

		if (m_handSelectEnemyObject == null)
		{
			m_handSelectEnemyObject = (GameObject)Instantiate(m_handSelectEnemy);
		}
		Vector3 pos				=  Camera.main.WorldToScreenPoint(selectEnemy.transform.position);
		// Screen y from WorldToScreenPoint counts up from the bottom; this turns it into a
		// distance from the top, then negates it. E.g. height 480 and y 100 gives 380, then -380.
		pos.y					= Screen.height - pos.y;
		pos.y					= -pos.y;
		EZScreenPlacement screenPos = (EZScreenPlacement)m_handSelectEnemyObject.transform.FindChild ("TutorialHandSelectEnmey").GetComponent (typeof(EZScreenPlacement));
		// Places the hand 70 pixels left of the enemy and keeps its existing depth.
		screenPos.PositionOnScreen((int)(pos.x - 70),(int)(pos.y), screenPos.screenPos.z);
		m_selectEnemy							= selectEnemy;
	}

	public GameObject GetSelectEnemy()
	{
		return m_selectEnemy;
	}

	/// <summary>
	/// Skips the done flags and joystick filter and can run only once per instance.
	/// </summary>
	public void StartTutorialTest (TutorialIndex ti)
	{
		if (hasDone)
		{
			return;
		}
		hasDone									= true;

		StartTutorialSub(ti);
	}

	public void StartTutorialSub (TutorialIndex ti)
	{
		if (IsActive())
		{
			return;
		}
		
		
		switch (ti)
		{
		case TutorialIndex.Tutorial_Move:
			EnableDialog(DataTables.GetTextDataByID(124,LanguageType),ti);
			break;
		case TutorialIndex.Tutorial_Attack:
			EnableDialog(DataTables.GetTextDataByID(139,LanguageType),ti);
			break;
		case TutorialIndex.Tutorial_Attacked:
			EnableDialog(DataTables.GetTextDataByID(141,LanguageType),ti);
			break;
		case TutorialIndex.Tutorial_Skill:
			EnableDialog(DataTables.GetTextDataByID(142,LanguageType),ti);
			break;
		case TutorialIndex.Tutorial_Combo:
			EnableDialog(DataTables.GetTextDataByID(178,LanguageType),ti);
			EnablePointer(m_handCombo,ref m_handComboObject);
			break;
		case TutorialIndex.Tutorial_Switch:
			EnableDialog(DataTables.GetTextDataByID(193,LanguageType),ti);
			break;
		case TutorialIndex.Tutorial_SelectEnemy:
			// Returns before Index and the timer are set, so the manager stays idle and the
			// request is simply lost.
			if (!m_CanSelectEnemy)
			{
				return;
			}

			EnableDialog(DataTables.GetTextDataByID(197,LanguageType),ti);
			break;
		}

		if (UIGameManager.Active)
		{
			UIGameManager.Active.ShowTutorial(ti);
		}

		m_actionTimer							= m_actionTime;
		Index									= ti;
	}
	
	public void EndTutorial (TutorialIndex ti)
	{
		// Input during the read time, or a call for a step that is not current, is ignored.
		if (Index != ti || m_actionTimer > 0.0f)
		{
			return;
		}
		
		// Stores the flag before Index is reset, since the index is read from Index.
		DataCache.CurrentPlayerInfo.SetTutorialStatus((int)Index,true);
		
		Index									= TutorialIndex.Tutorial_Invalid;
		
		DisableDialog();
		switch (ti)
		{
		case TutorialIndex.Tutorial_Move:
			DisablePointer(ref m_handJoystickObject);
			break;
		case TutorialIndex.Tutorial_Skill:
			DisablePointer(ref m_handSkillObject);
			// The cooldown starts only if SelectEnemy has not been completed yet.
			if (!DataCache.CurrentPlayerInfo.m_tutorialStatus[(int)TutorialIndex.Tutorial_SelectEnemy])
			{
				m_SelectEnemyTimer = m_SelectEnemyTime;
				m_CanSelectEnemy = false;
			}
			break;
		case TutorialIndex.Tutorial_Combo:
			DisabledialogDismiss();
			DisablePointer(ref m_handComboObject);
			if (!DataCache.CurrentPlayerInfo.m_tutorialStatus[(int)TutorialIndex.Tutorial_Switch])
			{
				m_switchTimer = m_switchTime;
			}
			break;
		case TutorialIndex.Tutorial_Attack:
		case TutorialIndex.Tutorial_Attacked:
			DisabledialogDismiss();
			break;
		case TutorialIndex.Tutorial_Switch:
			DisablePointer(ref m_handSwitchObject);
			break;
		case TutorialIndex.Tutorial_SelectEnemy:
			DisablePointer(ref m_handSelectEnemyObject);
			break;
		}
		if (UIGameManager.Active)
		{
			UIGameManager.Active.HideTutorial(ti);
		}
	}
	
	private void Update ()
	{
		if (!IsActive()) 
		{
			// Combo done and Switch still needed: count down to the automatic Switch step. The
			// timer starts at 0, so if Combo was already done when this instance started, Switch
			// starts on the first idle frame.
			if (!IsNeedTutorial(TutorialIndex.Tutorial_Combo) && (IsNeedTutorial(TutorialIndex.Tutorial_Switch)))
			{
				m_switchTimer -= Time.deltaTime;		// Switch继承登场教程
				if (m_switchTimer <= 0.0f)
				{
					m_switchTimer = 0.0f;
					StartTutorial(TutorialIndex.Tutorial_Switch);
				}
			}
			if(m_SelectEnemyTimer > 0.0f)
			{
				m_SelectEnemyTimer -= Time.deltaTime;
				// Strictly below zero, so the flag is only released after the cooldown has run
				// past its full length.
				if(m_SelectEnemyTimer < 0.0f)
				{
					m_CanSelectEnemy = true;
				}
			}
			return;
		}

		bool readDismissTutorial				= false;
		
		if (m_actionTimer > 0.0f)
		{
			m_actionTimer						-= Time.deltaTime;
			if (m_actionTimer <= 0.0f)
			{
				m_actionTimer					= 0.0f;
				
				readDismissTutorial				= true;
			}
		}
		
		switch (Index)
		{
		// Move, Skill, Switch and SelectEnemy are never ended here by a press; this method only
		// adds their pointer after the read time.
		case TutorialIndex.Tutorial_Move:
			if (readDismissTutorial)
			{
				if (UIGameManager.Active)
				{
					EnablePointer(m_handJoystick,ref m_handJoystickObject);
					UIGameManager.Active.EnableJoystick();
				}
				else
				{
					// With no game UI to enable the joystick, the step is ended at once instead of
					// waiting.
					EndTutorial(Index);
				}
			}
			break;
		case TutorialIndex.Tutorial_Attack:
		case TutorialIndex.Tutorial_Attacked:
		case TutorialIndex.Tutorial_Combo:
			if (readDismissTutorial)
			{
				EnableDialogDismiss(DataTables.GetTextDataByID(140,LanguageType));
			}
			
			// Timer is clamped to exactly 0 above, so this becomes true once the read time has
			// passed.
			if (m_actionTimer == 0.0f)
			{
				if (GameInput.OnPressed(0) || GameInput.OnPressed(1)
					|| (JoystickCtrl.Active && JoystickCtrl.Active.PressAnyKey()))
				{
					EndTutorial(Index);
				}
			}
			break;
		case TutorialIndex.Tutorial_Skill:
			if (readDismissTutorial)
			{
				EnablePointer(m_handSkill,ref m_handSkillObject);
				UIGameManager.Active.EnableSkillAfterTutorial();
			}
			break;
		case TutorialIndex.Tutorial_Switch:
			if (readDismissTutorial)
			{
				EnablePointer(m_handSwitch,ref m_handSwitchObject);
			}
			break;
		case TutorialIndex.Tutorial_SelectEnemy:
			if (readDismissTutorial)
			{
				EnablePointer(m_handSelectEnemy,ref m_handSelectEnemyObject);
			}
			break;
		}
	}
	
	public bool IsReadTimeOver()
	{
		if (m_actionTimer <= 0.0f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Both dialog instances are created hidden on first use. Move and Skill then use m_dialog, all
	/// other steps use m_dialogLow, and anything unlisted falls back to m_dialog.
	/// </summary>
	private void EnableDialog (string text, TutorialIndex ti)
	{

		if (m_dialog && m_dialogObject == null)
		{
			m_dialogObject						= (GameObject)Instantiate(m_dialog);
			m_dialogObject.SetActiveRecursively(false);
		}
		if (m_dialogLow && m_dialogObjectLow == null)
		{
			m_dialogObjectLow					= (GameObject)Instantiate(m_dialogLow);
			m_dialogObjectLow.SetActiveRecursively(false);
		}

		GameObject obj							= m_dialogObject;

		switch(ti)
		{
		case TutorialIndex.Tutorial_Move:
			obj									= m_dialogObject;
			break;
		case TutorialIndex.Tutorial_Attack:
			obj									= m_dialogObjectLow;
			break;
		case TutorialIndex.Tutorial_Attacked:
			obj									= m_dialogObjectLow;
			break;
		case TutorialIndex.Tutorial_Skill:
			obj									= m_dialogObject;
			break;
		case TutorialIndex.Tutorial_Combo:
			obj									= m_dialogObjectLow;
			break;
		case TutorialIndex.Tutorial_Switch:
			obj									= m_dialogObjectLow;
			break;
		case TutorialIndex.Tutorial_SelectEnemy:	// SelectEnimey using m_dialogObjectLow
			obj									= m_dialogObjectLow;
			break;
		}

		if (obj)
		{
			obj.SetActiveRecursively(true);
			
			SpriteText text2					= (SpriteText)obj.transform.FindChild("String").GetComponent(typeof(SpriteText));
			
			text2.Text							= text;
		}
	}
	
	/// <summary>
	/// Hides both variants, since the caller does not track which one EnableDialog picked.
	/// </summary>
	private void DisableDialog ()
	{
		if (m_dialogObject)
		{
			m_dialogObject.SetActiveRecursively(false);
		}
		if (m_dialogObjectLow)
		{
			m_dialogObjectLow.SetActiveRecursively(false);
		}
	}

	private void EnablePointer (GameObject prefab, ref GameObject obj)
	{
		if (prefab && obj == null)
		{
			obj									= (GameObject)Instantiate(prefab);
		}
		if (obj)
		{
			obj.SetActiveRecursively(true);
		}
	}

	private void DisablePointer (ref GameObject obj)
	{
		if (obj)
		{
			obj.SetActiveRecursively(false);
		}
	}

	private void EnableDialogDismiss (string text)
	{
		if (m_dialogDismiss && m_dialogDismissObject == null)
		{
			m_dialogDismissObject				= (GameObject)Instantiate(m_dialogDismiss);
		}
		if (m_dialogDismissObject)
		{
			m_dialogDismissObject.SetActiveRecursively(true);
			
			SpriteText text2					= (SpriteText)m_dialogDismissObject.transform.FindChild("String").GetComponent(typeof(SpriteText));
			
			text2.Text							= text;
		}
	}
	
	private void DisabledialogDismiss ()
	{
		if (m_dialogDismissObject)
		{
			m_dialogDismissObject.SetActiveRecursively(false);
		}
	}
}
