/*
 * Builds and drives the shop's skill upgrade panel. ShowSkillSubmenu reads the player's current
 * skill level and the data rows for that level and the next, fills the panel's texts, icon and
 * price, and fills up to four stat rows. It then picks the buy button or the more-coins button by
 * comparing gold with the price. With a joystick on, it saves the scroll-list focus, and
 * InitSkillUpgradeMenuButtonParams later builds the panel's menu group and stores the previous
 * state. HideSkillUpdrade restores that state. SkillLevelUp hides the panel, spends the gold,
 * raises the level and refreshes the matching skill button. GetComponentDataByEquipment is a
 * separate lookup of an equipment piece's data at its current level.
 */
using UnityEngine;
using System.Collections.Generic;
using static Global;

public partial class UIShop : MonoBehaviour
{
	
	/// <summary>
	/// Shows the upgrade panel for the skill whose prefab is named skillName; it is also the skill
	/// name carried by the list buttons.
	/// </summary>
	void ShowSkillSubmenu(string skillName)
	{
		//----------------------------------------------------------------------------
		JoystickCtrl ctrl = JoystickCtrl.Active;
		// Before the panel opens, moves joystick focus to this skill's entry in the scroll group,
		// so InitSkillUpgradeMenuButtonParams can save that focus as the previous state.
		if(ctrl != null && ctrl.TurnOn)
		{
			ctrl.HideArrow();
			
			int selectIndex = ctrl.GetPosition("ShowSkillSubmenu", skillName, ctrl.scrollBG);
			
			// GetPosition returns -1 when the skill is not in scrollBG, and focus is then cleared.
			if(selectIndex > -1){
				ctrl.curButton = (ButtonParams)ctrl.scrollBG[selectIndex];
			}else{
				ctrl.curButton = null;
			}
			
			ctrl.curButtonGroup = JoystickCtrl.ButtonGroup.ScrollGroup;
			ctrl.curWindowState = JoystickCtrl.WindowState.ShopScene;
			ctrl.prevButtonMiddle = ctrl.curButton;
			int prevIndex = ctrl.GetPosition("ShowSkillSubmenu", skillName, ctrl.scrollBG);
			// MiddleScrollIndex is derived from the skill's scroll index through GetScrollLineNum.
			ctrl.MiddleScrollIndex = ctrl.GetScrollLineNum(prevIndex);
		}
		//----------------------------------------------------------------------------
		GameObject originalSkillObj = Actor.GetSkillPerfabObject(skillName);
		if (originalSkillObj != null) 
		{
			Skill originalSkill = originalSkillObj.GetComponent<Skill>();
			if(originalSkill!= null) 
			{
				// A skill whose unlock level is above the player's wave level for this character
				// opens nothing and returns before m_subMenuStatus is set.
				if (DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType)< originalSkill.m_unlockLevel)
				{
					return ;
				}
				
				FlurryManager.LogEventWithPara("PreviewSkill", skillName, "SkillName");
				// Get current and next level skill data.
				int currentSkillLevel = DataCache.CurrentPlayerInfo.GetSkillLevel((int)originalSkill.m_skillType, (int)UICharacterSelect.SelectCharacterType);
				// A row must exist for the current level, because its fields are read directly
				// below; a null next row means the skill is at max level.
				int nextSkillLevel = currentSkillLevel + 1;
				SkillData currentSkillData = DataTables.GetSkillData((int)originalSkill.m_skillType, currentSkillLevel);
				SkillData nextSkillData = DataTables.GetSkillData((int)originalSkill.m_skillType, nextSkillLevel);
				
				// Active SkillSubMenu and SkillCollect.
				GameObject curSkillSubMenu = m_skillSubMenu;
				GameObject curSkillCollect = m_skillCollect;
				// The panel is activated before its children are searched, and the buttons are
				// switched on or off individually further down.
				curSkillSubMenu.SetActiveRecursively(true);
				
				// Find buttons.
				GameObject buttonMoreCoins = curSkillSubMenu.transform.FindChild("ButtonMoreCoins").gameObject;
				GameObject buttonMoreRocks = curSkillSubMenu.transform.FindChild("ButtonMoreRocks").gameObject;
				
				// Find text.
				SpriteText describeText = curSkillSubMenu.transform.FindChild("BGBlack/ScrollList/Mover/DescribeTxt").GetComponent<SpriteText>();
				SpriteText skillLevelText = curSkillSubMenu.transform.FindChild("BGBlack/ICON/LevelTxt").GetComponent<SpriteText>();
				SpriteText skillNameText = curSkillSubMenu.transform.FindChild("NameTxt").GetComponent<SpriteText>();
				
				// Find Skill UV and Add Skill UV
				PackedSprite skillUV = curSkillSubMenu.transform.FindChild("BGBlack/ICON").GetComponent<PackedSprite>();
				EZScreenPlacement skillUVScreen = curSkillSubMenu.transform.FindChild("BGBlack/ICON").GetComponent<EZScreenPlacement>();
				
				UIButton btnLevelup = curSkillSubMenu.transform.FindChild("ButtonLevelUp").GetComponent<UIButton>();
				SpriteText levelupTxt = curSkillSubMenu.transform.FindChild("Money/MoneyNumText").GetComponent<SpriteText>();
				EZScreenPlacement moneyIconEZ =  curSkillSubMenu.transform.FindChild("Money/MoneyIcon").GetComponent<EZScreenPlacement>();
				PackedSprite moneyIcon = curSkillSubMenu.transform.FindChild("Money/MoneyIcon").GetComponent<PackedSprite>();
				SpriteText maxText = curSkillSubMenu.transform.FindChild("MaxText").GetComponent<SpriteText>();
				
				SpriteText upgradeTxt = btnLevelup.transform.FindChild("UpgradeText").GetComponent<SpriteText>();
				
				// Set desribe text.
				UIScrollList curScrollList = curSkillSubMenu.transform.FindChild("BGBlack/ScrollList").GetComponent<UIScrollList>();
				
				// The skill's icon in m_skillCollect is looked up by UI_NAME; its UVs then give
				// the panel icon the same image.
				PackedSprite curIcon = curSkillCollect.transform.FindChild(originalSkill.UI_NAME).GetComponent<PackedSprite>();
				EZScreenPlacement curSkillScreen = curSkillCollect.transform.FindChild(originalSkill.UI_NAME).GetComponent<EZScreenPlacement>();
				
				skillUV.SetUVs(curIcon.GetUVs());
				describeText.Text = DataTables.GetTextDataByID(originalSkill.m_describeId, LanguageType);
				// Set skill name.
				skillNameText.Text = DataTables.GetTextDataByID(originalSkill.m_nameTextId, LanguageType);
				// The level label is text entry 46 with the current level number appended.
				skillLevelText.Text = DataTables.GetTextDataByID(46, LanguageType) + currentSkillLevel;
				// Set skill max level.
				maxText.Text = DataTables.GetTextDataByID(7, LanguageType);
				// Reflows the description list after its text changes and scrolls it to the top,
				// so a long text from a previous skill does not leave the view scrolled down.
				curScrollList.RepositionItems();
				curScrollList.ScrollToItem(0, 0);
				
				// Setting button param.
				btnLevelup.ButtonStrParam = skillName;
				if (nextSkillData != null) {
					levelupTxt.Text = nextSkillData.m_upgrade_cost.ToString();
				} else {
					levelupTxt.Text = string.Empty;
				}
				
				// Change level up money icon position.
				int moneyWidth = (int)(levelupTxt.TotalScreenWidth * levelupTxt.transform.localScale.x);
				// Centers the price under the coin icon by moving the icon left by half the scaled
				// text width, using integer division. For example, width 60 at scale 1.5 gives 90,
				// so the offset is -45.
				moneyIconEZ.PositionOnScreen(new Vector3(-moneyWidth / 2, 0, 0));
				
				// Change upgrade text.
				upgradeTxt.Text = DataTables.GetTextDataByID(6, LanguageType);
				
				GameObject record1 = curSkillSubMenu.transform.FindChild("Recoder1").gameObject;
				GameObject record2 = curSkillSubMenu.transform.FindChild("Recoder2").gameObject;
				GameObject record3 = curSkillSubMenu.transform.FindChild("Recoder3").gameObject;
				GameObject record4 = curSkillSubMenu.transform.FindChild("Recoder4").gameObject;
				
				// Rows are filled in reverse order of their names, so the first stat shown goes
				// into Recoder4 and Recoder1 is used last.
				List<GameObject> recoderList = new List<GameObject>();
				recoderList.Add(record4);
				recoderList.Add(record3);
				recoderList.Add(record2);
				recoderList.Add(record1);
				
				// current level data.
				// just write the data we need for showing data.
				float currentLevelDuration = currentSkillData.m_duration;
				int currentLevelEnergyOrb = currentSkillData.m_energy_orb_number;
				int currentLevelValkyrie = currentSkillData.m_valkyrie_number;
				int currentLevelAttackPower = currentSkillData.m_attack_power;
				float currentLevelAttackInterval = currentSkillData.m_attack_interval;
				float currentLevelRadius = currentSkillData.m_radius;
				float currentLevelSlowTime = currentSkillData.m_slowTime;
				int currentLevelShieldHp = currentSkillData.m_shieldHp;
				float currentLevelCoolDown = currentSkillData.m_skillCd;
				
				// target level data.
				// just write the data we need for showing data.
				float targetLevelDuration = currentLevelDuration;
				int targetLevelEnergyOrb = currentLevelEnergyOrb;
				int targetLevelValkyrie = currentLevelValkyrie;
				int targetLevelAttackPower = currentLevelAttackPower;
				float targetLevelAttackInterval = currentLevelAttackInterval;
				float targetLevelRadius = currentLevelRadius;
				float targetLevelSlowTime = currentLevelSlowTime;
				int targetLevelShieldHp = currentLevelShieldHp;
				float targetLevelCoolDown = currentLevelCoolDown;
				
				// Has next level.
				if (nextSkillData != null) {
					targetLevelDuration = nextSkillData.m_duration;
					targetLevelEnergyOrb = nextSkillData.m_energy_orb_number;
					targetLevelValkyrie = nextSkillData.m_valkyrie_number;
					targetLevelAttackPower = nextSkillData.m_attack_power;
					targetLevelAttackInterval = nextSkillData.m_attack_interval;
					targetLevelRadius = nextSkillData.m_radius;
					targetLevelSlowTime = nextSkillData.m_slowTime;
					targetLevelShieldHp = nextSkillData.m_shieldHp;
					targetLevelCoolDown = nextSkillData.m_skillCd;
				}
				
				// Stats are tried in a fixed order, and a stat gets a row only if its
				// current-level value is above zero. For example, a skill with duration, radius
				// and cooldown fills Recoder4, Recoder3 and Recoder2, leaving recoderIndex at 3.
				// Once four rows are used, the index check skips the remaining stats.
				int recoderIndex = 0;
				
				if (currentLevelDuration > 0 && recoderIndex < recoderList.Count) {
					processRecodeShow(recoderList[recoderIndex], DataTables.GetTextDataByID(60, LanguageType), 
					                  currentLevelDuration, targetLevelDuration, false, string.Empty);
					
					recoderIndex++;
				}
				
				if (currentLevelEnergyOrb > 0 && recoderIndex < recoderList.Count) {
					processRecodeShow(recoderList[recoderIndex], DataTables.GetTextDataByID(61, LanguageType), 
					                  currentLevelEnergyOrb, targetLevelEnergyOrb, false, string.Empty);
					
					recoderIndex++;
				}
				
				if (currentLevelValkyrie > 0 && recoderIndex < recoderList.Count) {
					processRecodeShow(recoderList[recoderIndex], DataTables.GetTextDataByID(62, LanguageType), 
					                  currentLevelValkyrie, targetLevelValkyrie, false, string.Empty);
					
					recoderIndex++;
				}
				
				// Attack power uses text entry 41, and its values may be scaled before display.
				if (currentLevelAttackPower > 0 && recoderIndex < recoderList.Count) {
					
					int actualCurrentLevelAttackPower = currentLevelAttackPower;
					int actualTargetLevelAttackPower = targetLevelAttackPower;
					
					if (originalSkill.m_skillType == Skill.SKILL_TYPE.ADRENALINE 
					    && UICharacterSelect.SelectCharacterType == CharIndex.Explode) {
						// For ADRENALINE on the Explode character, both shown attack values are
						// multiplied by Global.ExploaderFixAttack and truncated to int. Only the
						// display is scaled here; the data rows are unchanged.
						actualCurrentLevelAttackPower = (int)((float)actualCurrentLevelAttackPower * Global.ExploaderFixAttack);
						actualTargetLevelAttackPower = (int)((float)actualTargetLevelAttackPower * Global.ExploaderFixAttack);
					}
					
					processRecodeShow(recoderList[recoderIndex], DataTables.GetTextDataByID(41, LanguageType), 
					                  actualCurrentLevelAttackPower, actualTargetLevelAttackPower, false, string.Empty);
					
					recoderIndex++;
				}
				
				if (currentLevelAttackInterval > 0 && recoderIndex < recoderList.Count) {
					processRecodeShow(recoderList[recoderIndex], DataTables.GetTextDataByID(63, LanguageType), 
					                  currentLevelAttackInterval, targetLevelAttackInterval, true, string.Empty);
					
					recoderIndex++;
				}
				
				if (currentLevelRadius > 0 && recoderIndex < recoderList.Count) {
					
					// BLACK_HOLE and VACUUM label their radius with text entry 264; every other
					// skill uses 56.
					if(originalSkill.m_skillType == Skill.SKILL_TYPE.BLACK_HOLE 
					   || originalSkill.m_skillType == Skill.SKILL_TYPE.VACUUM) {
						
						processRecodeShow(recoderList[recoderIndex], DataTables.GetTextDataByID(264, LanguageType), 
						                  currentLevelRadius, targetLevelRadius, false, string.Empty);
					} else {
						
						processRecodeShow(recoderList[recoderIndex], DataTables.GetTextDataByID(56, LanguageType), 
						                  currentLevelRadius, targetLevelRadius, false, string.Empty);
					}
					
					recoderIndex++;
				}
				
				if (currentLevelSlowTime > 0 && recoderIndex < recoderList.Count) {
					processRecodeShow(recoderList[recoderIndex], DataTables.GetTextDataByID(63, LanguageType), 
					                  currentLevelSlowTime, targetLevelSlowTime, true, string.Empty);
					
					recoderIndex++;
				}
				
				if (currentLevelShieldHp > 0 && recoderIndex < recoderList.Count) {
					processRecodeShow(recoderList[recoderIndex], DataTables.GetTextDataByID(64, LanguageType), 
					                  currentLevelShieldHp, targetLevelShieldHp, false, string.Empty);
					
					recoderIndex++;
				}
				
				if (currentLevelCoolDown > 0 && recoderIndex < recoderList.Count) {
					processRecodeShow(recoderList[recoderIndex], DataTables.GetTextDataByID(65, LanguageType), 
					                  currentLevelCoolDown, targetLevelCoolDown, true, string.Empty);
					
					recoderIndex++;
				}
				
				// Rows below recoderIndex are shown and the rest hidden, so rows left over from a
				// previously shown skill disappear.
				for (int i = 0; i < recoderList.Count; i++) {
					if (i < recoderIndex) {
						recoderList[i].SetActiveRecursively(true);
					} else {
						recoderList[i].SetActiveRecursively(false);
					}
				}
				
				// At max level the price, coin icon and all purchase buttons are hidden, and the
				// blink animation is stopped first so it cannot keep changing the hidden price.
				if (nextSkillData == null) {
					// Hide level up button and show max text when current skill level is max level.
					maxText.Hide(false);
					btnLevelup.gameObject.SetActiveRecursively(false);
					buttonMoreCoins.SetActiveRecursively(false);
					buttonMoreRocks.SetActiveRecursively(false);
					levelupTxt.animation.Stop();
					levelupTxt.Hide(true);
					moneyIcon.Hide(true);
				} else {
					// Hide max text, show level up button or more coins button when current skill level is not max level.
					maxText.Hide(true);
					levelupTxt.Hide(false);
					moneyIcon.Hide(false);
					// Compares GetRealGold with the next level's cost. If the player is short, the
					// more-coins button replaces the level-up button and the price blinks red. The
					// rocks button is hidden in both branches.
					if (DataCache.CurrentPlayerInfo.GetRealGold() < nextSkillData.m_upgrade_cost) {
						btnLevelup.gameObject.SetActiveRecursively(false);
						buttonMoreCoins.SetActiveRecursively(true);
						buttonMoreRocks.SetActiveRecursively(false);
						levelupTxt.SetColor(MenuColorRed);
						levelupTxt.animation.Play(Global.Animation_Blink, PlayMode.StopAll);
					} else {
						btnLevelup.gameObject.SetActiveRecursively(true);
						buttonMoreCoins.SetActiveRecursively(false);
						buttonMoreRocks.SetActiveRecursively(false);
						levelupTxt.SetColor(MenuColorWhite);
						levelupTxt.animation.Play(Global.Animation_Static, PlayMode.StopAll);
					}
				}
				
				PlayShowSubMenuAnimation(curSkillSubMenu);
			}
			
		}
		// Reached even when the prefab or its Skill component is missing, in which case no panel
		// was shown.
		m_subMenuStatus = SubMenuStatus.SKILL_UPGRADE;
		
