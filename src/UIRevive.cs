/*
 * Runs the revive dialog. Popup works out the price and currency of a revive, checks the player's
 * balance, and shows either the OK button or a buy button. It also fills the description from a
 * text template. TapOK pays and revives, or starts a purchase through StartBuying. StartBuying
 * shows a loading overlay that times out after 30 seconds in Update; HideConnectingIAP ends it and
 * hands the outcome to ShowResult. ButtonNoState decides whether TapNo declines the revive or
 * reopens the price dialog. With a joystick, the visible buttons are registered in the menu group,
 * and an A press dispatches the focused button's method name through SendMessage.
 */
using UnityEngine;

public class UIRevive : MonoBehaviour 
{
    /// <summary>
    /// Instantiated once in Awake as the loading overlay; that instance is destroyed in OnDestroy.
    /// </summary>
    public GameObject m_loadingPrefab;
    private GameObject m_loadingObject;
	
	/// <summary>
	/// Price and currency chosen by Popup and reused by TapOK, StartBuying, ShowResult and TapNo,
	/// so Popup has to run before any of them.
	/// </summary>
	private int currencyNum;
	private Global.CurrencyType currencyType;
	
	/// <summary>
	/// Revive count last passed to Popup, kept so TapNo can reopen the dialog with the same count.
	/// </summary>
	private int reviveTime;
	/// <summary>
	/// 0 while the price dialog is shown (No declines the revive), 1 after ShowResult (No returns
	/// to the price dialog).
	/// </summary>
	private int ButtonNoState;
	
	/// <summary>
	/// These are looked up under the parent transform, not under this object, so they must be
	/// siblings of this component's object.
	/// </summary>
	private Transform m_transDesc;
	private Transform m_transButtonNo;
	private Transform m_transButtonOk;
	private Transform m_transButtonMoreRocks;
	private Transform m_transButtonMoreCoins;
	
	/// <summary>
	/// Seconds left before the loading overlay times out; it is above zero only between
	/// ShowConnecting and the timeout or HideConnectingIAP.
	/// </summary>
	private float timer;
	
	/// <summary>
	/// Set true only by InitPopUpMenuButtonParams and cleared on each A press, so one press
	/// dispatches at most once until the buttons are registered again.
	/// </summary>
	public bool canGetKeyA;
	
	void Awake()
	{
        m_transDesc = transform.parent.FindChild("describe_TEXT");
        m_transButtonNo = transform.parent.FindChild("Button_No");
        m_transButtonOk = transform.parent.FindChild("Button_OK");
        m_transButtonMoreRocks = transform.parent.FindChild("ButtonMoreRocks");
        m_transButtonMoreCoins = transform.parent.FindChild("ButtonMoreCoins");

        // The overlay is created once here and hidden at the end of Awake until ShowConnecting
        // turns it on.
        m_loadingObject = (GameObject)Instantiate(m_loadingPrefab);

        SpriteText text = m_loadingObject.transform.FindChild("Text").GetComponent<SpriteText>();
        text.Text = DataTables.GetTextDataByID(249, UICharacterSelect.LanguageType);

		ButtonNoState = 0;

        m_loadingObject.SetActiveRecursively(false);
	}
    
