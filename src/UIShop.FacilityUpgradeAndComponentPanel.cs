/*
 * Handles two shop actions: buying a base facility upgrade with gold, and filling and opening the
 * upgrade panel for one vehicle component. FacilitiesUpgrade looks up the current and next level
 * rows and charges the next row's cost. On success it raises the level, refreshes the shop text,
 * closes the facilities submenu and redraws the matching button in the facilities scroll.
 * ShowComponentSubmenu fills the reused m_componentSubMenu from the data tables for the current
 * and next level, picks the price and button state, shows up to four stat rows and plays the show
 * animation. With a gamepad active, it schedules InitComponentUpgradeMenuButtonParams, which saves
 * the current JoystickCtrl focus into the prev* fields and builds the menu group from the visible
 * buttons; HideFacilitiesUpgrade restores focus from those prev* fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UIShop : MonoBehaviour
{
	/// <summary>
	/// Closes the facilities submenu and, with a gamepad on, hands navigation back to the button,
	/// group and window state saved in JoystickCtrl's prev* fields.
	/// </summary>
	private void HideFacilitiesUpgrade()
	{
		// Acts only while the submenu is active, so calling it again after the panel closed
		// changes neither the status nor the gamepad focus.
		if (m_facilitiesSubMenu.active)
		{
			PlayHideSubMenuAnimation(m_facilitiesSubMenu);
			m_subMenuStatus = UIShop.SubMenuStatus.NONE;
			// The (bool) cast uses Unity object truthiness, so a destroyed JoystickCtrl counts as
			// absent just like null.
			if ((bool)JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
			{
				// The menu group is emptied before focus is restored, so the closed panel's
				// buttons can no longer be reached by gamepad navigation.
				JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
				JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
				JoystickCtrl.Active.curButtonGroup = JoystickCtrl.Active.prevButtonGroup;
				JoystickCtrl.Active.curWindowState = JoystickCtrl.Active.prevWindowState;
				JoystickCtrl.Active.ShowArrow();
			}
		}
	}

	/// <summary>
	/// The level is kept per facility type and per selected character type. The price comes from
	/// the next level's row, not the current one: at level 2 the player pays the m_upgradeCost
	/// stored in the level 3 row.
	/// </summary>
	private void FacilitiesUpgrade(int type)
	{
		int level = DataCache.CurrentPlayerInfo.GetFacilitiesLevel(type, (int)UICharacterSelect.SelectCharacterType);
		FacilitiesData facilitiesData = DataTables.GetFacilitiesData(type, level);
		FacilitiesData nextFacilitiesData = DataTables.GetFacilitiesData(type, level + 1);
		// Order matters: SubGold runs last, so gold is taken only when both rows exist. At the top
		// level the level+1 row is missing and the method returns without charging. A failed
		// SubGold also returns with no message and no change.
		if (facilitiesData == null || nextFacilitiesData == null || !DataCache.CurrentPlayerInfo.SubGold(nextFacilitiesData.m_upgradeCost))
		{
			return;
		}
		// The level is raised only after payment succeeded.
		DataCache.CurrentPlayerInfo.FacilitiesUpLevel(type, (int)UICharacterSelect.SelectCharacterType);
		UpdateText();
		HideFacilitiesUpgrade();
		// The cost is logged as text built by concatenating it onto an empty string, e.g. "150".
		FlurryManager.LogEventWithPara("SpendCoins", string.Empty + nextFacilitiesData.m_upgradeCost, "FacilityLevelUp");
		// Each scroll item holds several facility buttons as children, and the one whose "Button"
		// child carries ButtonParam equal to type is redrawn. The method returns after the first
		// match. If the prefab or its FacilitiesBase is missing, the search simply goes on and
		// nothing is redrawn.
		for (int i = 0; i < m_facilitiesScroll.Count; i++)
		{
			GameObject scrollItem = m_facilitiesScroll.GetItem(i).gameObject;
			for (int j = 0; j < scrollItem.transform.GetChildCount(); j++)
			{
				GameObject facilityItem = scrollItem.transform.GetChild(j).gameObject;
				// Assumes every child of every scroll item has a child named "Button" with a
				// UIButton on it.
				int buttonParam = facilityItem.transform.FindChild("Button").GetComponent<UIButton>().ButtonParam;
				if (buttonParam != type)
				{
					continue;
				}
				GameObject facilitiesPerfab = FacilitiesManager.Active.GetFacilitiesPerfab(type);
				if ((bool)facilitiesPerfab)
				{
					FacilitiesBase facilitiesBase = facilitiesPerfab.GetComponent<FacilitiesBase>();
					if ((bool)facilitiesBase)
					{
						UpdateFacilitiesButton(facilitiesBase, facilityItem);
						// The scroll is laid out again because the redrawn button may have changed
						// its contents.
						m_facilitiesScroll.PositionItems();
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Fills the component upgrade panel for the part named componentName. The panel object is
	/// reused, so every label, icon and button is set or hidden explicitly on each call. Otherwise
	/// state from the previously shown part would remain.
	/// </summary>
	private void ShowComponentSubmenu(string componentName)
	{
		if ((bool)JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.HideArrow();
			// GetPosition returns -1 when the name is not in scrollBG; focus is then cleared
			// rather than left on a stale item.
			int position = JoystickCtrl.Active.GetPosition("ShowComponentSubmenu", componentName, JoystickCtrl.Active.scrollBG);
			if (position > -1)
			{
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.scrollBG[position];
			}
			else
			{
				JoystickCtrl.Active.curButton = null;
			}
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.ScrollGroup;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
			// The focused scroll item and its line number are kept so navigation can return to the
			// same place in the scroll.
			JoystickCtrl.Active.prevButtonMiddle = JoystickCtrl.Active.curButton;
			int scrollLine = JoystickCtrl.Active.GetPosition("ShowComponentSubmenu", componentName, JoystickCtrl.Active.scrollBG);
			JoystickCtrl.Active.MiddleScrollIndex = JoystickCtrl.Active.GetScrollLineNum(scrollLine);
		}
		// Stored before the prefab checks, so the preview name changes even when no prefab or
		// EquipComponent is found.
		m_curPreviewComponentName = componentName;
		GameObject componentPerfabObject = Actor.GetComponentPerfabObject(componentName);
		if ((bool)componentPerfabObject)
		{
			EquipComponent equipComponent = componentPerfabObject.GetComponent<EquipComponent>();
			if ((bool)equipComponent)
			{
				int componentLevel = DataCache.CurrentPlayerInfo.GetComponentLevel((int)equipComponent.m_componentType, (int)SelectCharacterType);
				// nextLevel is the next level. A null nextComponentData below marks the part as already at
				// its top level, which drives the max-level branch of the price display.
				int nextLevel = componentLevel + 1;
				ComponentData componentData = DataTables.GetComponentData((int)equipComponent.m_componentType, componentLevel);
				ComponentData nextComponentData = DataTables.GetComponentData((int)equipComponent.m_componentType, nextLevel);
				GameObject subMenu = m_componentSubMenu;
				GameObject componentCollect = m_componentCollect;
				subMenu.SetActiveRecursively(true);
				Transform nameTxtTransform = subMenu.transform.FindChild("NameTxt");
				SpriteText nameTxt = nameTxtTransform.GetComponent<SpriteText>();
				nameTxt.Text = DataTables.GetTextDataByID(equipComponent.m_nameTextId, LanguageType);
				Transform describeTxt1Transform = subMenu.transform.FindChild("BGBlack/ScrollList/Mover/DescribeTxt1");
				Transform describeTxt2Transform = subMenu.transform.FindChild("BGBlack/ScrollList/Mover/DescribeTxt2");
				SpriteText describeTxt1 = describeTxt1Transform.GetComponent<SpriteText>();
				SpriteText describeTxt2 = describeTxt2Transform.GetComponent<SpriteText>();
				// Every listed type reads the same two description ids. A type not listed here
				// keeps whatever description text the panel showed before.
				switch (equipComponent.m_componentType)
				{
				case EquipComponent.ComponentType.ADDON_FROSTCLIP:
					describeTxt1.Text = DataTables.GetTextDataByID(equipComponent.m_describeId_1, LanguageType);
					describeTxt2.Text = DataTables.GetTextDataByID(equipComponent.m_describeId_2, LanguageType);
					break;
				case EquipComponent.ComponentType.ADDON_CURSECLIP:
					describeTxt1.Text = DataTables.GetTextDataByID(equipComponent.m_describeId_1, LanguageType);
					describeTxt2.Text = DataTables.GetTextDataByID(equipComponent.m_describeId_2, LanguageType);
					break;
				case EquipComponent.ComponentType.ADDON_STUNBULLET:
					describeTxt1.Text = DataTables.GetTextDataByID(equipComponent.m_describeId_1, LanguageType);
					describeTxt2.Text = DataTables.GetTextDataByID(equipComponent.m_describeId_2, LanguageType);
					break;
				case EquipComponent.ComponentType.ADDON_CURSEBULLET:
					describeTxt1.Text = DataTables.GetTextDataByID(equipComponent.m_describeId_1, LanguageType);
					describeTxt2.Text = DataTables.GetTextDataByID(equipComponent.m_describeId_2, LanguageType);
					break;
				case EquipComponent.ComponentType.ADDON_HECLIP:
					describeTxt1.Text = DataTables.GetTextDataByID(equipComponent.m_describeId_1, LanguageType);
					describeTxt2.Text = DataTables.GetTextDataByID(equipComponent.m_describeId_2, LanguageType);
					break;
				case EquipComponent.ComponentType.ADDON_GLASSES:
					describeTxt1.Text = DataTables.GetTextDataByID(equipComponent.m_describeId_1, LanguageType);
					describeTxt2.Text = DataTables.GetTextDataByID(equipComponent.m_describeId_2, LanguageType);
					break;
				case EquipComponent.ComponentType.ADDON_SHIELD:
					describeTxt1.Text = DataTables.GetTextDataByID(equipComponent.m_describeId_1, LanguageType);
					describeTxt2.Text = DataTables.GetTextDataByID(equipComponent.m_describeId_2, LanguageType);
					break;
				case EquipComponent.ComponentType.ADDON_SPEED:
					describeTxt1.Text = DataTables.GetTextDataByID(equipComponent.m_describeId_1, LanguageType);
					describeTxt2.Text = DataTables.GetTextDataByID(equipComponent.m_describeId_2, LanguageType);
					break;
				}
				Transform levelTxtTransform = subMenu.transform.FindChild("BGBlack/ICON/LevelTxt");
				SpriteText levelTxt = levelTxtTransform.GetComponent<SpriteText>();
				// Label text 46 followed by the level number, e.g. level 3 gives that text with
				// "3" appended.
				levelTxt.Text = DataTables.GetTextDataByID(46, LanguageType) + componentLevel;
				Transform iconTransform = subMenu.transform.FindChild("BGBlack/ICON");
				PackedSprite iconSprite = iconTransform.GetComponent<PackedSprite>();
				// The icon reuses the UVs of the sprite named UI_NAME under m_componentCollect, so
				// that collection must contain a child with exactly that name.
				Transform collectIconTransform = componentCollect.transform.FindChild(equipComponent.UI_NAME);
				PackedSprite collectIconSprite = collectIconTransform.GetComponent<PackedSprite>();
				iconSprite.SetUVs(collectIconSprite.GetUVs());
				Transform chosenBGTransform = subMenu.transform.FindChild("BGBlack/ICON/ChosenBG");
				PackedSprite chosenBG = chosenBGTransform.GetComponent<PackedSprite>();
				chosenBG.Hide(true);
				Transform iconPlacementTransform = m_componentSubMenu.transform.FindChild("BGBlack/ICON");
				EZScreenPlacement iconPlacement = iconPlacementTransform.GetComponent<EZScreenPlacement>();
				// The icon is moved to screen x -266, keeping its current y and z.
				iconPlacement.PositionOnScreen(new Vector3(-266f, iconPlacement.screenPos.y, iconPlacement.screenPos.z));
				Transform iconArrowTransform = subMenu.transform.FindChild("BGBlack/ICON_Arrow");
				PackedSprite iconArrow = iconArrowTransform.GetComponent<PackedSprite>();
				iconArrow.Hide(true);
				Transform gunnerOutfitsTransform = subMenu.transform.FindChild("BGBlack/ICON_Gunner_Outfits");
				PackedSprite gunnerOutfitsIcon = gunnerOutfitsTransform.GetComponent<PackedSprite>();
				Transform gunnerWeaponTransform = subMenu.transform.FindChild("BGBlack/ICON_Gunner_Weapon");
				PackedSprite gunnerWeaponIcon = gunnerWeaponTransform.GetComponent<PackedSprite>();
				Transform explodeOutfitsTransform = subMenu.transform.FindChild("BGBlack/ICON_Explode_Outfits");
				PackedSprite explodeOutfitsIcon = explodeOutfitsTransform.GetComponent<PackedSprite>();
				Transform explodeWeaponTransform = subMenu.transform.FindChild("BGBlack/ICON_Explode_Weapon");
				PackedSprite explodeWeaponIcon = explodeWeaponTransform.GetComponent<PackedSprite>();
				Transform targetBGTransform = subMenu.transform.FindChild("BGBlack/ICON_TargetBG");
				PackedSprite targetBG = targetBGTransform.GetComponent<PackedSprite>();
				// These extra icons and the target background are hidden every time this panel is
				// built.
				gunnerOutfitsIcon.Hide(true);
				gunnerWeaponIcon.Hide(true);
				explodeOutfitsIcon.Hide(true);
				explodeWeaponIcon.Hide(true);
				targetBG.Hide(true);
				Transform moneyTransform = subMenu.transform.FindChild("Money");
				GameObject moneyObject = moneyTransform.gameObject;
				Transform moneyIconTransform = subMenu.transform.FindChild("Money/MoneyIcon");
				PackedSprite moneyIcon = moneyIconTransform.GetComponent<PackedSprite>();
				Transform hardMoneyIconTransform = subMenu.transform.FindChild("Money/HardMoneyIcon");
				PackedSprite hardMoneyIcon = hardMoneyIconTransform.GetComponent<PackedSprite>();
				Transform moneyNumTextTransform = subMenu.transform.FindChild("Money/MoneyNumText");
				SpriteText moneyNumText = moneyNumTextTransform.GetComponent<SpriteText>();
				Transform maxTextTransform = subMenu.transform.FindChild("MaxText");
				SpriteText maxText = maxTextTransform.GetComponent<SpriteText>();
				maxText.Text = DataTables.GetTextDataByID(7, LanguageType);
				maxText.Hide(true);
				Transform equipedTextTransform = subMenu.transform.FindChild("EquipedText");
				SpriteText equipedText = equipedTextTransform.GetComponent<SpriteText>();
				equipedText.Text = DataTables.GetTextDataByID(14, LanguageType);
				equipedText.Hide(true);
				Transform buttonMoreCoinsTransform = subMenu.transform.FindChild("ButtonMoreCoins");
				GameObject buttonMoreCoins = buttonMoreCoinsTransform.gameObject;
				Transform buttonMoreRocksTransform = subMenu.transform.FindChild("ButtonMoreRocks");
				GameObject buttonMoreRocks = buttonMoreRocksTransform.gameObject;
				EZScreenPlacement moreCoinsPlacement = buttonMoreCoins.GetComponent<EZScreenPlacement>();
				// Both top-up buttons are placed at screen x 120; which of them shows is decided
				// by the price branch below.
				moreCoinsPlacement.PositionOnScreen(new Vector3(120f, moreCoinsPlacement.screenPos.y, moreCoinsPlacement.screenPos.z));
				EZScreenPlacement moreRocksPlacement = buttonMoreRocks.GetComponent<EZScreenPlacement>();
				moreRocksPlacement.PositionOnScreen(new Vector3(120f, moreRocksPlacement.screenPos.y, moreRocksPlacement.screenPos.z));
				Transform buttonLevelUpTransform = subMenu.transform.FindChild("ButtonLevelUp");
				GameObject buttonLevelUp = buttonLevelUpTransform.gameObject;
				buttonLevelUp.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
				Transform upgradeTextTransform = subMenu.transform.FindChild("ButtonLevelUp/UpgradeText");
				SpriteText upgradeText = upgradeTextTransform.GetComponent<SpriteText>();
				upgradeText.Text = DataTables.GetTextDataByID(6, LanguageType);
				UIButton levelUpButton = buttonLevelUp.GetComponent<UIButton>();
				// The level-up button carries the component name.
				// InitComponentUpgradeMenuButtonParams reads it back as the parameter of the
				// gamepad "ComponentLevelUp" action.
				levelUpButton.ButtonStrParam = componentName;
				Transform buttonYesTransform = subMenu.transform.FindChild("ButtonYes");
				GameObject buttonYes = buttonYesTransform.gameObject;
				Transform buttonNoTransform = subMenu.transform.FindChild("ButtonNo");
				GameObject buttonNo = buttonNoTransform.gameObject;
				Transform yesTextTransform = subMenu.transform.FindChild("ButtonYes/Text");
				SpriteText yesText = yesTextTransform.GetComponent<SpriteText>();
				Transform noTextTransform = subMenu.transform.FindChild("ButtonNo/Text");
				SpriteText noText = noTextTransform.GetComponent<SpriteText>();
				yesText.Text = DataTables.GetTextDataByID(314, LanguageType);
				noText.Text = DataTables.GetTextDataByID(313, LanguageType);
				// The Yes/No buttons get their labels but stay inactive in this view.
				buttonYes.SetActiveRecursively(false);
				buttonNo.SetActiveRecursively(false);
				Transform buttonEquipTransform = subMenu.transform.FindChild("ButtonEquip");
				GameObject buttonEquip = buttonEquipTransform.gameObject;
				buttonEquip.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
				Transform equipTextTransform = subMenu.transform.FindChild("ButtonEquip/EquipText");
				SpriteText equipText = equipTextTransform.GetComponent<SpriteText>();
				equipText.Text = DataTables.GetTextDataByID(568, LanguageType);
				string curEquipComponent = string.Empty;
				m_curPreviewWeaponName = string.Empty;
				m_curPreviewOutfitsName = string.Empty;
				// The preview weapon and outfit names are reset before the call, so nothing from
				// the previous part leaks through. GetEquipmentByComponent fills them together
				// with the currently equipped component.
				GetEquipmentByComponent(componentName, ref curEquipComponent, ref m_curPreviewWeaponName, ref m_curPreviewOutfitsName);
				// An already equipped part shows the "equipped" label instead of the equip button.
				if (componentName.Equals(curEquipComponent))
				{
					buttonEquip.SetActiveRecursively(false);
					equipedText.Hide(false);
				}
				else
				{
					buttonEquip.SetActiveRecursively(true);
					equipedText.Hide(true);
				}
				Transform confirmTextTransform = subMenu.transform.FindChild("ConfirmText");
				SpriteText confirmText = confirmTextTransform.GetComponent<SpriteText>();
				// When some component is already equipped, text 606 is prefixed to 607; the
				// confirm text starts hidden either way.
				if (!string.IsNullOrEmpty(curEquipComponent))
				{
					confirmText.Text = DataTables.GetTextDataByID(606, LanguageType) + DataTables.GetTextDataByID(607, LanguageType);
				}
				else
				{
					confirmText.Text = DataTables.GetTextDataByID(607, LanguageType);
				}
				confirmText.Hide(true);
				// Four price cases. With no next level, the max label shows and all buy buttons
				// hide. A gem cost takes precedence over a coin cost, and only a zero gem cost
				// falls through to coins. When both are zero the upgrade is free. Example: gem 0,
				// coin 500 and gold 300 takes the coin branch, shows ButtonMoreCoins and blinks a
				// red 500.
				if (nextComponentData == null)
				{
					maxText.Hide(false);
					// The blink animation is stopped before hiding, because a blink started by an
					// earlier opening of the reused panel may still be playing.
					moneyNumText.gameObject.animation.Stop();
					moneyIcon.Hide(true);
					hardMoneyIcon.Hide(true);
					moneyNumText.Hide(true);
					buttonLevelUp.SetActiveRecursively(false);
					buttonMoreCoins.SetActiveRecursively(false);
					buttonMoreRocks.SetActiveRecursively(false);
				}
				else if (nextComponentData.m_upgradeGemCost > 0)
				{
					moneyIcon.Hide(true);
					hardMoneyIcon.Hide(false);
					moneyNumText.Hide(false);
					moneyNumText.Text = nextComponentData.m_upgradeGemCost.ToString();
					// When short of the gem cost, level-up is hidden and ButtonMoreRocks is
					// offered instead.
					if (DataCache.CurrentPlayerInfo.GetRealSilicon() < nextComponentData.m_upgradeGemCost)
					{
						buttonLevelUp.SetActiveRecursively(false);
						buttonMoreCoins.SetActiveRecursively(false);
						buttonMoreRocks.SetActiveRecursively(true);
						moneyNumText.SetColor(MenuColorRed);
						moneyNumText.gameObject.animation.Play(Global.Animation_Blink, PlayMode.StopAll);
					}
					else
					{
						buttonLevelUp.SetActiveRecursively(true);
						buttonMoreCoins.SetActiveRecursively(false);
						buttonMoreRocks.SetActiveRecursively(false);
						moneyNumText.SetColor(MenuColorWhite);
						moneyNumText.gameObject.animation.Play(Global.Animation_Static, PlayMode.StopAll);
					}
				}
				else if (nextComponentData.m_upgradeCoinCost > 0)
				{
					moneyIcon.Hide(false);
					hardMoneyIcon.Hide(true);
					moneyNumText.Hide(false);
					moneyNumText.Text = nextComponentData.m_upgradeCoinCost.ToString();
					// Same rule for coins, compared against GetRealGold; ButtonMoreCoins replaces
					// level-up when short.
					if (DataCache.CurrentPlayerInfo.GetRealGold() < nextComponentData.m_upgradeCoinCost)
					{
						buttonLevelUp.SetActiveRecursively(false);
						buttonMoreCoins.SetActiveRecursively(true);
						buttonMoreRocks.SetActiveRecursively(false);
						moneyNumText.SetColor(MenuColorRed);
						moneyNumText.gameObject.animation.Play(Global.Animation_Blink, PlayMode.StopAll);
					}
					else
					{
						buttonLevelUp.SetActiveRecursively(true);
						buttonMoreCoins.SetActiveRecursively(false);
						buttonMoreRocks.SetActiveRecursively(false);
						moneyNumText.SetColor(MenuColorWhite);
						moneyNumText.gameObject.animation.Play(Global.Animation_Static, PlayMode.StopAll);
					}
				}
				else
				{
					// A next level with no cost in either currency hides the price but keeps
					// level-up available.
					moneyNumText.gameObject.animation.Stop();
					moneyIcon.Hide(true);
					hardMoneyIcon.Hide(true);
					moneyNumText.Hide(true);
					buttonLevelUp.SetActiveRecursively(true);
					buttonMoreCoins.SetActiveRecursively(false);
					buttonMoreRocks.SetActiveRecursively(false);
				}
				Transform scrollListTransform = subMenu.transform.FindChild("BGBlack/ScrollList");
				UIScrollList scrollList = scrollListTransform.GetComponent<UIScrollList>();
				// The description scroll is laid out again for the new text and reset to the top.
				scrollList.RepositionItems();
				scrollList.ScrollToItem(0, 0f);
				Transform bgRecoder1Transform = subMenu.transform.FindChild("BGBlack/Recoder1");
				GameObject bgRecoder1 = bgRecoder1Transform.gameObject;
				Transform bgRecoder2Transform = subMenu.transform.FindChild("BGBlack/Recoder2");
				GameObject bgRecoder2 = bgRecoder2Transform.gameObject;
				// The stat rows inside BGBlack are always hidden here; only the four top-level
				// Recoder rows are used.
				bgRecoder1.SetActiveRecursively(false);
				bgRecoder2.SetActiveRecursively(false);
				Transform recoder1Transform = subMenu.transform.FindChild("Recoder1");
				GameObject recoder1 = recoder1Transform.gameObject;
				Transform recoder2Transform = subMenu.transform.FindChild("Recoder2");
				GameObject recoder2 = recoder2Transform.gameObject;
				Transform recoder3Transform = subMenu.transform.FindChild("Recoder3");
				GameObject recoder3 = recoder3Transform.gameObject;
				Transform recoder4Transform = subMenu.transform.FindChild("Recoder4");
				GameObject recoder4 = recoder4Transform.gameObject;
				// shownRowCount counts how many of these rows the type switch below fills; the loop after
				// it shows exactly that many.
				List<GameObject> recoderList = new List<GameObject>();
				recoderList.Add(recoder1);
				recoderList.Add(recoder2);
				recoderList.Add(recoder3);
				recoderList.Add(recoder4);
				int shownRowCount = 0;
				// componentData is read without a null check, so a row for the current level must
				// exist in the table.
				float atkValue = componentData.m_atkValue;
				float atkPercent = componentData.m_atkPercent;
				float hpPercent = componentData.m_hpPercent;
				float dizzyPossibility = componentData.m_dizzyPossibility;
				float dizzyTime = componentData.m_dizzyTime;
				float damagePossibility = componentData.m_damagePossibility;
				float damagePercent = componentData.m_damagePercent;
				float damageTime = componentData.m_damageTime;
				float damageIntervel = componentData.m_damageIntervel;
				float immunityPossibility = componentData.m_immunityPossibility;
				float immunityPercent = componentData.m_immunityPercent;
				float speedPercent = componentData.m_speedPercent;
				float radiusPercent = componentData.m_radiusPercent;
				// Next-level values default to the current ones. At the top level every stat row
				// therefore shows the same value on both sides.
				float nextAtkValue = atkValue;
				float nextAtkPercent = atkPercent;
				float nextHpPercent = hpPercent;
				float nextDizzyPossibility = dizzyPossibility;
				float nextDizzyTime = dizzyTime;
				float nextDamagePossibility = damagePossibility;
				float nextDamagePercent = damagePercent;
				float nextDamageTime = damageTime;
				float nextDamageIntervel = damageIntervel;
				float nextImmunityPossibility = immunityPossibility;
				float nextImmunityPercent = immunityPercent;
				float nextSpeedPercent = speedPercent;
				float nextRadiusPercent = radiusPercent;
				if (nextComponentData != null)
				{
					nextAtkValue = nextComponentData.m_atkValue;
					nextAtkPercent = nextComponentData.m_atkPercent;
					nextHpPercent = nextComponentData.m_hpPercent;
					nextDizzyPossibility = nextComponentData.m_dizzyPossibility;
					nextDizzyTime = nextComponentData.m_dizzyTime;
					nextDamagePossibility = nextComponentData.m_damagePossibility;
					nextDamagePercent = nextComponentData.m_damagePercent;
					nextDamageTime = nextComponentData.m_damageTime;
					nextDamageIntervel = nextComponentData.m_damageIntervel;
					nextImmunityPossibility = nextComponentData.m_immunityPossibility;
					nextImmunityPercent = nextComponentData.m_immunityPercent;
					nextSpeedPercent = nextComponentData.m_speedPercent;
					nextRadiusPercent = nextComponentData.m_radiusPercent;
				}
				// Each type fills its rows in order starting at Recoder1. shownRowCount must be incremented
				// once per filled row, or the loop below hides a filled row or shows an unfilled
				// one.
				switch (equipComponent.m_componentType)
				{
				case EquipComponent.ComponentType.ADDON_FROSTCLIP:
					processRecodeShow(recoder1, DataTables.GetTextDataByID(594, LanguageType), atkPercent, nextAtkPercent, true, "ShowComponentSubmenu");
					shownRowCount++;
					processRecodeShow(recoder2, DataTables.GetTextDataByID(608, LanguageType), dizzyPossibility, nextDizzyPossibility, true, "ShowComponentSubmenu");
					shownRowCount++;
					processRecodeShow(recoder3, DataTables.GetTextDataByID(609, LanguageType), dizzyTime, nextDizzyTime, false, "ShowComponentSubmenu");
					shownRowCount++;
					break;
				case EquipComponent.ComponentType.ADDON_STUNBULLET:
					processRecodeShow(recoder1, DataTables.GetTextDataByID(594, LanguageType), atkPercent, nextAtkPercent, true, "ShowComponentSubmenu");
					shownRowCount++;
					processRecodeShow(recoder2, DataTables.GetTextDataByID(596, LanguageType), dizzyPossibility, nextDizzyPossibility, true, "ShowComponentSubmenu");
					shownRowCount++;
					processRecodeShow(recoder3, DataTables.GetTextDataByID(597, LanguageType), dizzyTime, nextDizzyTime, false, "ShowComponentSubmenu");
					shownRowCount++;
					break;
				case EquipComponent.ComponentType.ADDON_CURSECLIP:
				case EquipComponent.ComponentType.ADDON_CURSEBULLET:
					processRecodeShow(recoder1, DataTables.GetTextDataByID(594, LanguageType), atkPercent, nextAtkPercent, true, "ShowComponentSubmenu");
					shownRowCount++;
					processRecodeShow(recoder2, DataTables.GetTextDataByID(598, LanguageType), damagePossibility, nextDamagePossibility, true, "ShowComponentSubmenu");
					shownRowCount++;
					// The third row shows a derived count, not a table value: (int)(damagePercent
					// / damageIntervel) + 1. For example 2.5 / 1.0 truncates to 2, which shows as
					// 3.
					processRecodeShow(recoder3, DataTables.GetTextDataByID(599, LanguageType), (int)(damagePercent / damageIntervel) + 1, (int)(nextDamagePercent / nextDamageIntervel) + 1, true, "ShowComponentSubmenu");
					shownRowCount++;
					processRecodeShow(recoder4, DataTables.GetTextDataByID(600, LanguageType), damageTime, nextDamageTime, false, "ShowComponentSubmenu");
					shownRowCount++;
					break;
				case EquipComponent.ComponentType.ADDON_HECLIP:
					// ADDON_HECLIP shows the flat atkValue, while the clip and bullet types show atkPercent
					// under the same label 594.
					processRecodeShow(recoder1, DataTables.GetTextDataByID(594, LanguageType), atkValue, nextAtkValue, false, "ShowComponentSubmenu");
					shownRowCount++;
					break;
				case EquipComponent.ComponentType.ADDON_GLASSES:
					processRecodeShow(recoder1, DataTables.GetTextDataByID(595, LanguageType), hpPercent, nextHpPercent, true, "ChooseWeaponComponent");
					shownRowCount++;
					processRecodeShow(recoder2, DataTables.GetTextDataByID(605, LanguageType), radiusPercent, nextRadiusPercent, true, "ChooseWeaponComponent");
					shownRowCount++;
					break;
				case EquipComponent.ComponentType.ADDON_SHIELD:
					processRecodeShow(recoder1, DataTables.GetTextDataByID(595, LanguageType), hpPercent, nextHpPercent, true, "ChooseWeaponComponent");
					shownRowCount++;
					processRecodeShow(recoder2, DataTables.GetTextDataByID(602, LanguageType), immunityPossibility, nextImmunityPossibility, true, "ChooseWeaponComponent");
					shownRowCount++;
					processRecodeShow(recoder3, DataTables.GetTextDataByID(603, LanguageType), immunityPercent, nextImmunityPercent, true, "ChooseWeaponComponent");
					shownRowCount++;
					break;
				case EquipComponent.ComponentType.ADDON_SPEED:
					processRecodeShow(recoder1, DataTables.GetTextDataByID(595, LanguageType), hpPercent, nextHpPercent, true, "ChooseWeaponComponent");
					shownRowCount++;
					processRecodeShow(recoder2, DataTables.GetTextDataByID(604, LanguageType), speedPercent, nextSpeedPercent, true, "ChooseWeaponComponent");
					shownRowCount++;
					break;
				}
				// Rows past shownRowCount are deactivated. For example ADDON_HECLIP fills one row, so Recoder2 to
				// Recoder4 are hidden. A type not handled by the switch leaves shownRowCount at 0 and hides
				// all four rows.
				for (int i = 0; i < recoderList.Count; i++)
				{
					if (i < shownRowCount)
					{
						recoderList[i].SetActiveRecursively(true);
					}
					else
					{
						recoderList[i].SetActiveRecursively(false);
					}
				}
				// The show animation starts only after all content and visibility are set.
				PlayShowSubMenuAnimation(subMenu);
			}
		}
		// The status is set even when the prefab or its EquipComponent was missing and no panel
		// was filled.
		m_subMenuStatus = UIShop.SubMenuStatus.COMPONENT_UPGRADE;
		if ((bool)JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			// Invoke looks the method up by name and runs it 0.1 seconds later, so renaming
			// InitComponentUpgradeMenuButtonParams silently breaks this call.
			Invoke("InitComponentUpgradeMenuButtonParams", 0.1f);
		}
	}

	/// <summary>
	/// Builds gamepad navigation for the open component panel from whichever of its buttons
	/// ShowComponentSubmenu left active.
	/// </summary>
	private void InitComponentUpgradeMenuButtonParams()
	{
		// Checked again because the gamepad may have been turned off during the Invoke delay.
		if (!JoystickCtrl.Active || !JoystickCtrl.Active.TurnOn)
		{
			return;
		}
		JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
		// Saves the focus set in ShowComponentSubmenu into the prev* fields, which the
		// panel-closing code copies back into the cur* fields.
		JoystickCtrl.Active.prevButton = JoystickCtrl.Active.curButton;
		JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
		JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;
		Transform buttonMoreCoinsTransform = m_componentSubMenu.transform.FindChild("ButtonMoreCoins");
		GameObject buttonMoreCoins = buttonMoreCoinsTransform.gameObject;
		Transform buttonMoreRocksTransform = m_componentSubMenu.transform.FindChild("ButtonMoreRocks");
		GameObject buttonMoreRocks = buttonMoreRocksTransform.gameObject;
		Transform buttonLevelUpTransform = m_componentSubMenu.transform.FindChild("ButtonLevelUp");
		GameObject buttonLevelUp = buttonLevelUpTransform.gameObject;
		Transform buttonEquipTransform = m_componentSubMenu.transform.FindChild("ButtonEquip");
		GameObject buttonEquip = buttonEquipTransform.gameObject;
		// Only buttons active in the hierarchy are added, in the order coins, rocks, level-up,
		// equip. A hidden button can therefore never receive gamepad focus.
		if ((bool)buttonMoreCoins && buttonMoreCoins.activeInHierarchy)
		{
			string coinsOption = "TapBank";
			JoystickCtrl.Active.AddToButtonGroup(buttonMoreCoins, coinsOption, null, JoystickCtrl.Active.menuBG);
		}
		if ((bool)buttonMoreRocks && buttonMoreRocks.activeInHierarchy)
		{
			string rocksOption = "TapBank";
			JoystickCtrl.Active.AddToButtonGroup(buttonMoreRocks, rocksOption, null, JoystickCtrl.Active.menuBG);
		}
		if ((bool)buttonLevelUp && buttonLevelUp.activeInHierarchy)
		{
			// Passes the component name stored on the button, so the gamepad level-up targets the
			// part shown in the panel.
			object buttonStrParam = buttonLevelUp.transform.GetComponent<UIButton>().ButtonStrParam;
			string levelUpOption = "ComponentLevelUp";
			JoystickCtrl.Active.AddToButtonGroup(buttonLevelUp, levelUpOption, buttonStrParam, JoystickCtrl.Active.menuBG);
		}
		if ((bool)buttonEquip && buttonEquip.activeInHierarchy)
		{
			string equipOption = "EquipComponentQuickly";
			JoystickCtrl.Active.AddToButtonGroup(buttonEquip, equipOption, null, JoystickCtrl.Active.menuBG);
		}
		JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);
		// The group can be empty, e.g. a part at its top level that is already equipped has no
		// active button; focus is then null.
		if (JoystickCtrl.Active.menuBG.Count > 0)
		{
			JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
		}
		else
		{
			JoystickCtrl.Active.curButton = null;
		}
		// Switches navigation to the menu group under the ComponentUpgrade window state.
		JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
		JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ComponentUpgrade;
		JoystickCtrl.Active.ShowArrow();
	}
}