		// The joystick menu is built through Invoke by method name, 0.1 seconds later, so renaming
		// InitSkillUpgradeMenuButtonParams breaks this call silently.
		if (JoystickCtrl.Active != null && JoystickCtrl.Active.TurnOn) {
			//-----------------------------------------------------------------------------
			Invoke("InitSkillUpgradeMenuButtonParams", 0.1f);
			//-----------------------------------------------------------------------------
		}
		
	}
	
	/// <summary>
	/// Builds the joystick menu group from whichever purchase buttons ShowSkillSubmenu left active.
	/// It saves the current focus, group and window state as the previous ones, which
	/// HideSkillUpdrade later restores.
	/// </summary>
	void InitSkillUpgradeMenuButtonParams()
	{
		JoystickCtrl ctrl = JoystickCtrl.Active;
		if(ctrl != null && ctrl.TurnOn)
		{
			// Clears menuBG first, so buttons from an earlier panel do not stay in the group.
			ctrl.ClearButtonGroup(ctrl.menuBG);
			ctrl.prevButton = ctrl.curButton;
			ctrl.prevButtonGroup = ctrl.curButtonGroup;
			ctrl.prevWindowState = ctrl.curWindowState;
			
			GameObject buttonMoreCoins = m_skillSubMenu.transform.FindChild("ButtonMoreCoins").gameObject;
			GameObject buttonLevelUp = m_skillSubMenu.transform.FindChild("ButtonLevelUp").gameObject;
			
			if(buttonMoreCoins != null && buttonMoreCoins.activeInHierarchy){
				// Only active buttons are added. More-coins goes in first, and when neither button
				// is active the group is empty and focus is cleared.
				ctrl.AddToButtonGroup(buttonMoreCoins, "TapBank", null, ctrl.menuBG);
			}
			
			if(buttonLevelUp != null && buttonLevelUp.activeInHierarchy){
				// The skill name stored on the button by ShowSkillSubmenu travels with the
				// SkillLevelUp action name, so the joystick upgrade acts on the same skill.
				object objParam = buttonLevelUp.transform.GetComponent<UIButton>().ButtonStrParam;
				ctrl.AddToButtonGroup(buttonLevelUp, "SkillLevelUp", objParam, ctrl.menuBG);
			}
			
			if(ctrl.menuBG.Count > 0){
				ctrl.curButton = (ButtonParams)ctrl.menuBG[0];
			}else{
				ctrl.curButton = null;
			}
			ctrl.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
			ctrl.curWindowState = JoystickCtrl.WindowState.SkillUpgrade;
			ctrl.ShowArrow();
		}
	}
	
	/// <summary>
	/// Buys one level of the named skill. The panel is hidden first and is not reopened, and
	/// nothing is bought when the skill is at max level or SubGold reports that the gold could not
	/// be spent.
	/// </summary>
	void SkillLevelUp(string skillName)
	{	
		HideSkillUpdrade();
		
		GameObject originalSkillObj = Actor.GetSkillPerfabObject(skillName);
		if (originalSkillObj != null) 
		{
			Skill originalSkill = originalSkillObj.GetComponent<Skill>();
			
			if(originalSkill!= null) 
			{
				// current level.
				int currentSkillLevel = DataCache.CurrentPlayerInfo.GetSkillLevel((int)originalSkill.m_skillType, (int)UICharacterSelect.SelectCharacterType);
				// next level.
				int nextSkillLevel = currentSkillLevel + 1;
				
				// Get the skill data of next level.
				SkillData nextSkillData = DataTables.GetSkillData((int)originalSkill.m_skillType, nextSkillLevel);
				
				if (nextSkillData != null) {
					// Spend money success.
					if (DataCache.CurrentPlayerInfo.SubGold(nextSkillData.m_upgrade_cost)) {
						// Increase skill level of the skill.
						DataCache.CurrentPlayerInfo.SkillLevelUp((int)originalSkill.m_skillType, (int)UICharacterSelect.SelectCharacterType);
						// The event is logged after SkillLevelUp, so it records the new level;
						// GetSkillLevel is read again instead of reusing nextSkillLevel.
						FlurryManager.LogEventWithPara("UpgradeSkill", string.Empty + DataCache.CurrentPlayerInfo.GetSkillLevel
						                               ((int)originalSkill.m_skillType, (int)UICharacterSelect.SelectCharacterType), skillName);
						
						// Refreshes the texts after the gold is spent and the level raised, so the
						// shown values are the new ones.
						UpdateText();
						FlurryManager.LogEventWithPara("SpendCoins", string.Empty + nextSkillData.m_upgrade_cost, "SkillLevelUp");
						
						// Find skill button.
						for (int i = 0; i < m_skillScroll.Count; i++) {
							GameObject scrollObj = m_skillScroll.GetItem(i).gameObject;
							
							for (int j = 0; j < scrollObj.transform.GetChildCount(); j ++) {
								GameObject curSkillButton = scrollObj.transform.GetChild(j).gameObject;
								string rightID = curSkillButton.transform.FindChild("Button").GetComponent<UIButton>().ButtonStrParam;
								// Found target skill button.
								if (rightID == skillName) {
									UpdateSkillButton(skillName, curSkillButton);
									
									m_skillScroll.PositionItems();
									return;
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Does nothing unless the panel is active. It plays the hide animation, resets
	/// m_subMenuStatus, and restores the joystick focus, group and window state saved by
	/// InitSkillUpgradeMenuButtonParams.
	/// </summary>
	void HideSkillUpdrade()
	{
		if(m_skillSubMenu.active)
		{
			PlayHideSubMenuAnimation(m_skillSubMenu);
			m_subMenuStatus = SubMenuStatus.NONE;
			
			
			// JoytickCtrl
			JoystickCtrl ctrl = JoystickCtrl.Active;
			if(ctrl != null && ctrl.TurnOn)
			{
				// The panel's buttons are removed from menuBG before focus returns to the saved
				// button.
				ctrl.ClearButtonGroup(ctrl.menuBG);
				ctrl.curButton = ctrl.prevButton;
				ctrl.curButtonGroup = ctrl.prevButtonGroup;
				ctrl.curWindowState = ctrl.prevWindowState;
				
				ctrl.ShowArrow();
			}	
		}
	}
	
	/// <summary>
	/// Returns the data row for an equipment piece at the player's current level for that piece. It
	/// returns null for any equip type other than weapon, hat, upper or pants, when no component
	/// name or prefab is found, or when the prefab lacks EquipComponent.
	/// </summary>
	ComponentData GetComponentDataByEquipment(Actor.EquipEnum equipType, string equipmentName) {
		string componentName = string.Empty;
		
		if (equipType == Actor.EquipEnum.Weapon) {
			componentName = DataCache.CurrentPlayerInfo.GetWeaponComponentName(UIShop.SelectCharacterType, equipmentName);
		} else if (equipType == Actor.EquipEnum.Hat || equipType == Actor.EquipEnum.Upper || equipType == Actor.EquipEnum.Pants) {
			// The equip value is cast to Armor.Category and then shifted down by one, so each
			// armor category is one below the equip value's underlying number.
			componentName = DataCache.CurrentPlayerInfo.GetArmorComponentName(UIShop.SelectCharacterType, 
			                                                                                 (Armor.Category)equipType - 1, equipmentName);
		}
		
		if (!string.IsNullOrEmpty(componentName)) {
			GameObject equipmentObj = Actor.GetComponentPerfabObject(componentName);
			
			if (equipmentObj != null) {
				EquipComponent originalEquipment = equipmentObj.GetComponent<EquipComponent>();
				// Get level of equipment.
				if (originalEquipment != null) {
					// The level is looked up by the component's type for
					// UIShop.SelectCharacterType, and that level selects the row returned from
					// DataTables.
					int equipmentLevel = DataCache.CurrentPlayerInfo.GetComponentLevel((int)originalEquipment.m_componentType,
					                                                                                  (int)SelectCharacterType);
					// Get current component data.
					ComponentData currentEquipmentData = DataTables.GetComponentData((int)originalEquipment.m_componentType,
					                                                                 equipmentLevel);
					
					return currentEquipmentData;
				}
			}
		}
		
		return null;
	}
}