    void Update()
    {
        // Joystick dispatch runs before the pause check, so A presses are still handled while the
        // game is paused.
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            if (canGetKeyA && InputAdapter.GetKeyA())
            {
                canGetKeyA = false;
                if (JoystickCtrl.Active.curButton != null)
                {
                    // The button's method is a method name on this GameObject, such as TapOK or
                    // TapNo; DontRequireReceiver makes an unknown name a silent no-op.
                    SendMessage(JoystickCtrl.Active.curButton.method, JoystickCtrl.Active.curButton.args, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        // While paused, the connection timer does not count down.
        if (LevelInfo.GAME_PAUSE)
        {
            return;
        }

        // Counts down the 30 seconds set by ShowConnecting; at about 60 frames per second that is
        // roughly 1800 frames. The timeout reports a failed purchase through
        // HideConnectingIAP(false).
        if (timer > 0.0f)
        {
            timer -= Time.deltaTime;

            if (timer <= 0.0f)
            {
                timer = 0.0f;

                HideConnectingIAP(false);
            }
        }
    }

    void OnDestroy()
    {
        Destroy(m_loadingObject);
    }

	public void Popup(int revivetime)
    {
        // Drops joystick focus first, so the A button cannot hit a stale button until the new ones
        // are registered.
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
            JoystickCtrl.Active.curButton = null;
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
            JoystickCtrl.Active.HideArrow();
        }

        reviveTime = revivetime;

        // Re-enables OK and No; the balance check below then decides which of OK and the buy
        // buttons stay visible.
        ShowDialogButton();

        // Endless and mission levels supply the price through the ref arguments. Otherwise
        // GetGemNum prices the revive in Walnutrium from the character's wave level and the revive
        // count.
        if (EndlessLevel.Active)
        {
            EndlessLevel.Active.GetCurrencyTypeNumber(ref currencyType, ref currencyNum, false);
        }
        else if (MissionLevel.Active)
        {
            MissionLevel.Active.GetCurrencyTypeNumber(ref currencyType, ref currencyNum, false);
        }
        else
        {
            int waveLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
            currencyNum = GetGemNum(waveLevel, revivetime);
            currencyType = Global.CurrencyType.Walnutrium;
        }

        int have;
        // Walnutrium prices are checked against the silicon balance, and any other currency
        // against gold.
        if (currencyType == Global.CurrencyType.Walnutrium)
        {
            have = DataCache.CurrentPlayerInfo.GetRealSilicon();
        }
        else
        {
            have = DataCache.CurrentPlayerInfo.GetRealGold();
        }

        // A balance equal to the price counts as affordable.
        if (have >= currencyNum)
        {
            m_transButtonMoreRocks.gameObject.SetActiveRecursively(false);
            m_transButtonMoreCoins.gameObject.SetActiveRecursively(false);
            m_transButtonOk.gameObject.SetActiveRecursively(true);

            if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
            {
				// The 0.5 s delay lets the visibility changes settle, because
				// InitPopUpMenuButtonParams registers only buttons active in the hierarchy.
				Invoke("InitPopUpMenuButtonParams", 0.5f);
            }
        }
        else
        {
            // In network play a player who cannot pay gets no buy option: the revive menu is ended
            // with no cost and the retreat button is shown.
            if (Global.IsNetWork)
            {
                if (UIGameManager.Active)
                {
                    UIGameManager.Active.EndReviveMenu(false, Global.CurrencyType.Walnutrium, 0);
                    UIGameManager.Active.ShowRetreatButton();
                }
            }
            else
            {
                if (currencyType == Global.CurrencyType.Walnutrium)
                {
                    m_transButtonMoreRocks.gameObject.SetActiveRecursively(true);
                    m_transButtonMoreCoins.gameObject.SetActiveRecursively(false);
                }
                else
                {
                    m_transButtonMoreRocks.gameObject.SetActiveRecursively(false);
                    m_transButtonMoreCoins.gameObject.SetActiveRecursively(true);
                }
                m_transButtonOk.gameObject.SetActiveRecursively(false);

                if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
                {
                }

				// This runs with or without a joystick; InitPopUpMenuButtonParams does nothing
				// when the joystick is off.
				Invoke("InitPopUpMenuButtonParams", 0.5f);
            }
        }

        SpriteText sprite = m_transDesc.GetComponent<SpriteText>();

        string strType;
        if (currencyType == Global.CurrencyType.Walnutrium)
        {
            strType = DataTables.GetTextDataByID(199, UICharacterSelect.LanguageType);
        }
        else
        {
            strType = DataTables.GetTextDataByID(59, UICharacterSelect.LanguageType);
        }

        sprite.dontReverseNumber = true;
        // Fills the template's first "@" with the price, first "#" with the balance and first "$"
        // with the currency name; a missing marker is skipped. For example, "Need @ $, have #"
        // with price 4, balance 10 and name X becomes "Need 4 X, have 10". The name goes in last,
        // so its characters are never read as markers.
        string str = DataTables.GetTextDataByID(373, UICharacterSelect.LanguageType);
        int pos = str.IndexOf("@");
        if (pos > -1)
        {
            str = str.Substring(0, pos) + currencyNum + str.Substring(pos + 1);
        }

        pos = str.IndexOf("#");
        if (pos > -1)
        {
            str = str.Substring(0, pos) + have + str.Substring(pos + 1);
        }

        pos = str.IndexOf("$");
        if (pos > -1)
        {
            str = str.Substring(0, pos) + strType + str.Substring(pos + 1);
        }

        sprite.Text = str;

        // Back to the decline behaviour for No.
        ButtonNoState = 0;
	}

	/// <summary>
	/// Rebuilds the joystick menu group from whichever buttons are currently active in the
	/// hierarchy. OK and both buy buttons map to TapOK and No maps to TapNo. After
	/// SetButtonSequence orders the group, its first entry gets focus. It must run after visibility
	/// is final, which is why Popup delays it and ShowResult calls it after toggling.
	/// </summary>
	void InitPopUpMenuButtonParams()
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn) 
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
			if (m_transButtonOk && m_transButtonOk.gameObject.activeInHierarchy)
			{
				JoystickCtrl.Active.AddToButtonGroup(m_transButtonOk.gameObject, "TapOK", null, JoystickCtrl.Active.menuBG);
			}
			if (m_transButtonMoreCoins && m_transButtonMoreCoins.gameObject.activeInHierarchy)
			{
				JoystickCtrl.Active.AddToButtonGroup(m_transButtonMoreCoins.gameObject, "TapOK", null, JoystickCtrl.Active.menuBG);
			}
			if (m_transButtonMoreRocks && m_transButtonMoreRocks.gameObject.activeInHierarchy)
			{
				JoystickCtrl.Active.AddToButtonGroup(m_transButtonMoreRocks.gameObject, "TapOK", null, JoystickCtrl.Active.menuBG);
			}
			if (m_transButtonNo && m_transButtonNo.gameObject.activeInHierarchy)
			{
				JoystickCtrl.Active.AddToButtonGroup(m_transButtonNo.gameObject, "TapNo", null, JoystickCtrl.Active.menuBG);
			}
			
			JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);
			if (JoystickCtrl.Active.menuBG.Count > 0)
			{
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
			}
			else
			{
				JoystickCtrl.Active.curButton = null;
			}
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
			
