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
		FacilitiesData facilitiesData2 = DataTables.GetFacilitiesData(type, level + 1);
		// Order matters: SubGold runs last, so gold is taken only when both rows exist. At the top
		// level the level+1 row is missing and the method returns without charging. A failed
		// SubGold also returns with no message and no change.
		if (facilitiesData == null || facilitiesData2 == null || !DataCache.CurrentPlayerInfo.SubGold(facilitiesData2.m_upgradeCost))
		{
			return;
		}
		// The level is raised only after payment succeeded.
		DataCache.CurrentPlayerInfo.FacilitiesUpLevel(type, (int)UICharacterSelect.SelectCharacterType);
		UpdateText();
		HideFacilitiesUpgrade();
		// The cost is logged as text built by concatenating it onto an empty string, e.g. "150".
		FlurryManager.LogEventWithPara("SpendCoins", string.Empty + facilitiesData2.m_upgradeCost, "FacilityLevelUp");
		// Each scroll item holds several facility buttons as children, and the one whose "Button"
		// child carries ButtonParam equal to type is redrawn. The method returns after the first
		// match. If the prefab or its FacilitiesBase is missing, the search simply goes on and
		// nothing is redrawn.
		for (int i = 0; i < m_facilitiesScroll.Count; i++)
		{
			GameObject gameObject = m_facilitiesScroll.GetItem(i).gameObject;
			for (int j = 0; j < gameObject.transform.GetChildCount(); j++)
			{
				GameObject gameObject2 = gameObject.transform.GetChild(j).gameObject;
				// Assumes every child of every scroll item has a child named "Button" with a
				// UIButton on it.
				int buttonParam = gameObject2.transform.FindChild("Button").GetComponent<UIButton>().ButtonParam;
				if (buttonParam != type)
				{
					continue;
				}
				GameObject facilitiesPerfab = FacilitiesManager.Active.GetFacilitiesPerfab(type);
				if ((bool)facilitiesPerfab)
				{
					FacilitiesBase component = facilitiesPerfab.GetComponent<FacilitiesBase>();
					if ((bool)component)
					{
						UpdateFacilitiesButton(component, gameObject2);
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
			EquipComponent component = componentPerfabObject.GetComponent<EquipComponent>();
			if ((bool)component)
			{
				int componentLevel = DataCache.CurrentPlayerInfo.GetComponentLevel((int)component.m_componentType, (int)SelectCharacterType);
				// num is the next level. A null componentData2 below marks the part as already at
				// its top level, which drives the max-level branch of the price display.
				int num = componentLevel + 1;
				ComponentData componentData = DataTables.GetComponentData((int)component.m_componentType, componentLevel);
				ComponentData componentData2 = DataTables.GetComponentData((int)component.m_componentType, num);
				GameObject gameObject = m_componentSubMenu;
				GameObject gameObject2 = m_componentCollect;
				gameObject.SetActiveRecursively(true);
				Transform obj = gameObject.transform.FindChild("NameTxt");
				SpriteText component2 = obj.GetComponent<SpriteText>();
				component2.Text = DataTables.GetTextDataByID(component.m_nameTextId, LanguageType);
				Transform obj2 = gameObject.transform.FindChild("BGBlack/ScrollList/Mover/DescribeTxt1");
				Transform obj3 = gameObject.transform.FindChild("BGBlack/ScrollList/Mover/DescribeTxt2");
				SpriteText component3 = obj2.GetComponent<SpriteText>();
				SpriteText component4 = obj3.GetComponent<SpriteText>();
				// Every listed type reads the same two description ids. A type not listed here
				// keeps whatever description text the panel showed before.
				switch (component.m_componentType)
				{
				case EquipComponent.ComponentType.ADDON_FROSTCLIP:
					component3.Text = DataTables.GetTextDataByID(component.m_describeId_1, LanguageType);
					component4.Text = DataTables.GetTextDataByID(component.m_describeId_2, LanguageType);
					break;
				case EquipComponent.ComponentType.ADDON_CURSECLIP:
					component3.Text = DataTables.GetTextDataByID(component.m_describeId_1, LanguageType);
					component4.Text = DataTables.GetTextDataByID(component.m_describeId_2, LanguageType);
					break;
				case EquipComponent.ComponentType.ADDON_STUNBULLET:
					component3.Text = DataTables.GetTextDataByID(component.m_describeId_1, LanguageType);
					component4.Text = DataTables.GetTextDataByID(component.m_describeId_2, LanguageType);
					break;
				case EquipComponent.ComponentType.ADDON_CURSEBULLET:
					component3.Text = DataTables.GetTextDataByID(component.m_describeId_1, LanguageType);
					component4.Text = DataTables.GetTextDataByID(component.m_describeId_2, LanguageType);
					break;
				case EquipComponent.ComponentType.ADDON_HECLIP:
					component3.Text = DataTables.GetTextDataByID(component.m_describeId_1, LanguageType);
					component4.Text = DataTables.GetTextDataByID(component.m_describeId_2, LanguageType);
					break;
				case EquipComponent.ComponentType.ADDON_GLASSES:
					component3.Text = DataTables.GetTextDataByID(component.m_describeId_1, LanguageType);
					component4.Text = DataTables.GetTextDataByID(component.m_describeId_2, LanguageType);
					break;
				case EquipComponent.ComponentType.ADDON_SHIELD:
					component3.Text = DataTables.GetTextDataByID(component.m_describeId_1, LanguageType);
					component4.Text = DataTables.GetTextDataByID(component.m_describeId_2, LanguageType);
					break;
				case EquipComponent.ComponentType.ADDON_SPEED:
					component3.Text = DataTables.GetTextDataByID(component.m_describeId_1, LanguageType);
					component4.Text = DataTables.GetTextDataByID(component.m_describeId_2, LanguageType);
					break;
				}
				Transform obj4 = gameObject.transform.FindChild("BGBlack/ICON/LevelTxt");
				SpriteText component5 = obj4.GetComponent<SpriteText>();
				// Label text 46 followed by the level number, e.g. level 3 gives that text with
				// "3" appended.
				component5.Text = DataTables.GetTextDataByID(46, LanguageType) + componentLevel;
				Transform obj5 = gameObject.transform.FindChild("BGBlack/ICON");
				PackedSprite component6 = obj5.GetComponent<PackedSprite>();
				// The icon reuses the UVs of the sprite named UI_NAME under m_componentCollect, so
				// that collection must contain a child with exactly that name.
				Transform obj6 = gameObject2.transform.FindChild(component.UI_NAME);
				PackedSprite component7 = obj6.GetComponent<PackedSprite>();
				component6.SetUVs(component7.GetUVs());
				Transform obj7 = gameObject.transform.FindChild("BGBlack/ICON/ChosenBG");
				PackedSprite component8 = obj7.GetComponent<PackedSprite>();
				component8.Hide(true);
				Transform obj8 = m_componentSubMenu.transform.FindChild("BGBlack/ICON");
				EZScreenPlacement component9 = obj8.GetComponent<EZScreenPlacement>();
				// The icon is moved to screen x -266, keeping its current y and z.
				component9.PositionOnScreen(new Vector3(-266f, component9.screenPos.y, component9.screenPos.z));
				Transform obj9 = gameObject.transform.FindChild("BGBlack/ICON_Arrow");
				PackedSprite component10 = obj9.GetComponent<PackedSprite>();
				component10.Hide(true);
				Transform obj10 = gameObject.transform.FindChild("BGBlack/ICON_Gunner_Outfits");
				PackedSprite component11 = obj10.GetComponent<PackedSprite>();
				Transform obj11 = gameObject.transform.FindChild("BGBlack/ICON_Gunner_Weapon");
				PackedSprite component12 = obj11.GetComponent<PackedSprite>();
				Transform obj12 = gameObject.transform.FindChild("BGBlack/ICON_Explode_Outfits");
				PackedSprite component13 = obj12.GetComponent<PackedSprite>();
				Transform obj13 = gameObject.transform.FindChild("BGBlack/ICON_Explode_Weapon");
				PackedSprite component14 = obj13.GetComponent<PackedSprite>();
				Transform obj14 = gameObject.transform.FindChild("BGBlack/ICON_TargetBG");
				PackedSprite component15 = obj14.GetComponent<PackedSprite>();
				// These extra icons and the target background are hidden every time this panel is
				// built.
				component11.Hide(true);
				component12.Hide(true);
				component13.Hide(true);
				component14.Hide(true);
				component15.Hide(true);
				Transform transform = gameObject.transform.FindChild("Money");
				GameObject gameObject3 = transform.gameObject;
				Transform obj15 = gameObject.transform.FindChild("Money/MoneyIcon");
				PackedSprite component16 = obj15.GetComponent<PackedSprite>();
				Transform obj16 = gameObject.transform.FindChild("Money/HardMoneyIcon");
				PackedSprite component17 = obj16.GetComponent<PackedSprite>();
				Transform obj17 = gameObject.transform.FindChild("Money/MoneyNumText");
				SpriteText component18 = obj17.GetComponent<SpriteText>();
				Transform transform2 = gameObject.transform.FindChild("MaxText");
				SpriteText component19 = transform2.GetComponent<SpriteText>();
				component19.Text = DataTables.GetTextDataByID(7, LanguageType);
				component19.Hide(true);
				Transform transform3 = gameObject.transform.FindChild("EquipedText");
				SpriteText component20 = transform3.GetComponent<SpriteText>();
				component20.Text = DataTables.GetTextDataByID(14, LanguageType);
				component20.Hide(true);
				Transform obj18 = gameObject.transform.FindChild("ButtonMoreCoins");
				GameObject gameObject4 = obj18.gameObject;
				Transform obj19 = gameObject.transform.FindChild("ButtonMoreRocks");
				GameObject gameObject5 = obj19.gameObject;
				EZScreenPlacement component21 = gameObject4.GetComponent<EZScreenPlacement>();
				// Both top-up buttons are placed at screen x 120; which of them shows is decided
				// by the price branch below.
				component21.PositionOnScreen(new Vector3(120f, component21.screenPos.y, component21.screenPos.z));
				EZScreenPlacement component22 = gameObject5.GetComponent<EZScreenPlacement>();
				component22.PositionOnScreen(new Vector3(120f, component22.screenPos.y, component22.screenPos.z));
				Transform obj20 = gameObject.transform.FindChild("ButtonLevelUp");
				GameObject gameObject6 = obj20.gameObject;
				gameObject6.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
				Transform obj21 = gameObject.transform.FindChild("ButtonLevelUp/UpgradeText");
				SpriteText component23 = obj21.GetComponent<SpriteText>();
				component23.Text = DataTables.GetTextDataByID(6, LanguageType);
				UIButton component24 = gameObject6.GetComponent<UIButton>();
				// The level-up button carries the component name.
				// InitComponentUpgradeMenuButtonParams reads it back as the parameter of the
				// gamepad "ComponentLevelUp" action.
				component24.ButtonStrParam = componentName;
				Transform obj22 = gameObject.transform.FindChild("ButtonYes");
				GameObject gameObject7 = obj22.gameObject;
				Transform obj23 = gameObject.transform.FindChild("ButtonNo");
				GameObject gameObject8 = obj23.gameObject;
				Transform obj24 = gameObject.transform.FindChild("ButtonYes/Text");
				SpriteText component25 = obj24.GetComponent<SpriteText>();
				Transform obj25 = gameObject.transform.FindChild("ButtonNo/Text");
				SpriteText component26 = obj25.GetComponent<SpriteText>();
				component25.Text = DataTables.GetTextDataByID(314, LanguageType);
				component26.Text = DataTables.GetTextDataByID(313, LanguageType);
				// The Yes/No buttons get their labels but stay inactive in this view.
				gameObject7.SetActiveRecursively(false);
				gameObject8.SetActiveRecursively(false);
				Transform obj26 = gameObject.transform.FindChild("ButtonEquip");
				GameObject gameObject9 = obj26.gameObject;
				gameObject9.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
				Transform obj27 = gameObject.transform.FindChild("ButtonEquip/EquipText");
				SpriteText component27 = obj27.GetComponent<SpriteText>();
				component27.Text = DataTables.GetTextDataByID(568, LanguageType);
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
					gameObject9.SetActiveRecursively(false);
					component20.Hide(false);
				}
				else
				{
					gameObject9.SetActiveRecursively(true);
					component20.Hide(true);
				}
				Transform obj28 = gameObject.transform.FindChild("ConfirmText");
				SpriteText component28 = obj28.GetComponent<SpriteText>();
				// When some component is already equipped, text 606 is prefixed to 607; the
				// confirm text starts hidden either way.
				if (!string.IsNullOrEmpty(curEquipComponent))
				{
					component28.Text = DataTables.GetTextDataByID(606, LanguageType) + DataTables.GetTextDataByID(607, LanguageType);
				}
				else
				{
					component28.Text = DataTables.GetTextDataByID(607, LanguageType);
				}
				component28.Hide(true);
				// Four price cases. With no next level, the max label shows and all buy buttons
				// hide. A gem cost takes precedence over a coin cost, and only a zero gem cost
				// falls through to coins. When both are zero the upgrade is free. Example: gem 0,
				// coin 500 and gold 300 takes the coin branch, shows ButtonMoreCoins and blinks a
				// red 500.
				if (componentData2 == null)
				{
					component19.Hide(false);
					// The blink animation is stopped before hiding, because a blink started by an
					// earlier opening of the reused panel may still be playing.
					component18.gameObject.animation.Stop();
					component16.Hide(true);
					component17.Hide(true);
					component18.Hide(true);
					gameObject6.SetActiveRecursively(false);
					gameObject4.SetActiveRecursively(false);
					gameObject5.SetActiveRecursively(false);
				}
				else if (componentData2.m_upgradeGemCost > 0)
				{
					component16.Hide(true);
					component17.Hide(false);
					component18.Hide(false);
					component18.Text = componentData2.m_upgradeGemCost.ToString();
					// When short of the gem cost, level-up is hidden and ButtonMoreRocks is
					// offered instead.
					if (DataCache.CurrentPlayerInfo.GetRealSilicon() < componentData2.m_upgradeGemCost)
					{
						gameObject6.SetActiveRecursively(false);
						gameObject4.SetActiveRecursively(false);
						gameObject5.SetActiveRecursively(true);
						component18.SetColor(MenuColorRed);
						component18.gameObject.animation.Play(Global.Animation_Blink, PlayMode.StopAll);
					}
					else
					{
						gameObject6.SetActiveRecursively(true);
						gameObject4.SetActiveRecursively(false);
						gameObject5.SetActiveRecursively(false);
						component18.SetColor(MenuColorWhite);
						component18.gameObject.animation.Play(Global.Animation_Static, PlayMode.StopAll);
					}
				}
				else if (componentData2.m_upgradeCoinCost > 0)
				{
					component16.Hide(false);
					component17.Hide(true);
					component18.Hide(false);
					component18.Text = componentData2.m_upgradeCoinCost.ToString();
					// Same rule for coins, compared against GetRealGold; ButtonMoreCoins replaces
					// level-up when short.
					if (DataCache.CurrentPlayerInfo.GetRealGold() < componentData2.m_upgradeCoinCost)
					{
						gameObject6.SetActiveRecursively(false);
						gameObject4.SetActiveRecursively(true);
						gameObject5.SetActiveRecursively(false);
						component18.SetColor(MenuColorRed);
						component18.gameObject.animation.Play(Global.Animation_Blink, PlayMode.StopAll);
					}
					else
					{
						gameObject6.SetActiveRecursively(true);
						gameObject4.SetActiveRecursively(false);
						gameObject5.SetActiveRecursively(false);
						component18.SetColor(MenuColorWhite);
						component18.gameObject.animation.Play(Global.Animation_Static, PlayMode.StopAll);
					}
				}
				else
				{
					// A next level with no cost in either currency hides the price but keeps
					// level-up available.
					component18.gameObject.animation.Stop();
					component16.Hide(true);
					component17.Hide(true);
					component18.Hide(true);
					gameObject6.SetActiveRecursively(true);
					gameObject4.SetActiveRecursively(false);
					gameObject5.SetActiveRecursively(false);
				}
				Transform obj29 = gameObject.transform.FindChild("BGBlack/ScrollList");
				UIScrollList component29 = obj29.GetComponent<UIScrollList>();
				// The description scroll is laid out again for the new text and reset to the top.
				component29.RepositionItems();
				component29.ScrollToItem(0, 0f);
				Transform obj30 = gameObject.transform.FindChild("BGBlack/Recoder1");
				GameObject gameObject10 = obj30.gameObject;
				Transform obj31 = gameObject.transform.FindChild("BGBlack/Recoder2");
				GameObject gameObject11 = obj31.gameObject;
				// The stat rows inside BGBlack are always hidden here; only the four top-level
				// Recoder rows are used.
				gameObject10.SetActiveRecursively(false);
				gameObject11.SetActiveRecursively(false);
				Transform obj32 = gameObject.transform.FindChild("Recoder1");
				GameObject gameObject12 = obj32.gameObject;
				Transform obj33 = gameObject.transform.FindChild("Recoder2");
				GameObject gameObject13 = obj33.gameObject;
				Transform obj34 = gameObject.transform.FindChild("Recoder3");
				GameObject gameObject14 = obj34.gameObject;
				Transform obj35 = gameObject.transform.FindChild("Recoder4");
				GameObject gameObject15 = obj35.gameObject;
				// num2 counts how many of these rows the type switch below fills; the loop after
				// it shows exactly that many.
				List<GameObject> list = new List<GameObject>();
				list.Add(gameObject12);
				list.Add(gameObject13);
				list.Add(gameObject14);
				list.Add(gameObject15);
				int num2 = 0;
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
				float atkValue2 = atkValue;
				float atkPercent2 = atkPercent;
				float hpPercent2 = hpPercent;
				float dizzyPossibility2 = dizzyPossibility;
				float dizzyTime2 = dizzyTime;
				float damagePossibility2 = damagePossibility;
				float damagePercent2 = damagePercent;
				float damageTime2 = damageTime;
				float damageIntervel2 = damageIntervel;
				float immunityPossibility2 = immunityPossibility;
				float immunityPercent2 = immunityPercent;
				float speedPercent2 = speedPercent;
				float radiusPercent2 = radiusPercent;
				if (componentData2 != null)
				{
					atkValue2 = componentData2.m_atkValue;
					atkPercent2 = componentData2.m_atkPercent;
					hpPercent2 = componentData2.m_hpPercent;
					dizzyPossibility2 = componentData2.m_dizzyPossibility;
					dizzyTime2 = componentData2.m_dizzyTime;
					damagePossibility2 = componentData2.m_damagePossibility;
					damagePercent2 = componentData2.m_damagePercent;
					damageTime2 = componentData2.m_damageTime;
					damageIntervel2 = componentData2.m_damageIntervel;
					immunityPossibility2 = componentData2.m_immunityPossibility;
					immunityPercent2 = componentData2.m_immunityPercent;
					speedPercent2 = componentData2.m_speedPercent;
					radiusPercent2 = componentData2.m_radiusPercent;
				}
				// Each type fills its rows in order starting at Recoder1. num2 must be incremented
				// once per filled row, or the loop below hides a filled row or shows an unfilled
				// one.
				switch (component.m_componentType)
				{
				case EquipComponent.ComponentType.ADDON_FROSTCLIP:
					processRecodeShow(gameObject12, DataTables.GetTextDataByID(594, LanguageType), atkPercent, atkPercent2, true, "ShowComponentSubmenu");
					num2++;
					processRecodeShow(gameObject13, DataTables.GetTextDataByID(608, LanguageType), dizzyPossibility, dizzyPossibility2, true, "ShowComponentSubmenu");
					num2++;
					processRecodeShow(gameObject14, DataTables.GetTextDataByID(609, LanguageType), dizzyTime, dizzyTime2, false, "ShowComponentSubmenu");
					num2++;
					break;
				case EquipComponent.ComponentType.ADDON_STUNBULLET:
					processRecodeShow(gameObject12, DataTables.GetTextDataByID(594, LanguageType), atkPercent, atkPercent2, true, "ShowComponentSubmenu");
					num2++;
					processRecodeShow(gameObject13, DataTables.GetTextDataByID(596, LanguageType), dizzyPossibility, dizzyPossibility2, true, "ShowComponentSubmenu");
					num2++;
					processRecodeShow(gameObject14, DataTables.GetTextDataByID(597, LanguageType), dizzyTime, dizzyTime2, false, "ShowComponentSubmenu");
					num2++;
					break;
				case EquipComponent.ComponentType.ADDON_CURSECLIP:
				case EquipComponent.ComponentType.ADDON_CURSEBULLET:
					processRecodeShow(gameObject12, DataTables.GetTextDataByID(594, LanguageType), atkPercent, atkPercent2, true, "ShowComponentSubmenu");
					num2++;
					processRecodeShow(gameObject13, DataTables.GetTextDataByID(598, LanguageType), damagePossibility, damagePossibility2, true, "ShowComponentSubmenu");
					num2++;
					// The third row shows a derived count, not a table value: (int)(damagePercent
					// / damageIntervel) + 1. For example 2.5 / 1.0 truncates to 2, which shows as
					// 3.
					processRecodeShow(gameObject14, DataTables.GetTextDataByID(599, LanguageType), (int)(damagePercent / damageIntervel) + 1, (int)(damagePercent2 / damageIntervel2) + 1, true, "ShowComponentSubmenu");
					num2++;
					processRecodeShow(gameObject15, DataTables.GetTextDataByID(600, LanguageType), damageTime, damageTime2, false, "ShowComponentSubmenu");
					num2++;
					break;
				case EquipComponent.ComponentType.ADDON_HECLIP:
					// ADDON_HECLIP shows the flat atkValue, while the clip and bullet types show atkPercent
					// under the same label 594.
					processRecodeShow(gameObject12, DataTables.GetTextDataByID(594, LanguageType), atkValue, atkValue2, false, "ShowComponentSubmenu");
					num2++;
					break;
				case EquipComponent.ComponentType.ADDON_GLASSES:
					processRecodeShow(gameObject12, DataTables.GetTextDataByID(595, LanguageType), hpPercent, hpPercent2, true, "ChooseWeaponComponent");
					num2++;
					processRecodeShow(gameObject13, DataTables.GetTextDataByID(605, LanguageType), radiusPercent, radiusPercent2, true, "ChooseWeaponComponent");
					num2++;
					break;
				case EquipComponent.ComponentType.ADDON_SHIELD:
					processRecodeShow(gameObject12, DataTables.GetTextDataByID(595, LanguageType), hpPercent, hpPercent2, true, "ChooseWeaponComponent");
					num2++;
					processRecodeShow(gameObject13, DataTables.GetTextDataByID(602, LanguageType), immunityPossibility, immunityPossibility2, true, "ChooseWeaponComponent");
					num2++;
					processRecodeShow(gameObject14, DataTables.GetTextDataByID(603, LanguageType), immunityPercent, immunityPercent2, true, "ChooseWeaponComponent");
					num2++;
					break;
				case EquipComponent.ComponentType.ADDON_SPEED:
					processRecodeShow(gameObject12, DataTables.GetTextDataByID(595, LanguageType), hpPercent, hpPercent2, true, "ChooseWeaponComponent");
					num2++;
					processRecodeShow(gameObject13, DataTables.GetTextDataByID(604, LanguageType), speedPercent, speedPercent2, true, "ChooseWeaponComponent");
					num2++;
					break;
				}
				// Rows past num2 are deactivated. For example ADDON_HECLIP fills one row, so Recoder2 to
				// Recoder4 are hidden. A type not handled by the switch leaves num2 at 0 and hides
				// all four rows.
				for (int i = 0; i < list.Count; i++)
				{
					if (i < num2)
					{
						list[i].SetActiveRecursively(true);
					}
					else
					{
						list[i].SetActiveRecursively(false);
					}
				}
				// The show animation starts only after all content and visibility are set.
				PlayShowSubMenuAnimation(gameObject);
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
		Transform obj = m_componentSubMenu.transform.FindChild("ButtonMoreCoins");
		GameObject gameObject = obj.gameObject;
		Transform obj2 = m_componentSubMenu.transform.FindChild("ButtonMoreRocks");
		GameObject gameObject2 = obj2.gameObject;
		Transform obj3 = m_componentSubMenu.transform.FindChild("ButtonLevelUp");
		GameObject gameObject3 = obj3.gameObject;
		Transform obj4 = m_componentSubMenu.transform.FindChild("ButtonEquip");
		GameObject gameObject4 = obj4.gameObject;
		// Only buttons active in the hierarchy are added, in the order coins, rocks, level-up,
		// equip. A hidden button can therefore never receive gamepad focus.
		if ((bool)gameObject && gameObject.activeInHierarchy)
		{
			string option = "TapBank";
			JoystickCtrl.Active.AddToButtonGroup(gameObject, option, null, JoystickCtrl.Active.menuBG);
		}
		if ((bool)gameObject2 && gameObject2.activeInHierarchy)
		{
			string option2 = "TapBank";
			JoystickCtrl.Active.AddToButtonGroup(gameObject2, option2, null, JoystickCtrl.Active.menuBG);
		}
		if ((bool)gameObject3 && gameObject3.activeInHierarchy)
		{
			// Passes the component name stored on the button, so the gamepad level-up targets the
			// part shown in the panel.
			object buttonStrParam = gameObject3.transform.GetComponent<UIButton>().ButtonStrParam;
			string option3 = "ComponentLevelUp";
			JoystickCtrl.Active.AddToButtonGroup(gameObject3, option3, buttonStrParam, JoystickCtrl.Active.menuBG);
		}
		if ((bool)gameObject4 && gameObject4.activeInHierarchy)
		{
			string option4 = "EquipComponentQuickly";
			JoystickCtrl.Active.AddToButtonGroup(gameObject4, option4, null, JoystickCtrl.Active.menuBG);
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
