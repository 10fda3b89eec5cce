/*
 * Drives the shop's character level-up submenu, the currency exchange submenu and the bank's
 * buttons, keeping the gamepad controller's focused button in step with each. Showing a submenu
 * sets m_subMenuStatus and, with the gamepad on, schedules an Init...ButtonParams method that
 * saves the current button, group and window state into the prev fields and fills menuBG. The
 * matching hide method clears menuBG and restores those prev fields, so each show must be paired
 * with its own hide. Level-up previews the next level's max HP by briefly raising the actor's
 * level. The exchange submenu keeps its running amount in m_bankExchangeNum until a buy method
 * spends it, and purchases go to Google Play billing on devices but grant currency directly in the
 * editor.
 */
using UnityEngine;

public partial class UIShop : MonoBehaviour
{
	/// <summary>
	/// Handles a tap on the level-up button. With the gamepad on, focus moves to this button's
	/// entry in rightBG, found by passing this method's own name to GetPosition, and the right
	/// group becomes current before the submenu opens. A position of -1 leaves no button focused.
	/// </summary>
	void TapCharacterLevelUpButton()
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn) 
		{
			int point = JoystickCtrl.Active.GetPosition("TapCharacterLevelUpButton", null, JoystickCtrl.Active.rightBG);
			
			if(point > -1)
			{
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.rightBG[point];
			} 
			else
			{
				JoystickCtrl.Active.curButton = null;
			}
			
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.RightGroup;
			
			JoystickCtrl.Active.ShowArrow();
		}
		
		ShowCharacterLevelUpMenu();
	}
	
	/// <summary>
	/// Opens the bank through TapBank, then hides every submenu with SubMenuType.ALL. The
	/// weapon-preview variant below does exactly the same.
	/// </summary>
	void HideCharacterSubMenuAndGoToBank()
	{
		TapBank();
		
		HideSubMenu(SubMenuType.ALL);
	}

	void HideWeaponPreviewSubMenuAndGoToBank()
	{
		TapBank();
		
		HideSubMenu(SubMenuType.ALL);
	}
	
	/// <summary>
	/// Builds the level-up preview from the table rows for the selected character's current level
	/// and the next one. Nothing is shown when no character is selected or when either row is
	/// missing, such as past the last level in the table.
	/// </summary>
	void ShowCharacterLevelUpMenu()
	{
		if(m_selectCharacter == null)
			return;

		UIScrollList scollList = m_SimpleLevelUpSubmenu.transform.FindChild("ScorllList").GetComponent<UIScrollList>();
		IUIListObject item = scollList.GetItem(0);			
		if(null != item)
		{
			SpriteText title = ( item.gameObject.transform ).GetComponent<SpriteText>();
			title.Text = DataTables.GetTextDataByID(184, LanguageType);	//"TOTAL: "
		}	
						
		// The level comes from saved player info for SelectCharacterType, while oriHp is read from
		// the live Actor's attributes, so the preview starts from the current in-game max HP.
		int curLevel = DataCache.CurrentPlayerInfo.GetCharacterLevel((int)SelectCharacterType);
		int level = curLevel + 1;
		int oriHp = (int)m_selectCharacter.GetComponent<Actor>().GetActorAttr(Attribute.AttributeEnum.MaxHP);
		
		CharacterData curData = DataTables.GetCharacterData(SelectCharacterType, curLevel);
		CharacterData characterData = DataTables.GetCharacterData(SelectCharacterType, level);
		if(curData != null && characterData != null)
		{
			PlayShowSubMenuAnimation(m_SimpleLevelUpSubmenu);
			
			// Fallback preview, used only when the object has no Actor: with oriHp 500 and table
			// hp 100 at the current level and 120 at the next, upHp is 500 + 20 = 520.
			int upHpAdd = (int)(characterData.m_hp - curData.m_hp);
			int upHp = oriHp + upHpAdd;
			
			Actor mActor = m_selectCharacter.GetComponent<Actor>();
			if(mActor)
			{
				// Raises the level by one, recalculates max HP and saves, then reads the resulting
				// max HP as the preview value. It then lowers the level, recalculates and saves
				// again, so the actor and its saved level-exp data end at the level they started
				// with. This path uses CopyLevelExpTemp, while the real upgrade in
				// procesCharacterLevelUp uses CopyLevelExp.
				mActor.m_level += 1;
				mActor.RecoutMaxHp();
				DataCache.CurrentPlayerInfo.CopyLevelExpTemp(mActor.m_characterType);
				DataCache.CurrentPlayerInfo.SaveLevelExp();
				
				upHp = (int)m_selectCharacter.GetComponent<Actor>().GetActorAttr(Attribute.AttributeEnum.MaxHP);
				
				mActor.m_level -= 1;
				mActor.RecoutMaxHp();
				DataCache.CurrentPlayerInfo.CopyLevelExpTemp(mActor.m_characterType);
				DataCache.CurrentPlayerInfo.SaveLevelExp();
			}

			string title = DataTables.GetTextDataByID(8, LanguageType);
			
			if(SelectCharacterType == Global.CharIndex.Gunner)
			{
				m_SimpleLevelUpSubmenuLvText.Text = DataTables.GetTextDataByID(92, LanguageType);		//"SNIPER"
			} 
			else
			{
				m_SimpleLevelUpSubmenuLvText.Text = DataTables.GetTextDataByID(91, LanguageType);		//"RUNNER"
			}
			
			// Passes the current and next max HP and the m_cost of the level-plus-one row, the
			// same row procesCharacterLevelUp later charges for.
			InitSimpleLevelUpSubmenu( level, 
				title, 
				oriHp, 
				upHp,
				characterData.m_cost);
			
			m_curSelectUpgradeType = UpgradeType.CHARACTER_LEVEL;
			
			// The list is relaid and scrolled back to its first item after its title text has been
			// changed above.
			scollList.RepositionItems();
			scollList.ScrollToItem(0, 0);
			
			m_subMenuStatus = SubMenuStatus.CHARACTER_UPGRADE;
			
			// if joystick is on, prepare upgrade menu button params
			if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
			{
				// Invoke calls the method by its name string after 0.1 s, so renaming
				// InitCharacterUpgradeMenuButtonParams breaks this call without a compile error.
				Invoke("InitCharacterUpgradeMenuButtonParams", 0.1f);
			}
		}
	}
	
	/// <summary>
	/// Saves the focused button, group and window state into the prev fields, which
	/// HideSimpleLevelUpMenu restores. It then registers into menuBG only the submenu buttons
	/// active in the hierarchy, each with the method name it triggers. The first entry gets focus,
	/// or no button does when neither is active.
	/// </summary>
	void InitCharacterUpgradeMenuButtonParams()
	{
		JoystickCtrl.Active.prevButton = JoystickCtrl.Active.curButton;
		JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
		JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;
		
		GameObject go_ButtonMoreCoins = m_SimpleLevelUpSubmenu.transform.FindChild("ButtonMoreCoins").gameObject;
		GameObject go_ButtonLevelUp = m_SimpleLevelUpSubmenu.transform.FindChild("ButtonLevelUp").gameObject;
		
		if(go_ButtonMoreCoins && go_ButtonMoreCoins.activeInHierarchy)
		{
			JoystickCtrl.Active.AddToButtonGroup(go_ButtonMoreCoins, "TapBank", null, JoystickCtrl.Active.menuBG);
		}
		
		if(go_ButtonLevelUp && go_ButtonLevelUp.activeInHierarchy)
		{
			JoystickCtrl.Active.AddToButtonGroup(go_ButtonLevelUp, "PorcessUpgrade", null, JoystickCtrl.Active.menuBG);
		}
		
		if(JoystickCtrl.Active.menuBG.Count > 0)
		{
			JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
		} 
		else
		{
			JoystickCtrl.Active.curButton = null;
		}
		
		JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
		JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.CharacterUpgrade;
		JoystickCtrl.Active.ShowArrow();
	}
	
	/**
	 * Init the CharacterUp SubMenu
	 */
	void InitSimpleLevelUpSubmenu(int level, string title, int num1, int num2, int cost)
	{
		// Activates the whole submenu first, so the affordability branch below can switch one of
		// its two buttons back off. The HP pair goes through processRecodeShow as non-percent
		// values, so an equal pair hides the arrows and the second number.
		m_SimpleLevelUpSubmenu.SetActiveRecursively(true);
		EZScreenPlacement screenPosition = m_SimpleLevelUpSubmenuRecode.GetComponent<EZScreenPlacement>();
	
		processRecodeShow(m_SimpleLevelUpSubmenuRecode, title, num1, num2, false, string.Empty);
		
		int buttonLevel = level-1;
		m_SimpleLevelUpSubmenuMoneyText.Text = cost.ToString();

		PackedSprite lineUp = m_SimpleLevelUpSubmenu.transform.FindChild("LineUp").GetComponent<PackedSprite>();
		PackedSprite lineBlack = m_SimpleLevelUpSubmenu.transform.FindChild("TextBlack").GetComponent<PackedSprite>();
		PackedSprite bg = m_SimpleLevelUpSubmenu.transform.FindChild("BG").GetComponent<PackedSprite>();
		
		// A balance greater than or equal to the cost passes, so an exact balance can upgrade;
		// that case shows the upgrade button with white, static price text. Otherwise the bank
		// button replaces the upgrade button and the price turns red and blinks.
		if(DataCache.CurrentPlayerInfo.GetRealGold () >= cost)
		{
			m_SimpleLevelUpSubmenuUpgradeButton.gameObject.SetActiveRecursively(true);
			m_SimpleLevelUpSubmenuBankButton.gameObject.SetActiveRecursively(false);
			m_SimpleLevelUpSubmenuMoneyText.SetColor(MenuColorWhite);
			m_SimpleLevelUpSubmenuMoneyText.gameObject.animation.Play(Global.Animation_Static, PlayMode.StopAll);
		} 
		else
		{
			m_SimpleLevelUpSubmenuUpgradeButton.gameObject.SetActiveRecursively(false);
			m_SimpleLevelUpSubmenuBankButton.gameObject.SetActiveRecursively(true);
			m_SimpleLevelUpSubmenuMoneyText.SetColor(MenuColorRed);
			m_SimpleLevelUpSubmenuMoneyText.gameObject.animation.Play(Global.Animation_Blink, PlayMode.StopAll);
		}
		
		EZScreenPlacement placement = m_SimpleLevelUpSubmenuUpgradeIcon.GetComponent<EZScreenPlacement>();
		
		// Offsets the currency icon by half the price text's scaled width: a text 80 units wide at
		// scale 1 gives 80, so the icon is placed at -40.
		int moneyImgPosition = 
		(int)(m_SimpleLevelUpSubmenuMoneyText.TotalScreenWidth * m_SimpleLevelUpSubmenuMoneyText.transform.localScale.x);
		
		placement.PositionOnScreen(-moneyImgPosition / 2, 0, 0);
	}
	
	/// <summary>
	/// Stores the highlight sprite and the start and end positions that PlaySubMenuBgLightAnim
	/// later animates between.
	/// </summary>
	private void SetCurSubLight(PackedSprite light, Vector3 startV, Vector3 endV)
	{
		m_CurSubMenuBgLight = light;
		m_CurSubMenuBgLightStartV = startV;
		m_CurSubMenuBgLightEndV = endV;
	}
	
	/// <summary>
	/// Fills a comparison row under recode (title, first value, arrow, second value) from its named
	/// children, each of which is used without a null check. param must not be null, since Contains
	/// is called on it. A non-empty param makes percent values print unscaled, and one containing
	/// OnlyArrow blanks and hides both numbers, leaving only the arrow.
	/// </summary>
	void processRecodeShow(GameObject recode, string title, float num1, float num2, bool isPercent, string param)
	{
		// init
		PackedSprite downIcon = recode.transform.FindChild("Arrow/DOWN_ICON").GetComponent<PackedSprite>();
		EZScreenPlacement downScreenPosi = recode.transform.FindChild("Arrow/DOWN_ICON").GetComponent<EZScreenPlacement>();
		PackedSprite upIcon = recode.transform.FindChild("Arrow/UP_ICON").GetComponent<PackedSprite>();
		EZScreenPlacement upScreenPosi = recode.transform.FindChild("Arrow/UP_ICON").GetComponent<EZScreenPlacement>();
		SpriteText titleText = recode.transform.FindChild("TITLE_TEXT").GetComponent<SpriteText>();
		EZScreenPlacement titleScreenPosi = recode.transform.FindChild("TITLE_TEXT").GetComponent<EZScreenPlacement>();
		SpriteText num1Text = recode.transform.FindChild("Num1_TEXT").GetComponent<SpriteText>();
		EZScreenPlacement num1ScreenPosi = recode.transform.FindChild("Num1_TEXT").GetComponent<EZScreenPlacement>();
		SpriteText num2Text = recode.transform.FindChild("Num2_TEXT").GetComponent<SpriteText>();
		EZScreenPlacement num2ScreenPosi = recode.transform.FindChild("Num2_TEXT").GetComponent<EZScreenPlacement>();
		
		// The arrow shows the direction of change: a higher second value shows the up icon and a
		// lower one the down icon. An equal pair hides both arrows and the second number.
		if(num2 > num1)
		{
			upIcon.Hide(false);
			downIcon.Hide(true);
			num2Text.Hide(false);
		} 
		else if(num2 == num1)
		{
			upIcon.Hide(true);
			downIcon.Hide(true);
			num2Text.Hide(true);
		} 
		else
		{
			upIcon.Hide(true);
			downIcon.Hide(false);		
			num2Text.Hide(false);
		}
				
		if(isPercent)
		{
			if(!string.IsNullOrEmpty(param))
			{
				num1Text.Text = num1.ToString() + "% ";
				num2Text.Text = num2.ToString() + "%";
			}
			else
			{
				// Without param, percent inputs are fractions: 0.5 and 0.75 print as 50% and 75%.
				num1 = num1 * 100;
				num2 = num2 * 100;
				
				num1Text.Text = num1.ToString() + "%";
				num2Text.Text = num2.ToString() + "%";
			}
		} 
		else
		{
			num1Text.Text = num1.ToString();
			num2Text.Text = num2.ToString();
		}
		
		if(param.Contains("OnlyArrow"))
		{
			num1Text.Text = " ";
			num2Text.Text = " ";
			
			num1Text.Hide(true);
			num2Text.Hide(true);
		}
			
		titleText.Text = title;
		
		// The Arabic layout mirrors the row: the title sits at 50, the numbers are right-anchored
		// at 30, and the arrow and second value are placed leftwards from there. With num1X 40 and
		// upIconX 20, the arrow sits at 30 - 40 - 10 = -20 and the second value at -30.
		if(UICharacterSelect.LanguageType == TextDataEnum.ARABIC)
		{
			string itemText = titleText.Text;
			titleText.Anchor = SpriteText.Anchor_Pos.Middle_Left;
			titleText.Text = itemText;
			num1Text.Anchor = SpriteText.Anchor_Pos.Middle_Right;
			num2Text.Anchor = SpriteText.Anchor_Pos.Middle_Right;
			
			float upIconX = upIcon.ImageSize.x;
			float num1X = num1Text.TotalScreenWidth * num1Text.transform.localScale.x;
			float num2X = num2Text.TotalScreenWidth * num2Text.transform.localScale.x;
			
			float offset = 30;
	
			titleScreenPosi.PositionOnScreen(new Vector3(offset + 20, titleScreenPosi.screenPos.y, titleScreenPosi.screenPos.z));
			num1ScreenPosi.PositionOnScreen(new Vector3(offset, num1ScreenPosi.screenPos.y, num1ScreenPosi.screenPos.z));
			upScreenPosi.PositionOnScreen(new Vector3(offset - num1X - upIconX / 2, num1ScreenPosi.screenPos.y, num1ScreenPosi.screenPos.z));
			downScreenPosi.PositionOnScreen(new Vector3(offset - num1X - upIconX / 2, num1ScreenPosi.screenPos.y, num1ScreenPosi.screenPos.z));
			
			num2ScreenPosi.PositionOnScreen(new Vector3(offset - num1X - upIconX, num2ScreenPosi.screenPos.y, num2ScreenPosi.screenPos.z));
		} 
		else
		{
			// In the left-to-right layout, the title and first value start at 0, the arrow is
			// centred just after the first value, and the second value follows the arrow. With
			// num1X 40 and upIconX 20, the arrow sits at 50 and the second value at 60. Both
			// arrows take their vertical position from the first value's row.
			float upIconX = upIcon.ImageSize.x;
			float num1X = num1Text.TotalScreenWidth * num1Text.transform.localScale.x;
			float space1X = 0;
			float num2X = num2Text.TotalScreenWidth * num2Text.transform.localScale.x;
			float space2X = 0;
			float numTitleW = titleText.TotalScreenWidth;
			
			float wholeW = upIconX + num1X + space1X + num2X + space2X + numTitleW;
			
			float offset = 0;
			
			titleScreenPosi.PositionOnScreen(new Vector3(offset, titleScreenPosi.screenPos.y, titleScreenPosi.screenPos.z));
			num1ScreenPosi.PositionOnScreen(new Vector3(offset, num1ScreenPosi.screenPos.y, num1ScreenPosi.screenPos.z));
			upScreenPosi.PositionOnScreen(new Vector3(offset + num1X + upIconX / 2, num1ScreenPosi.screenPos.y, num1ScreenPosi.screenPos.z));
			downScreenPosi.PositionOnScreen(new Vector3(offset + num1X + upIconX / 2, num1ScreenPosi.screenPos.y, num1ScreenPosi.screenPos.z));

			num2ScreenPosi.PositionOnScreen(new Vector3(offset + num1X + upIconX, num2ScreenPosi.screenPos.y, num2ScreenPosi.screenPos.z));
		}
	}
	
	/// <summary>
	/// Hides the highlight once its position animation has reported completion.
	/// AnimatePositionFinish is cleared when PlaySubMenuBgLightAnim starts a run.
	/// </summary>
	void UpdateSubMenuBgLigt()
	{
		if(m_CurSubMenuBgLight && m_CurSubMenuBgLight.AnimatePositionFinish)
		{
			m_CurSubMenuBgLight.Hide(true);
		}
	}
	
	/// <summary>
	/// Does nothing when the submenu is already inactive, so a repeated hide neither replays the
	/// animation nor restores the gamepad state twice.
	/// </summary>
	void HideSimpleLevelUpMenu()
	{
		if(m_SimpleLevelUpSubmenu.active)
		{
			PlayHideSubMenuAnimation(m_SimpleLevelUpSubmenu);
			
			m_subMenuStatus = SubMenuStatus.NONE;
			
			// if joystick is on, restore the previous button params
			if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
			{	
				// Drops the submenu's buttons and returns focus to what
				// InitCharacterUpgradeMenuButtonParams saved when the submenu opened.
				JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
				
				JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
				JoystickCtrl.Active.curButtonGroup = JoystickCtrl.Active.prevButtonGroup;
				JoystickCtrl.Active.curWindowState = JoystickCtrl.Active.prevWindowState;

				JoystickCtrl.Active.ShowArrow();
			}
		}
	}
	
	/// <summary>
	/// Performs the upgrade the preview offered, reading the level from the Actor itself. A missing
	/// Actor or table row does nothing, and too little gold shows a message. Level, max HP and
	/// saved data change only when SubGold reports success, and the spent amount is logged as a
	/// string.
	/// </summary>
	void procesCharacterLevelUp()
	{
		Actor mActor = m_selectCharacter.GetComponent<Actor>();
		if(mActor)
		{
			CharacterData curData = DataTables.GetCharacterData(mActor.m_characterType, mActor.m_level);
			CharacterData characterData = DataTables.GetCharacterData(mActor.m_characterType, mActor.m_level + 1);
			if(curData != null && characterData != null)
			{		
				if(DataCache.CurrentPlayerInfo.GetRealGold () < characterData.m_cost)
				{
					ScreenInfo.AddInfo("You Have Not Enough SoftCurrency!");
				} 
				else
				{
					if(DataCache.CurrentPlayerInfo.SubGold(characterData.m_cost))
					{
						mActor.m_level += 1;
						mActor.RecoutMaxHp();
						DataCache.CurrentPlayerInfo.CopyLevelExp(mActor.m_characterType);
						DataCache.CurrentPlayerInfo.SaveLevelExp();
						
						HideSimpleLevelUpMenu();
					
						FlurryManager.LogEventWithPara("SpendCoins",  (characterData.m_cost + ""), "CharacterLevelUp");
					}
				}
			}
		}
	}

	public void ShowBankSubMenuBuy(int type)
	{
	}
			
	/// <summary>
	/// Shows the stored highlight and animates it linearly from its start to its end position over
	/// 0.5 s, calling PositionFinish on completion. It does nothing if SetCurSubLight has not
	/// stored a sprite.
	/// </summary>
	void PlaySubMenuBgLightAnim()
	{
		if(null != m_CurSubMenuBgLight)
		{
			m_CurSubMenuBgLight.Hide(false);
			
			AnimatePosition.Do(m_CurSubMenuBgLight.gameObject, EZAnimation.ANIM_MODE.FromTo, m_CurSubMenuBgLightStartV, m_CurSubMenuBgLightEndV, 
					EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.5f, 0, null, m_CurSubMenuBgLight.PositionFinish);
					
			m_CurSubMenuBgLight.AnimatePositionFinish = false;
		}
	}
	
	/// <summary>
	/// Only clears the selected bank button type.
	/// </summary>
	void HideBankSubMenuBuy()
	{
		m_curSelectBankButtonType = BankButtonType.NONE;	
	}
	
	/// <summary>
	/// Opens the exchange submenu in one of two layouts; the non-anti layout is the one whose
	/// gamepad buttons call ExchangeHardToSoft. The chosen layout's number fields are picked first,
	/// and both are reset to 0 along with m_bankExchangeNum, so each opening starts from zero.
	/// </summary>
	public void ShowBankSubMenuExchange(bool isAnti)
	{
		if(isAnti)
		{
			m_bankExchangeSubMenuLeftNum = m_bankExchangeSubMenu.transform.FindChild("BGBlack/IconLeft_Anti/IconLeftNum").GetComponent<SpriteText>();		
			m_bankExchangeSubMenuRightNum = m_bankExchangeSubMenu.transform.FindChild("BGBlack/IconRight_Anti/IconLRightNum").GetComponent<SpriteText>();	
		}
		else
		{
			m_bankExchangeSubMenuLeftNum = m_bankExchangeSubMenu.transform.FindChild("BGBlack/IconLeft/IconLeftNum").GetComponent<SpriteText>();		
			m_bankExchangeSubMenuRightNum = m_bankExchangeSubMenu.transform.FindChild("BGBlack/IconRight/IconLRightNum").GetComponent<SpriteText>();
		}

		m_bankExchangeSubMenuLeftNum.Text = "0";
		m_bankExchangeSubMenuRightNum.Text = "0";
		m_bankExchangeNum = 0;
		
		PlayShowSubMenuAnimation(m_bankExchangeSubMenu);
		
		// Everything is activated before the other layout's icons and buy button are switched off;
		// reversing these steps would leave both layouts visible.
		m_bankExchangeSubMenu.SetActiveRecursively(true);
		
		if(isAnti)
		{
			m_bankExchangeSubMenu.transform.FindChild("BGBlack/IconLeft").gameObject.SetActiveRecursively(false);	
			m_bankExchangeSubMenu.transform.FindChild("BGBlack/IconRight").gameObject.SetActiveRecursively(false);	
			m_bankExchangeSubMenu.transform.FindChild("ButtonBuy").gameObject.SetActiveRecursively(false);
		}
		else
		{
			m_bankExchangeSubMenu.transform.FindChild("BGBlack/IconLeft_Anti").gameObject.SetActiveRecursively(false);	
			m_bankExchangeSubMenu.transform.FindChild("BGBlack/IconRight_Anti").gameObject.SetActiveRecursively(false);	
			m_bankExchangeSubMenu.transform.FindChild("ButtonBuy_Anti").gameObject.SetActiveRecursively(false);
		}
		
		m_subMenuStatus = SubMenuStatus.BANK_EXCHANGE;
		
		// if joystick is on, prepare exchange menu button params
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			Invoke("InitBankExchangeMenuButtonParams", 0.1f);
		}
	}
	
	/// <summary>
	/// Leaves m_bankExchangeNum unchanged, so the exchange methods still log the spent amount after
	/// calling this.
	/// </summary>
	public void HideBankSubMenuExchange()
	{
		PlayHideSubMenuAnimation(m_bankExchangeSubMenu);
		m_subMenuStatus = SubMenuStatus.NONE;
		
		// if joystick is on, restore the previous button params
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{	
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
			
			JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.Active.prevButtonGroup;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.Active.prevWindowState;
			
			JoystickCtrl.Active.ShowArrow();
		}
	}
	
	/// <summary>
	/// Saves the focused state for HideBankSubMenuExchange, then registers the non-anti layout's
	/// buttons. The object found as SubButton triggers SubExchangeNum, the one found as AddButton
	/// triggers AddExchangeNum, and ButtonBuy triggers ExchangeHardToSoft. In the anti layout these
	/// objects are inactive, so none is added and no button gets focus.
	/// </summary>
	void InitBankExchangeMenuButtonParams()
	{
		JoystickCtrl.Active.prevButton = JoystickCtrl.Active.curButton;
		JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
		JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;
		
		GameObject go_ButtonAddNum = m_bankExchangeSubMenu.transform.FindChild("BGBlack/IconLeft/SubButton").gameObject;
		GameObject go_ButtonSubNum = m_bankExchangeSubMenu.transform.FindChild("BGBlack/IconLeft/AddButton").gameObject;
		GameObject gou_ButtonBuy = m_bankExchangeSubMenu.transform.FindChild("ButtonBuy").gameObject;
		
		if(go_ButtonSubNum && go_ButtonSubNum.activeInHierarchy)
		{
			JoystickCtrl.Active.AddToButtonGroup(go_ButtonSubNum, "AddExchangeNum", null, JoystickCtrl.Active.menuBG);
		}
		
		if(go_ButtonAddNum && go_ButtonAddNum.activeInHierarchy)
		{
			JoystickCtrl.Active.AddToButtonGroup(go_ButtonAddNum, "SubExchangeNum", null, JoystickCtrl.Active.menuBG);
		}
		
		if(gou_ButtonBuy && gou_ButtonBuy.activeInHierarchy)
		{
			JoystickCtrl.Active.AddToButtonGroup(gou_ButtonBuy, "ExchangeHardToSoft", null, JoystickCtrl.Active.menuBG);
		}	
		
		JoystickCtrl.Active.SetButtonSequence( JoystickCtrl.Active.menuBG);
	
		if(JoystickCtrl.Active.menuBG.Count > 0)
		{
			JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
		} 
		else
		{
			JoystickCtrl.Active.curButton = null;
		}
		
		JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
		JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.BankExchange;
		
		JoystickCtrl.Active.ShowArrow();
	}

	/// <summary>
	/// Steps the hard-currency amount up by one, capped first at MAX_EXCHANGE_NUM and then at the
	/// player's silicon balance, and shows the soft amount it buys. If HARD_TO_SOFT_RATE were 100
	/// and the player held 3 silicon, taps would give 1, 2, 3, 3 and the right field 100, 200, 300,
	/// 300.
	/// </summary>
	public void AddExchangeNum()
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			int point = JoystickCtrl.Active.GetPosition("AddExchangeNum", null, JoystickCtrl.Active.menuBG);
			
			if(point > -1)
			{
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[point];
			} 
			else
			{
				JoystickCtrl.Active.curButton = null;
			}
			
			JoystickCtrl.Active.ShowArrow();
		}
		
		
		++m_bankExchangeNum;

		if(m_bankExchangeNum > MAX_EXCHANGE_NUM)
		{
			m_bankExchangeNum = MAX_EXCHANGE_NUM;
		} 

		if(m_bankExchangeNum > DataCache.CurrentPlayerInfo.GetRealSilicon())
		{
			m_bankExchangeNum = DataCache.CurrentPlayerInfo.GetRealSilicon();
		}

		m_bankExchangeSubMenuLeftNum.Text = m_bankExchangeNum.ToString();
		m_bankExchangeSubMenuRightNum.Text = (m_bankExchangeNum * HARD_TO_SOFT_RATE).ToString();
	}
	
	/// <summary>
	/// Steps down by one and stops at 0.
	/// </summary>
	public void SubExchangeNum()
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			int point = JoystickCtrl.Active.GetPosition("SubExchangeNum", null, JoystickCtrl.Active.menuBG);
			
			if(point > -1)
			{
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[point];
			} 
			else
			{
				JoystickCtrl.Active.curButton = null;
			}
			
			JoystickCtrl.Active.ShowArrow();
		}
		
		--m_bankExchangeNum;
		
		if(m_bankExchangeNum < 0)
		{
			m_bankExchangeNum = 0;
		}
		
		m_bankExchangeSubMenuLeftNum.Text = m_bankExchangeNum.ToString();
		m_bankExchangeSubMenuRightNum.Text = (m_bankExchangeNum * HARD_TO_SOFT_RATE).ToString();
	}
	
	/// <summary>
	/// Counts in soft currency, stepping by SOFT_TO_HARD_RATE. It is capped at MAX_EXCHANGE_NUM
	/// times the rate, then at gold rounded down to a whole multiple of the rate, so the amount
	/// stays a multiple of the rate. If the rate were 10 and gold 47, the cap is 47 - 7 = 40 and
	/// the right field shows 4.
	/// </summary>
	public void AddExchangeAntiNum()
	{
		m_bankExchangeNum += SOFT_TO_HARD_RATE;
		
		if(m_bankExchangeNum > MAX_EXCHANGE_NUM * SOFT_TO_HARD_RATE)
		{
			m_bankExchangeNum = MAX_EXCHANGE_NUM * SOFT_TO_HARD_RATE;
		} 
		
		if(m_bankExchangeNum > DataCache.CurrentPlayerInfo.GetRealGold())
		{
			m_bankExchangeNum =  DataCache.CurrentPlayerInfo.GetRealGold() - DataCache.CurrentPlayerInfo.GetRealGold() % SOFT_TO_HARD_RATE;
		}

		m_bankExchangeSubMenuLeftNum.Text = m_bankExchangeNum.ToString();
		m_bankExchangeSubMenuRightNum.Text = (m_bankExchangeNum / SOFT_TO_HARD_RATE).ToString();
	}
	
	/// <summary>
	/// Steps down by one rate unit and stops at 0.
	/// </summary>
	public void SubExchangeAntiNum()
	{
		m_bankExchangeNum  -= SOFT_TO_HARD_RATE;
		
		if(m_bankExchangeNum < 0)
		{
			m_bankExchangeNum = 0;
		}
		
		m_bankExchangeSubMenuLeftNum.Text = m_bankExchangeNum.ToString();
		m_bankExchangeSubMenuRightNum.Text = (m_bankExchangeNum / SOFT_TO_HARD_RATE).ToString();
	}
	
	/// <summary>
	/// Spends m_bankExchangeNum silicon for that amount times HARD_TO_SOFT_RATE in gold. The amount
	/// is re-checked against the current balance here, and gold is added only when SubSilicon
	/// reports success.
	/// </summary>
	public void ExchangeHardToSoft()
	{
		if(m_bankExchangeNum <= DataCache.CurrentPlayerInfo.GetRealSilicon())
		{
			if(DataCache.CurrentPlayerInfo.SubSilicon(m_bankExchangeNum))
			{
				DataCache.CurrentPlayerInfo.AddGold(m_bankExchangeNum * HARD_TO_SOFT_RATE);
				
				UpdateText();
				
				HideBankSubMenuExchange();
				
				FlurryManager.LogEventWithPara("SpendGems",  (m_bankExchangeNum + ""), "ExchangeSoft");
			}
		} 

	}
	
	/// <summary>
	/// Spends m_bankExchangeNum gold and adds the integer quotient by SOFT_TO_HARD_RATE as silicon.
	/// The step methods keep the amount a multiple of the rate, so the division leaves no
	/// remainder.
	/// </summary>
	public void ExchangeSoftToHard()
	{
		if(m_bankExchangeNum <= DataCache.CurrentPlayerInfo.GetRealGold())
		{
			if(DataCache.CurrentPlayerInfo.SubGold(m_bankExchangeNum))
			{
				DataCache.CurrentPlayerInfo.AddSilicon((int)(m_bankExchangeNum / SOFT_TO_HARD_RATE));
								
				UpdateText();

				HideBankSubMenuExchange();

				FlurryManager.LogEventWithPara("SpendGold", (m_bankExchangeNum + ""), "ExchangeHard");
			}
		}

	}
	
	/// <summary>
	/// Handles every bank button, using type both as a BankButtonType and as an index into
	/// m_bankList. Type 0 opens Tapjoy offers, 14 opens the non-anti exchange layout and 15 the
	/// anti layout, and any other in-range index buys its entry's currency. Every tap is logged,
	/// and the type is stored in m_curSelectBankButtonType even when the index is out of range.
	/// </summary>
	public void TapBankButton(int type)
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			// With the gamepad on, focus moves to this button in scrollBG and its scroll line is
			// kept in MiddleScrollIndex. For every type but 14, the button is then stored as
			// prevButton, focus is cleared and the arrow hidden.
			int point = JoystickCtrl.Active.GetPosition("TapBankButton", type, JoystickCtrl.Active.scrollBG);
			
			if(point > -1)
			{
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.scrollBG[point];
			} 
			else
			{
				JoystickCtrl.Active.curButton = null;
			}
			
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.ScrollGroup;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
			
			JoystickCtrl.Active.ShowArrow();

			JoystickCtrl.Active.prevButtonMiddle = JoystickCtrl.Active.curButton;
			
			int indexUI = JoystickCtrl.Active.GetPosition("TapBankButton", type, JoystickCtrl.Active.scrollBG);
			
			JoystickCtrl.Active.MiddleScrollIndex = JoystickCtrl.Active.GetScrollLineNum(indexUI);
			
			if(type != 14)
			{
				JoystickCtrl.Active.prevButton = JoystickCtrl.Active.curButton;
				JoystickCtrl.Active.curButton = null;
				JoystickCtrl.Active.HideArrow();
			}
		}
	
		FlurryManager.LogEventWithPara("TapBankButton",((BankButtonType)type).ToString(),"BankButton");
		
		if( 0 == type)
		{
			// UP1按鈕 TAPJOY		
			TapjoyPlugin.ShowOffers();

			m_curSelectBankButtonType = (UIShop.BankButtonType)type;
		} 
		else if (14 == type)
		{
			// Middle
			ShowBankSubMenuExchange(false);

			m_curSelectBankButtonType = (UIShop.BankButtonType)type;
		}
		else if (15 == type)
		{
			//Middle Anti
			ShowBankSubMenuExchange(true);
			
			m_curSelectBankButtonType = (UIShop.BankButtonType)type;
		}
		else 
		{
			bool useGoogleBuy = false;
			if( type >= 0 && type < m_bankList.Length)
			{
				switch(m_bankList[type].m_type)
				{
				case BankButtonType.HARD_1:
				case BankButtonType.HARD_2:
				case BankButtonType.HARD_3:
				case BankButtonType.HARD_4:
				case BankButtonType.HARD_5:
				case BankButtonType.HARD_6:
				case BankButtonType.HARD_7:
					// On a device, the purchase goes to Google Play only when billing support is
					// neither unknown nor unsupported; those two states show a failure prompt
					// instead. On this path useGoogleBuy stays false, so no currency is added in
					// this method.
					if((Application.platform != RuntimePlatform.WindowsEditor) && (Application.platform != RuntimePlatform.OSXEditor))
					{
						if(GooglePlay.Instance.GetIabSupported() == GoogleIabController.BillingSupported.UUNKNOWN)
						{
							ShowPbpPrompt("PURCHASE FAIL", "YOUR DEVICE DOES NOT SUPPORT IN-APP BILLING OR YOU HAVE NO NETWORK CONNECTION."); 
						} 
						else if(GooglePlay.Instance.GetIabSupported() == GoogleIabController.BillingSupported.UNSUPPORTED)
						{
							ShowPbpPrompt("PURCHASE FAIL", "YOUR DEVICE DOES NOT SUPPORT IN-APP BILLING.");
						}
						else
						{
							ShowConnectingIAP();
							GooglePlay.Instance.BuyGoogleItem(m_bankList[type].m_type);	
						}
					}
					else
					{
						useGoogleBuy = true;
					}
					break;
					
				case BankButtonType.SOFT_1:
				case BankButtonType.SOFT_2:
				case BankButtonType.SOFT_3:
				case BankButtonType.SOFT_4:
				case BankButtonType.SOFT_5:
				case BankButtonType.SOFT_6:

					// Same billing checks as the hard packs, with the prompt title taken from the
					// text table.
					if((Application.platform != RuntimePlatform.WindowsEditor) && (Application.platform != RuntimePlatform.OSXEditor))
					{
						if(GooglePlay.Instance.GetIabSupported() == GoogleIabController.BillingSupported.UUNKNOWN)
						{
							ShowPbpPrompt(DataTables.GetTextDataByID(195, LanguageType) /*"GAME CURRENCIES"*/, "YOUR DEVICE DOES NOT SUPPORT IN-APP BILLING OR YOU HAVE NO NETWORK CONNECTION."); 
						} 
						else if(GooglePlay.Instance.GetIabSupported() == GoogleIabController.BillingSupported.UNSUPPORTED)
						{
							ShowPbpPrompt(DataTables.GetTextDataByID(195, LanguageType) /*"GAME CURRENCIES"*/, "YOUR DEVICE DOES NOT SUPPORT IN-APP BILLING.");
						}
						else
						{
							ShowConnectingIAP();
							GooglePlay.Instance.BuyGoogleItem(m_bankList[type].m_type);	
						}
					}
					else
					{
						useGoogleBuy = true;
					}
					break;
				}
			}
			
			// In the Windows or macOS editor there is no billing: the flag is forced on and the
			// entry's m_num is added directly, as silicon for HARD packs or gold for SOFT packs,
			// followed by a success prompt.
			if((Application.platform == RuntimePlatform.WindowsEditor) || (Application.platform == RuntimePlatform.OSXEditor))
			{
				Debug.LogWarning("========= Warning! No payment! Player will get the currency directly!");
				useGoogleBuy = true;
			}
			
			if(useGoogleBuy && (type >= 0 && type < m_bankList.Length))
			{
				switch(m_bankList[type].m_type)
				{
				case BankButtonType.HARD_1:
				case BankButtonType.HARD_2:
				case BankButtonType.HARD_3:
				case BankButtonType.HARD_4:
				case BankButtonType.HARD_5:
				case BankButtonType.HARD_6:
				case BankButtonType.HARD_7:

					DataCache.CurrentPlayerInfo.AddSilicon(m_bankList[type].m_num);

					break;
					
				case BankButtonType.SOFT_1:
				case BankButtonType.SOFT_2:
				case BankButtonType.SOFT_3:
				case BankButtonType.SOFT_4:
				case BankButtonType.SOFT_5:
				case BankButtonType.SOFT_6:
						
					DataCache.CurrentPlayerInfo.AddGold(m_bankList[type].m_num);
					
					break;
				}
				
				ShowBuyResult(true, DataTables.GetTextDataByID(57, LanguageType));
			}
			
			m_curSelectBankButtonType = (UIShop.BankButtonType)type;
		}
	}
}