			JoystickCtrl.Active.ShowArrow();
			
			canGetKeyA = true;
		}
	}

	/// <summary>
	/// After a purchase attempt, success shows OK so the player can now pay, and failure shows the
	/// buy button for the current currency again. Either way, No then returns to the price dialog.
	/// </summary>
	public void ShowResult(bool succeeded)
	{
		ShowDialogButton();

		SpriteText sprite = m_transDesc.GetComponent<SpriteText>();

		if (succeeded)
		{
			sprite.Text = DataTables.GetTextDataByID(194, UICharacterSelect.LanguageType);

			m_transButtonMoreRocks.gameObject.SetActiveRecursively(false);
			m_transButtonMoreCoins.gameObject.SetActiveRecursively(false);
			m_transButtonOk.gameObject.SetActiveRecursively(true);
		}
		else
		{
			sprite.Text = DataTables.GetTextDataByID(195, UICharacterSelect.LanguageType);
			if (currencyType == Global.CurrencyType.Walnutrium)
			{
				m_transButtonMoreRocks.gameObject.SetActiveRecursively(true);
				m_transButtonMoreCoins.gameObject.SetActiveRecursively(false);
			}
			else
			{
				m_transButtonMoreRocks.gameObject.SetActiveRecursively(false);
				m_transButtonMoreCoins.gameObject.SetActiveRecursively(true);
			}
			m_transButtonOk.gameObject.SetActiveRecursively(false);
		}

		ButtonNoState = 1;

		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			InitPopUpMenuButtonParams();
		}
	}

	public void TapOK()
	{
		// Only a successful SubSilicon or SubGold call, whose boolean result gates the revive,
		// leads to the revive. If the deduction returns false, or the currency is neither
		// Walnutrium nor Coin, nothing happens and the dialog stays open. Short-circuiting means
		// only the matching deduction is called.
		if (m_transButtonOk.gameObject.active)
		{
			if ((currencyType == Global.CurrencyType.Walnutrium && DataCache.CurrentPlayerInfo.SubSilicon(currencyNum)) ||
			    (currencyType == Global.CurrencyType.Coin && DataCache.CurrentPlayerInfo.SubGold(currencyNum)))
			{
                // Focus is dropped after paying so a further A press cannot trigger a second
                // payment.
                if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
                {
                    JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
                    JoystickCtrl.Active.curButton = null;
                    JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
                    JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
                    JoystickCtrl.Active.HideArrow();
                    canGetKeyA = false;
                }

                Global.Revive(1.0f);

                if (currencyType == Global.CurrencyType.Walnutrium)
                {
                    // Analytics record the amount spent and the game mode with its wave.
                    FlurryManager.LogEventWithPara("SpendGems", "" + currencyNum, "Revive");
                }
                else
                {
                    FlurryManager.LogEventWithPara("SpendCoins", "" + currencyNum, "Revive");
                }

                // 续命成功
                if (EndlessLevel.Active)
                {
                    // Clears the endless level's wave-end flag now that the player is back in the
                    // wave.
                    EndlessLevel.Active.IsWaveEnd = false;
                    int wave = EndlessLevel.Active.CurrentWave;

                    FlurryManager.LogEventWithPara("ReviveEndless", "", "Wave_" + wave);
                }
                else if (MissionLevel.Active)
                {
                    FlurryManager.LogEventWithPara("ReviveMission", "", "Wave_" + (UIShop.SELECT_MISSION_INDEX + 1));
                }
                else
                {
                    int waveLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);

                    FlurryManager.LogEventWithPara("ReviveNormal", "Cost " + currencyNum, "Wave_" + waveLevel);
                }
                
                // Cancels the mission manager's ending and resets the missions that the death had
                // marked as lost.
                if (MissionManager.Active)
                {
				    MissionManager.Active.IsEnding = false;
                    MissionManager.Active.ResetLoseMissions();
			    }
            }
        }
        else if (m_transButtonMoreRocks.gameObject.active || m_transButtonMoreCoins.gameObject.active)
        {
            if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
            {
            }

            StartBuying();
        }
    }

    public void StartBuying()
    {
        // The overlay goes up before the purchase request. HARD_1 is bought for Walnutrium and
        // SOFT_1 for any other currency.
        ShowConnecting();

        if (currencyType == Global.CurrencyType.Walnutrium)
        {
            GooglePlay.Instance.BuyGoogleItem(UIShop.BankButtonType.HARD_1);
        }
        else
        {
            GooglePlay.Instance.BuyGoogleItem(UIShop.BankButtonType.SOFT_1);
        }

        // 编辑器中无法真正购买，直接显示不能续命
        if (Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            ShowResult(false);
        }
    }

    /// <summary>
    /// Hides the description, No and OK but leaves the buy buttons as they are. It then starts the
    /// 30-second timeout checked in Update.
    /// </summary>
    public void ShowConnecting()
    {
        PlayShowSubMenuAnimation(m_loadingObject);
        m_loadingObject.SetActiveRecursively(true);

        HideDialogButton();

        timer = 30.0f;
    }

    public void HideConnectingIAP(bool succeeded)
    {
        // The timer is cleared first so Update cannot fire a second, failing result after this
        // one.
        timer = 0.0f;
        m_loadingObject.SetActiveRecursively(false);

        ShowResult(succeeded);
    }

    /// <summary>
    /// Touches only the description, No and OK; the buy buttons are shown or hidden by Popup and
    /// ShowResult.
    /// </summary>
    public void ShowDialogButton()
    {
		m_transDesc.gameObject.SetActiveRecursively(true);
		m_transButtonNo.gameObject.SetActiveRecursively(true);
		m_transButtonOk.gameObject.SetActiveRecursively(true);
    }

    public void HideDialogButton()
    {
		m_transDesc.gameObject.SetActiveRecursively(false);
		m_transButtonNo.gameObject.SetActiveRecursively(false);
		m_transButtonOk.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Does nothing if the object is null or has no UIPanel.
    /// </summary>
    void PlayShowSubMenuAnimation(GameObject subMenu)
    {
        // Play the UIPanel animation.
        if (subMenu)
        {
            UIPanel tweenPanel = subMenu.GetComponent<UIPanel>();
            if (tweenPanel)
            {
                // Animate it in.
                tweenPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
            }
        }
    }

	/// <summary>
	/// Joystick focus is dropped before the menu closes or reopens.
	/// </summary>
	void TapNo()
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
			JoystickCtrl.Active.curButton = null;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
			JoystickCtrl.Active.HideArrow();

			canGetKeyA = false;
		}

        // In state 0 the revive is declined. Offline endless and mission levels end the wave
        // locally, while network play hands over to UIGameManager with the price. Other modes end
        // the mission as failed after 0.1 s and close the revive menu.
        if (ButtonNoState == 0)
        {
            if (EndlessLevel.Active)
            {
                if (!Global.IsNetWork)
                {
                    EndlessLevel.Active.StartWaveEnd();
                }
                else if (UIGameManager.Active)
                {
                    // 跳过弹窗，然后让服务器发消息继续下一波
                    UIGameManager.Active.EndReviveMenu(true, currencyType, currencyNum);
                }

                // 续命放弃
                int wave = EndlessLevel.Active.CurrentWave;

                FlurryManager.LogEventWithPara("ReviveEndlessRejected", "Wave_" + wave, "EndlessLevel");
            }
            else if (MissionLevel.Active)
            {
                if (!Global.IsNetWork)
                {
                    MissionLevel.Active.StartWaveEnd(false);
                }
                else if (UIGameManager.Active)
                {
                    // 跳过弹窗，然后让服务器发消息继续下一波
                    UIGameManager.Active.EndReviveMenu(true, currencyType, currencyNum);
                }
            }
            else
            {
                if (MissionManager.Active)
                {
                    MissionManager.Active.End(false, 0.1f);
                }

                if (UIGameManager.Active)
                {
                    // The normal-mode rejection is logged only when UIGameManager exists.
                    UIGameManager.Active.EndReviveMenu(false, Global.CurrencyType.Walnutrium, 0);

                    int waveLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);

                    FlurryManager.LogEventWithPara("ReviveNormalRejected", "Wave_" + waveLevel, "Rejected");
                }
            }
        }
        else if (ButtonNoState == 1)
        {
            // State 1 reopens the price dialog, which recomputes the price and rereads the
            // balance, possibly changed by a purchase.
            Popup(reviveTime);
        }
    }
	
	/// <summary>
	/// Prices a revive in tiers of five wave levels (tier = waveLevel / 5, integer division),
	/// picking within the tier by revive count 0, 1, or 2 and up. For example, waveLevel 17 gives
	/// tier 3, and revivetime 1 then costs 5. Tiers 0–2 share 2/3/4, and tiers 7 and 8 share
	/// 15/17/19. Tier 10 and above is a flat 25. A negative revivetime leaves 0 in tiers 0–9.
	/// </summary>
	int GetGemNum(int waveLevel, int revivetime)
	{
		int num,marsnum;
		
		num = waveLevel / 5;
		
		marsnum = 0;
		switch(num)
		{
		case 0:
		case 1:
		case 2:
			{
				if(revivetime==0)
				{
					marsnum = 2;
				}
				else if(revivetime==1)
				{
					marsnum = 3;
				}
				else if(revivetime>=2)
				{
					marsnum = 4;
				}
				break;
			}
		case 3:
			{
				if(revivetime==0)
				{
					marsnum = 3;
				}
				else if(revivetime==1)
				{
					marsnum = 5;
				}
				else  if(revivetime>=2)
				{
					marsnum = 7;
				}
				break;
			}
		case 4:
			{
				if(revivetime==0)
				{
					marsnum = 5;
				}
				else if(revivetime==1)
				{
					marsnum = 7;
				}
				else  if(revivetime>=2)
				{
					marsnum = 9;
				}
				break;
			}
		case 5:
			{
				if(revivetime==0)
				{
					marsnum = 11;
				}
				else if(revivetime==1)
				{
					marsnum = 12;
				}
				else if(revivetime>=2)
				{
					marsnum = 13;
				}
				break;
			}
		case 6:
			{
				if(revivetime==0)
				{
					marsnum = 12;
				}
				else if(revivetime==1)
				{
					marsnum = 13;
				}
				else if(revivetime>=2)
				{
					marsnum = 14;
				}
				break;
			}
		case 7:
			{
				if(revivetime==0)
				{
					marsnum = 15;
				}
				else if(revivetime==1)
				{
					marsnum = 17;
				}
				else if(revivetime>=2)
				{
					marsnum = 19;
				}
				break;
			}
		case 8:
			{
				if(revivetime==0)
				{
					marsnum = 15;
				}
				else if(revivetime==1)
				{
					marsnum = 17;
				}
				else if(revivetime>=2)
				{
					marsnum = 19;
				}
				break;
			}
		case 9:
			{
				if(revivetime==0)
				{
					marsnum = 19;
				}
				else if(revivetime==1)
				{
					marsnum = 21;
				}
				else if(revivetime>=2)
				{
					marsnum = 25;
				}
				break;
			}
		case 10:
			{
				marsnum = 25;
				break;
			}
		default:
			{
				marsnum = 25;
				break;
			}
		}
		
		return marsnum;
	}
}
