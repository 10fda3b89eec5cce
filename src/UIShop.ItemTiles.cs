/*
 * Lays out shop tiles, fills each weapon or outfit tile from the player's saved state, and
 * registers the visible tiles with the active JoystickCtrl for gamepad navigation.
 * CountMaxContainItemNum sets how many tiles share a row, and CreateItemObject builds one row
 * container and places that many copies of a tile prefab in it. UpdateEquipButton and
 * UpdateEquipItem then set each tile's labels, prices and hidden parts from
 * DataCache.CurrentPlayerInfo. The navigation methods read whatever items a scroll list holds at
 * call time, so they run after the list is filled, and DelWeapon clears the same button groups
 * when the weapon tiles are removed. InitBankListStruct fills m_bankList with the fixed currency
 * bundle slots.
 */
using UnityEngine;
using StriveEnums;
using System;
using System.Collections.Generic;

public partial class UIShop : MonoBehaviour {
	
	/// <summary>
	/// Rebuilds the scrollBG navigation group from the shop panel's scroll list, and does nothing
	/// unless a JoystickCtrl is active and turned on. attachedMethod names the handler stored with
	/// each tile and also decides which button parameter is read: ButtonParam for bank and facility
	/// tiles, ButtonStrParam for weapon, outfit, skill and component tiles, and null for any other
	/// name.
	/// </summary>
	public void ScrollShopPanelAuto(string attachedMethod)
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			// The group is emptied first so that tiles from an earlier fill are not left in the
			// navigation order.
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.scrollBG);
			bool isFirstItem = true;
			
			UIScrollList scrollList = m_ShopPanel.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
			for(int i =0; i< scrollList.Count; ++i)
			{
				GameObject item = scrollList.GetItem(i).gameObject;
				if(item && item.activeInHierarchy && item.GetComponent<UIListItemContainer>() != null)
				{
					// Only the first active row container sets the column count, so every row is
					// taken to have as many tiles as that one; for example, a first row with 3
					// tiles gives ScrollColCount 3.
					if(isFirstItem)
					{
						isFirstItem = false;
						JoystickCtrl.Active.ScrollColCount = item.transform.GetChildCount();
					}
					for(int j=0, count=item.transform.GetChildCount(); j<count; ++j)
					{
						object thisItem = null;
						if(attachedMethod == "TapBankButton" || attachedMethod == "ShowFacilitiesSubmenu")
							thisItem = item.transform.GetChild(j).GetComponentInChildren<UIButton>().ButtonParam;
						else if(attachedMethod == "TapWeaponItem" || attachedMethod == "TapOutfitsItem" || attachedMethod == "ShowSkillSubmenu" || attachedMethod == "ShowComponentSubmenu")
							thisItem = item.transform.GetChild(j).GetComponentInChildren<UIButton>().ButtonStrParam;
						
						// A skill whose unlock level is above the selected character's wave level
						// is never registered, so the gamepad cannot land on a locked skill. A
						// skill with no prefab or no Skill component is still registered.
						if(attachedMethod == "ShowSkillSubmenu")
						{
							int characterLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
							GameObject obj = Actor.GetSkillPerfabObject((string)thisItem);
							if(obj)
							{
								Skill skillScript = obj.GetComponent<Skill>();
								if(skillScript && skillScript.m_unlockLevel > characterLevel)
									continue;
							}
						}
						
						if(attachedMethod == "ShowFacilitiesSubmenu")
						{
							int characterLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
							// This unboxing cast needs ButtonParam to hold a boxed int for
							// facility tiles; any other type throws here.
							GameObject obj = FacilitiesManager.Active.GetFacilitiesPerfab((int)thisItem);
							if(obj)
							{
								FacilitiesBase facilitiesBase = obj.GetComponent<FacilitiesBase>();
								// Same rule as for skills: the facility is skipped while the wave
								// level is below its unlock level.
								if(facilitiesBase && DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType) < facilitiesBase.unlockLevel)
									continue;
							}
						}
						
						// The child tile itself becomes the navigation target, carrying the
						// handler name and the parameter read above.
						JoystickCtrl.Active.AddToButtonGroup(item.transform.GetChild(j).gameObject, attachedMethod, thisItem, JoystickCtrl.Active.scrollBG);
					}
				}
			}
			
			// Called once after all tiles are added, so the sequence is built from the whole
			// group.
			JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.scrollBG);
		}
    }
	
	/// <summary>
	/// Rebuilds the skillBG navigation group for the skill equip panel from two lists. The upper
	/// list gives EquipSkill entries and the lower list gives CancelEquipSkill entries, and the
	/// return and next group buttons come after both.
	/// </summary>
	private void ScrollSkillEquipPanelAuto()
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.skillBG);
			
			UIScrollList scrollList = m_selectSkill.GetComponent<UIPanel>().transform.FindChild("BG/ScrollList").GetComponent<UIScrollList>();
			for(int i =0; i< scrollList.Count; ++i)
			{
				GameObject item = scrollList.GetItem(i).gameObject;
				if(item && item.activeInHierarchy && item.GetComponent<UIListItemContainer>() != null)
				{
					for(int j=0, count=item.transform.GetChildCount(); j<count; ++j)
					{	
						// Every child except the one named ICON is a skill tile. Its string
						// parameter names the skill, and its BG child, not the tile, is what gets
						// registered.
						if(item.transform.GetChild(j).name != "ICON") {
							object thisItem = item.transform.GetChild(j).GetComponentInChildren<UIButton>().ButtonStrParam;
							string attachedMethod = "EquipSkill";
							
							// The wave level here is read with this class's SelectCharacterType,
							// while ScrollShopPanelAuto reads
							// UICharacterSelect.SelectCharacterType.
							int characterLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)SelectCharacterType);
							GameObject obj = Actor.GetSkillPerfabObject((string)thisItem);
							if(obj)
							{
								Skill skillScript = obj.GetComponent<Skill>();
								if(skillScript && skillScript.m_unlockLevel > characterLevel)
									continue;
							}
							
							JoystickCtrl.Active.AddToButtonGroup(item.transform.GetChild(j).FindChild("BG").gameObject, attachedMethod, thisItem, JoystickCtrl.Active.skillBG);
						}
					}
				}
			}
			
			
			// In the lower list only children named BG are registered, and they carry ButtonParam
			// instead of the string parameter.
			scrollList = m_selectSkill.GetComponent<UIPanel>().transform.FindChild("ScrollListDown").GetComponent<UIScrollList>();
			for(int i =0; i< scrollList.Count; ++i)
			{
				GameObject item = scrollList.GetItem(i).gameObject;
				if(item && item.activeInHierarchy && item.GetComponent<UIListItemContainer>() != null)
				{
					for(int j=0, count=item.transform.GetChildCount(); j<count; ++j)
					{
						if(item.transform.GetChild(j).name == "BG") {
							object thisItem = item.transform.GetChild(j).GetComponentInChildren<UIButton>().ButtonParam;
							string attachedMethod = "CancelEquipSkill";
							
							JoystickCtrl.Active.AddToButtonGroup(item.transform.GetChild(j).gameObject, attachedMethod, thisItem, JoystickCtrl.Active.skillBG);
						}
					}
				}
			}
			
			// Both group buttons are added after all skill entries, and they are added even when
			// no skill tile passed the filters.
			JoystickCtrl.Active.AddToButtonGroup(returnGroupButton, "ReturnGroup", null, JoystickCtrl.Active.skillBG);
			JoystickCtrl.Active.AddToButtonGroup(nextGroupButton, "NextGroup", null, JoystickCtrl.Active.skillBG);
			
			JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.skillBG);
		}
    }	
	
	/// <summary>
	/// Integer division of the panel width by the tile width gives the tiles per row, capped at 4.
	/// For example, width 700 and tile width 174 give 4, and width 400 gives 2. A negative result
	/// becomes 1.
	/// </summary>
	private int CountMaxContainItemNum()
	{
		int iMaxContainerItemNum = m_ShopPanleScrollistWidth / m_ShopPanleScrollistItemWidth;
		if (iMaxContainerItemNum < 0)
			iMaxContainerItemNum = 1;
		if (iMaxContainerItemNum > 4)
			iMaxContainerItemNum = 4;
		return iMaxContainerItemNum;
	}
	
	/// <summary>
	/// Builds one row: a new UIListItemContainer GameObject with fixed edge limits, plus up to
	/// maxNum copies of resObj parented to it and placed side by side. Each placed copy is added to
	/// list and lowers leavingNum by one, so a caller can keep calling it with the same counter
	/// until every item has a row.
	/// </summary>
	private void CreateItemObject(ref GameObject ItemContainer, 
	                              ref List<GameObject> list, GameObject resObj, 
	                              ref int leavingNum, int maxNum)
	{
		// On a null prefab both ref arguments keep whatever they held before the call.
		if (resObj == null)
		{
			Debug.LogError("GetItemObject:resObj == null");
			return;
		}
		
		// Half of the step between neighbouring tiles. Neighbours sit 2*initX = 174 apart, centred
		// on the container.
		int initX =87;
		
		ItemContainer = new GameObject("ItemContailner");
		ItemContainer.AddComponent("UIListItemContainer");
		ItemContainer.AddComponent("EZScreenPlacement");
		ItemContainer.GetComponent<EZScreenPlacement>().relativeTo.horizontal = EZScreenPlacement.HORIZONTAL_ALIGN.NONE;
		ItemContainer.GetComponent<EZScreenPlacement>().relativeTo.vertical = EZScreenPlacement.VERTICAL_ALIGN.NONE;
		
		UIListItemContainer uilistItemContainer = ItemContainer.GetComponent<UIListItemContainer>();
		uilistItemContainer.IsNeedControlEdge = true;
		uilistItemContainer.ControlEdgeTopY = 100;
		uilistItemContainer.ControlEdgeBottomY = -100;
		
		// list is always replaced with a new empty list, so tiles from an earlier row are never
		// added to it.
		list = new List<GameObject>();
		
		int irealCount = 0;
		for (int i=0; i<maxNum; i++)
		{
			// A row is cut short when the remaining count runs out. With leavingNum 5 and maxNum
			// 4, the first row gets 4 tiles and a second call gets 1 tile, yet that tile is still
			// placed at the 4-column position for index 0.
			if (leavingNum <= 0)
				break;

			GameObject target = (GameObject)GameObject.Instantiate(resObj);
			if (target)
			{
				EZScreenPlacement scrrenplacement = target.GetComponent<EZScreenPlacement>();
				// Only copies that carry EZScreenPlacement are parented, positioned, added to list
				// and counted against leavingNum.
				if (scrrenplacement)
				{
					target.transform.parent = ItemContainer.transform;
					scrrenplacement.relativeObject = ItemContainer.transform;
					scrrenplacement.relativeTo.horizontal = EZScreenPlacement.HORIZONTAL_ALIGN.OBJECT;
					scrrenplacement.relativeTo.vertical = EZScreenPlacement.VERTICAL_ALIGN.OBJECT;							
					
					// The x offsets are symmetric about the container: 2 tiles at -87 and 87, 3 at
					// -174, 0 and 174, 4 at -261, -87, 87 and 261.
					switch(maxNum)
					{
					case 1:
						scrrenplacement.PositionOnScreen(new UnityEngine.Vector3(0, 0, 0));
						break;
					case 2:
						if (i==0)
							scrrenplacement.PositionOnScreen(new UnityEngine.Vector3(-initX, 0, 0));
						else
							scrrenplacement.PositionOnScreen(new UnityEngine.Vector3(initX, 0, 0));
						break;
					case 3:
						if (i==0)
							scrrenplacement.PositionOnScreen(new UnityEngine.Vector3(-initX*2, 0, 0));
						else if (i==1)
							scrrenplacement.PositionOnScreen(new UnityEngine.Vector3(0, 0, 0));
						else
							scrrenplacement.PositionOnScreen(new UnityEngine.Vector3(initX*2, 0, 0));
						break;
					case 4:
						if (i==0)
							scrrenplacement.PositionOnScreen(new UnityEngine.Vector3(-initX*3, 0, 0));
						else if (i==1)
							scrrenplacement.PositionOnScreen(new UnityEngine.Vector3(-initX, 0, 0));
						else if (i==2)
							scrrenplacement.PositionOnScreen(new UnityEngine.Vector3(initX, 0, 0));
						else
							scrrenplacement.PositionOnScreen(new UnityEngine.Vector3(initX*3, 0, 0));
						break;
					// Any other maxNum leaves the copy parented but not positioned.
					default:
					    break;
					}
					
					
					list.Add(target);
					leavingNum--;
				}
			}
		}
	}
	
	/// <summary>
	/// Removes the weapon tiles: it destroys m_weaponCollect, empties m_weaponScroll, and then
	/// clears the scroll and top navigation groups so gamepad navigation holds no entries for the
	/// removed tiles.
	/// </summary>
	private void DelWeapon()
	{
		Destroy(m_weaponCollect);
		if (m_weaponScroll)
		{
			m_weaponScroll.ClearList(true);
		}
		
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.scrollBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.topBG);
		}
	}
	
	/// <summary>
	/// Sets up one shop tile for a weapon or outfit. Each bool below is a hide flag, where true
	/// means hidden. The player's state picks one branch (equipped or prepared, owned, locked by
	/// wave level, or purchasable), that branch sets the flags and texts, and the flags are applied
	/// together at the end. It returns at once if the tile, the Equipment script or the icon
	/// collection is null.
	/// </summary>
	private void UpdateEquipButton(GameObject go, Equipment equipScript, string equipName, Actor.EquipEnum equipType, GameObject iconCollect)
	{
		if (go == null || equipScript == null || iconCollect == null)
			return;
		
		bool bAlreadyUnlocked = false;
		
		int waveLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
		// Unlocked once the selected character's wave level reaches the unlock level. For example,
		// unlock level 5 with wave level 5 counts as unlocked.
		if (equipScript.m_unlockLevel <= waveLevel)
			bAlreadyUnlocked = true;
		
		PlayerInfo.EquipmentStatus eEquipmentStatus = DataCache.CurrentPlayerInfo.GetEquipStatus(equipName);
		// This flag hides GadgetMark. It ends up false, so the mark shows, only when the component
		// lookup returns a value above -1.
		bool bIsComponent = true;
		SpriteText attributeText = go.transform.FindChild("Attribute/Text").GetComponent<SpriteText>();
		// Weapons show their attack power and everything else shows hp, so m_attackPower 35 reads
		// "+35".
		if (equipType == Actor.EquipEnum.Weapon)
		{
			attributeText.Text = "+"+equipScript.m_attackPower;
			bIsComponent = (DataCache.CurrentPlayerInfo.GetWeaponComponent(SelectCharacterType, equipName) > -1 ? false:true);
		}
		else
		{
			attributeText.Text = "+"+equipScript.m_hp;
			Armor.Category ArmorCategory = GetArmorCategoryByName(equipName);
			bIsComponent = (DataCache.CurrentPlayerInfo.GetArmorComponent(SelectCharacterType, ArmorCategory, equipName) > -1 ? false:true);
		}
		
		GameObject ButtonCoins = go.transform.FindChild("ButtonCoins").gameObject;
		GameObject ButtonRocks = go.transform.FindChild("ButtonRocks").gameObject;
		
		SpriteText ButtonRocksText = ButtonRocks.transform.FindChild("Text").GetComponent<SpriteText>();
		SpriteText ButtonCoinsText = ButtonCoins.transform.FindChild("Text").GetComponent<SpriteText>();
		PackedSprite ButtonCoinsIcon = ButtonCoins.GetComponent<PackedSprite>();
		PackedSprite ButtonRocksIcon = ButtonRocks.GetComponent<PackedSprite>();
		PackedSprite ButtonCoinsBG = ButtonCoins.transform.FindChild("ButtonBG").GetComponent<PackedSprite>();		
		PackedSprite ButtonRocksBG = ButtonRocks.transform.FindChild("ButtonBG").GetComponent<PackedSprite>();			
		bool bRocksHide = true;
		bool bCoinsHide = true;
		
		GameObject ButtonEquip = go.transform.FindChild("ButtonEquip").gameObject;
		PackedSprite ButtonEquipBG = ButtonEquip.GetComponent<PackedSprite>();
		SpriteText ButtonEquipText = ButtonEquip.transform.FindChild("Text").GetComponent<SpriteText>();
		bool bBlueprintButton = true;
		
		GameObject ButtonEquipped = go.transform.FindChild("ButtonEquipped").gameObject;
		SpriteText ButtonEquippedText = ButtonEquipped.GetComponent<SpriteText>();
		PackedSprite ButtonEquippedSprite = ButtonEquipped.transform.FindChild("CheckMark").GetComponent<PackedSprite>();
		PackedSprite ButtonEquippedBG = ButtonEquipped.transform.FindChild("EquippedBG").GetComponent<PackedSprite>();
		bool bEquipButton = true;
		
		PackedSprite ownMark = go.transform.FindChild("OwnMark").GetComponent<PackedSprite>();
		PackedSprite componentMark = go.transform.FindChild("GadgetMark").GetComponent<PackedSprite>();
		PackedSprite Icon = go.transform.FindChild("Icon").GetComponent<PackedSprite>();
		
		SpriteText ButtonNewText = go.transform.FindChild("Text_New").GetComponent<SpriteText>();
		SpriteText ButtonLockText = go.transform.FindChild("Text_Locked").GetComponent<SpriteText>();
		SpriteText ButtonCountdownText = go.transform.FindChild("CountDown").GetComponent<SpriteText>();
		//for some bug, add initialization here.
		ButtonNewText.Text = DataTables.GetTextDataByID(44, LanguageType);
		bool bButtonNewText = true;
		bool bButtonLockText = true;
		bool bButtonCountdownText = true;
		
		//search icon through container
		PackedSprite ChildIcon = iconCollect.transform.FindChild(equipScript.m_IconName).GetComponent<PackedSprite>();
		
		UIButton button = go.transform.FindChild("Button").GetComponent<UIButton>();
		
		Icon.SetUVs(ChildIcon.GetUVs());
		
		SpriteText off_text = null;
		Transform off_transform = go.transform.FindChild("Text_Off");
		if(off_transform)
		{
			off_text = off_transform.GetComponent<SpriteText>();
		}
		// The off label is optional on the tile prefab. When present, it shows text entry 295 only
		// for equipment whose m_Order is negative.
		if(off_text)
		{
			if(equipScript)
			{
				if(equipScript.m_Order<0)
				{
					off_text.SetHideForScroll(false);
					off_text.Text = DataTables.GetTextDataByID(295, LanguageType);
				}
				else
				{
					off_text.SetHideForScroll(true);
				}
			}
			else
			{
				off_text.SetHideForScroll(true);
			}
		}
		
		// Equipped or prepared: only the equipped text, check mark and background show. The
		// prices, the equip button and the component mark stay hidden.
		if(eEquipmentStatus == PlayerInfo.EquipmentStatus.Equipped || eEquipmentStatus == PlayerInfo.EquipmentStatus.Prepared)
		{
			ButtonEquippedText.Text = DataTables.GetTextDataByID(14, LanguageType);

			bRocksHide = true;
			bCoinsHide = true;
			bEquipButton = true;
			bBlueprintButton = false;
			bIsComponent = true;	//force hide componentMark
		}
		else if(eEquipmentStatus == PlayerInfo.EquipmentStatus.Owned)
		{
			// Owned but not equipped: the equip button shows and the prices stay hidden. The New
			// and Locked labels are not touched here, so both stay hidden.
			ButtonEquipText.Text = DataTables.GetTextDataByID(13, LanguageType);
			
			bRocksHide = true;
			bCoinsHide = true;
			bEquipButton = false;
			bBlueprintButton = true;
        }
		else if(!bAlreadyUnlocked)
		{
			// Below the unlock level and not owned: only the Locked label shows, with text entry
			// 15.
			ButtonLockText.Text = DataTables.GetTextDataByID(15, LanguageType);
			ButtonNewText.Text = DataTables.GetTextDataByID(44, LanguageType);
			
			bRocksHide = true;
			bCoinsHide = true;
			bEquipButton = true;
			bBlueprintButton = true;
			bButtonNewText = true;
			bButtonLockText = false;
		}
		else
		{
			// Unlocked and not owned, so the item can be bought. The New label shows only if the
			// name is in this character's new weapon or new outfit list.
			List<string> list = null;
			
			if (equipType == Actor.EquipEnum.Weapon)
				list = DataCache.CurrentPlayerInfo.GetNewWeapon(UICharacterSelect.SelectCharacterType);
			else
				list = DataCache.CurrentPlayerInfo.GetNewOutfit(UICharacterSelect.SelectCharacterType);
			
			if(list!=null && list.Contains(equipName))
			{
				bButtonNewText = false;
			}
			
			// One price shows: the hard currency price when it is above zero, otherwise the soft
			// currency price. An item priced 0 in hard currency and 500 in soft currency shows 500
			// coins.
			if(equipScript.GetHardCurrency() > 0)
			{
				ButtonRocksText.Text = equipScript.GetHardCurrency().ToString();
				
				bRocksHide = false;
				bCoinsHide = true;
			}
			else
			{
				ButtonCoinsText.Text = equipScript.GetSoftCurrency().ToString();
				
				bRocksHide = true;
				bCoinsHide = false;
			}
			
			// When GetBlueprintLock returns false, the prices are hidden again and the Locked
			// label shows in MenuColorLightBlue in place of a price.
			bool bBlueprintLocked = DataCache.CurrentPlayerInfo.GetBlueprintLock(UICharacterSelect.SelectCharacterType, equipType, equipName);
			if(bBlueprintLocked == false)
			{
				ButtonLockText.Text = DataTables.GetTextDataByID(15, LanguageType);
				ButtonLockText.Color = MenuColorLightBlue;
				bRocksHide = true;
				bCoinsHide = true;
				bEquipButton = true;
				bBlueprintButton = true;
				bButtonNewText = true;
				bButtonLockText = false;
			}
			else if(DataCache.CurrentPlayerInfo.IsInHalfPriceTime(UICharacterSelect.SelectCharacterType, equipType, equipName))
			{
				// Half price uses integer division, so 75 becomes 37. Both texts are rewritten,
				// but only the one chosen above is visible.
				ButtonCoinsText.Text = "" + equipScript.GetSoftCurrency()/2;
				ButtonRocksText.Text = "" + equipScript.GetHardCurrency()/2;
			}
            // In the purchasable state the equip button and the equipped marks are always hidden,
            // whichever inner case ran.
            bEquipButton = true;
			bBlueprintButton = true;
        }
		
		// The flags are applied in one pass, so every element ends each call either shown or
		// hidden, whatever state the tile showed before.
		ButtonCoinsText.SetHideForScroll(bCoinsHide);
		ButtonCoinsIcon.SetHideForScroll(bCoinsHide);
		ButtonCoinsBG.SetHideForScroll(bCoinsHide);
		
		ButtonRocksText.SetHideForScroll(bRocksHide);
		ButtonRocksIcon.SetHideForScroll(bRocksHide);
		ButtonRocksBG.SetHideForScroll(bRocksHide);
		
		ButtonEquipBG.SetHideForScroll(bEquipButton);
		ButtonEquipText.SetHideForScroll(bEquipButton);
		
		// OwnMark is always hidden on this tile. The countdown is also always hidden, because its
		// flag never changes from true.
		ownMark.SetHideForScroll(true);
		componentMark.SetHideForScroll(bIsComponent);
		ButtonEquippedText.SetHideForScroll(bBlueprintButton);
		ButtonEquippedSprite.SetHideForScroll(bBlueprintButton);
		ButtonEquippedBG.SetHideForScroll(bBlueprintButton);
		
		ButtonLockText.SetHideForScroll(bButtonLockText);
		ButtonNewText.SetHideForScroll(bButtonNewText);
		ButtonCountdownText.SetHideForScroll(bButtonCountdownText);
	}
	
	/// <summary>
	/// Maps an equipment name to its slot by case-sensitive substring, testing "hat", then "pants",
	/// then "upper". The first match wins, so a name containing both "hat" and "upper" is a Hat. A
	/// null name, or one with none of these parts, is a Weapon; for example "pants_03" gives Pants.
	/// </summary>
	public Actor.EquipEnum GetEquipTypeWithName(string equipName)
	{
		if(equipName == null)
			return Actor.EquipEnum.Weapon;
		Actor.EquipEnum equipType = Actor.EquipEnum.Weapon;
		if(equipName.Contains("hat"))
			equipType = Actor.EquipEnum.Hat;
		else if(equipName.Contains("pants"))
			equipType = Actor.EquipEnum.Pants;
		else if(equipName.Contains("upper"))
			equipType = Actor.EquipEnum.Upper;
		
		return equipType;
	}
	
	/// <summary>
	/// Fills the other tile layout for an equipment entry. Of the equip, equipped, preview and
	/// locked buttons, exactly one is shown with its text: equipped for Equipped or Prepared, equip
	/// for Owned, preview for unlocked but not owned, and locked otherwise. Each element is
	/// switched with both Hide and IsNeedAlwayHide, and for shown elements the flag is cleared
	/// before Hide(false).
	/// </summary>
	private void UpdateEquipItem(GameObject go, string equipName)
	{
		if (go == null)
			return;
		
		bool bAlreadyUnlocked = false;
		
		// If the prefab or its Equipment script is missing, bAlreadyUnlocked stays false, so the
		// entry counts as locked unless the player already owns it.
		GameObject obj = Actor.GetEquipPerfabObject(equipName, GetEquipTypeWithName(equipName), SelectCharacterType);
		Equipment equipScript=null;
		if (obj)
		{
			equipScript = obj.GetComponent<Equipment>();
			if(equipScript)
			{
				int waveLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
				if (equipScript.m_unlockLevel <= waveLevel)
					bAlreadyUnlocked = true;
			}
		}
		
		PlayerInfo.EquipmentStatus eEquipmentStatus = DataCache.CurrentPlayerInfo.GetEquipStatus(equipName);
		UIButton ButtonEquip = go.transform.FindChild("EquipButton").GetComponent<UIButton>();
		SpriteText ButtonEquipText = go.transform.FindChild("EquipButtonText").GetComponent<SpriteText>();
		UIButton ButtonEquipped = go.transform.FindChild("EquipedButton").GetComponent<UIButton>();
		SpriteText ButtonEquippedText = go.transform.FindChild("EquipedButtonText").GetComponent<SpriteText>();
		UIButton ButtonLocked = go.transform.FindChild("LockButton").GetComponent<UIButton>();
		SpriteText ButtonLockedText = go.transform.FindChild("LockButtonText").GetComponent<SpriteText>();
		UIButton ButtonPreview = go.transform.FindChild("PreviewButton").GetComponent<UIButton>();
		SpriteText ButtonPreviewText = go.transform.FindChild("PrevieButtonText").GetComponent<SpriteText>();
		PackedSprite ownMark = go.transform.FindChild("OwnIcon").GetComponent<PackedSprite>();
		PackedSprite componentMark = go.transform.FindChild("EquipIcon").GetComponent<PackedSprite>();
		PackedSprite Effect = go.transform.FindChild("OwnEffect").GetComponent<PackedSprite>();
		SpriteText Text = go.transform.FindChild("OwnEffectText").GetComponent<SpriteText>();
		PackedSprite hardMoneyIcon = go.transform.FindChild("HardMoneyIcon").GetComponent<PackedSprite>();
		PackedSprite softMoneyIcon = go.transform.FindChild("MoneyIcon").GetComponent<PackedSprite>();
		SpriteText describeText = go.transform.FindChild("DescribeText").GetComponent<SpriteText>();
		
		// The marks, the glow effect and its text all start hidden and flagged, and the branches
		// below reveal only what the state needs.
		ownMark.Hide(true);
		ownMark.IsNeedAlwayHide = true;
		componentMark.Hide(true);
		componentMark.IsNeedAlwayHide = true;
		Effect.Hide(true);
		Effect.IsNeedAlwayHide = true;
		Text.Hide(true);
		Text.IsNeedAlwayHide = true;
		// Locked entries that are not owned skip this block, so their description and money icons
		// keep whatever state they already had.
		if(bAlreadyUnlocked || eEquipmentStatus == PlayerInfo.EquipmentStatus.Equipped 
			|| eEquipmentStatus == PlayerInfo.EquipmentStatus.Prepared || eEquipmentStatus == PlayerInfo.EquipmentStatus.Owned)
		{
			if(eEquipmentStatus == PlayerInfo.EquipmentStatus.Equipped || eEquipmentStatus == PlayerInfo.EquipmentStatus.Prepared)
			{
				// For an equipped entry the component mark's flag is cleared but Hide(false) is
				// not called, so the mark stays hidden here.
				componentMark.IsNeedAlwayHide = false;
				hardMoneyIcon.IsNeedAlwayHide = true;
				hardMoneyIcon.Hide(true);
				softMoneyIcon.IsNeedAlwayHide = true;
				softMoneyIcon.Hide(true);
				describeText.SetHideForScroll(false);
				Effect.SetHideForScroll(false);	//only for glow effect
			}
			else if(eEquipmentStatus == PlayerInfo.EquipmentStatus.Owned)
			{
				ownMark.IsNeedAlwayHide = false;
				ownMark.Hide(false);
				
				Effect.SetHideForScroll(true);
				
				Text.IsNeedAlwayHide = false;
				Text.Hide(false);
				hardMoneyIcon.IsNeedAlwayHide = true;
				hardMoneyIcon.Hide(true);
				softMoneyIcon.IsNeedAlwayHide = true;
				softMoneyIcon.Hide(true);
				describeText.SetHideForScroll(false);
            }
			else
			{
				// Unlocked but not owned: the description shows and the money icons are left as
				// they are.
				describeText.SetHideForScroll(false);
			}
		}
		
		// The second pass picks the single visible button from the same status, independently of
		// the mark handling above.
		if(eEquipmentStatus == PlayerInfo.EquipmentStatus.Equipped || eEquipmentStatus == PlayerInfo.EquipmentStatus.Prepared)
		{
			ButtonEquip.Hide(true);
			ButtonEquip.IsNeedAlwayHide = true;
			ButtonEquipText.Hide(true);
			ButtonEquipText.IsNeedAlwayHide = true;
			ButtonLocked.Hide(true);
			ButtonLocked.IsNeedAlwayHide = true;
			ButtonLockedText.Hide(true);
			ButtonLockedText.IsNeedAlwayHide = true;
			ButtonPreview.Hide(true);
			ButtonPreview.IsNeedAlwayHide = true;
			ButtonPreviewText.Hide(true);
			ButtonPreviewText.IsNeedAlwayHide = true;
			
			ButtonEquipped.IsNeedAlwayHide = false;
			ButtonEquipped.Hide(false);
			ButtonEquippedText.IsNeedAlwayHide = false;
			ButtonEquippedText.Hide(false);
		}
		else if(eEquipmentStatus == PlayerInfo.EquipmentStatus.Owned)
		{
			ButtonLocked.Hide(true);
			ButtonLocked.IsNeedAlwayHide = true;
			ButtonLockedText.Hide(true);
			ButtonLockedText.IsNeedAlwayHide = true;
			
			ButtonPreview.Hide(true);
			ButtonPreview.IsNeedAlwayHide = true;
			ButtonPreviewText.Hide(true);
			ButtonPreviewText.IsNeedAlwayHide = true;
			
			ButtonEquipped.Hide(true);
			ButtonEquipped.IsNeedAlwayHide = true;
			ButtonEquippedText.Hide(true);
			ButtonEquippedText.IsNeedAlwayHide = true;
			
			ButtonEquip.IsNeedAlwayHide = false;
			ButtonEquip.Hide(false);
			ButtonEquipText.IsNeedAlwayHide = false;
			ButtonEquipText.Hide(false);
		}
		else
		{
			// Not owned: the wave level unlock decides between the preview button and the locked
			// button.
			if(bAlreadyUnlocked)
			{
				ButtonEquip.Hide(true);
				ButtonEquip.IsNeedAlwayHide = true;
				ButtonEquipText.Hide(true);
				ButtonEquipText.IsNeedAlwayHide = true;
				ButtonLocked.Hide(true);
				ButtonLocked.IsNeedAlwayHide = true;
				ButtonLockedText.Hide(true);
				ButtonLockedText.IsNeedAlwayHide = true;
				
				ButtonEquipped.Hide(true);
				ButtonEquipped.IsNeedAlwayHide = true;
				ButtonEquippedText.Hide(true);
				ButtonEquippedText.IsNeedAlwayHide = true;
				
				ButtonPreview.IsNeedAlwayHide = false;
				ButtonPreview.Hide(false);
				ButtonPreviewText.IsNeedAlwayHide = false;
				ButtonPreviewText.Hide(false);
			}
			else
			{
				ButtonEquip.Hide(true);
				ButtonEquip.IsNeedAlwayHide = true;
				ButtonEquipText.Hide(true);
				ButtonEquipText.IsNeedAlwayHide = true;
				
				ButtonPreview.Hide(true);
				ButtonPreview.IsNeedAlwayHide = true;
				ButtonPreviewText.Hide(true);
				ButtonPreviewText.IsNeedAlwayHide = true;
				
				ButtonEquipped.Hide(true);
				ButtonEquipped.IsNeedAlwayHide = true;
				ButtonEquippedText.Hide(true);
				ButtonEquippedText.IsNeedAlwayHide = true;
				
				ButtonLocked.IsNeedAlwayHide = false;
				ButtonLockedText.IsNeedAlwayHide = false;
				ButtonLocked.Hide(false);
				ButtonLockedText.Hide(false);
			}
		}
	}

	/// <summary>
	/// Fills m_bankList with one entry per currency bundle slot, keyed by array index.
	/// </summary>
	private void InitBankListStruct()
	{
		// Every slot gets a fresh BankStruct first, so slot 15 and any index past it still hold a
		// default entry.
		for(int i=0; i<m_bankList.Length; i++)
			m_bankList[i] = new BankStruct();
		
		for(int i=0; i<m_bankList.Length; i++)
		{
			switch(i)
			{
			// Slot 14 is the exchange entry with count 0, and slot 15 is left as the default.
			case 14:
				m_bankList[i].m_type = BankButtonType.EXCHANGE;
				m_bankList[i].m_iconName = "Exchange";
				m_bankList[i].m_num = 0;
				break;
			case 15:
				break;
			// Slot 0 is the free entry with count 0.
			case 0:
				m_bankList[i].m_type = BankButtonType.FREE;
				m_bankList[i].m_iconName = "Free";
				m_bankList[i].m_num = 0;
				break;
			// Slots 7 to 13 map to HARD_1 to HARD_7 and read GemNumber[i-7], which needs at least
			// 7 entries. For example, i = 9 gives HARD_3 with GemNumber[2].
			case 7:
				m_bankList[i].m_type = BankButtonType.HARD_1;
				m_bankList[i].m_iconName = "Hard_1";
				m_bankList[i].m_num = PurchaseManager.GemNumber[i-7];
				break;
			case 8:
				m_bankList[i].m_type = BankButtonType.HARD_2;
				m_bankList[i].m_iconName = "Hard_2";
				m_bankList[i].m_num = PurchaseManager.GemNumber[i-7];
				break;
			case 9:
				m_bankList[i].m_type = BankButtonType.HARD_3;
				m_bankList[i].m_iconName = "Hard_3";
				m_bankList[i].m_num = PurchaseManager.GemNumber[i-7];
				break;
			case 10:
				m_bankList[i].m_type = BankButtonType.HARD_4;
				m_bankList[i].m_iconName = "Hard_4";
				m_bankList[i].m_num = PurchaseManager.GemNumber[i-7];
				break;
			case 11:
				m_bankList[i].m_type = BankButtonType.HARD_5;
				m_bankList[i].m_iconName = "Hard_5";
				m_bankList[i].m_num = PurchaseManager.GemNumber[i-7];
				break;
			case 12:
				m_bankList[i].m_type = BankButtonType.HARD_6;
				m_bankList[i].m_iconName = "Hard_6";
				m_bankList[i].m_num = PurchaseManager.GemNumber[i-7];
				break;
			case 13:
				m_bankList[i].m_type = BankButtonType.HARD_7;
				m_bankList[i].m_iconName = "Hard_7";
				m_bankList[i].m_num = PurchaseManager.GemNumber[i-7];
				break;
			// Slots 1 to 6 map to SOFT_1 to SOFT_6 and read CoinNumber[i-1], which needs at least
			// 6 entries. For example, i = 4 gives SOFT_4 with CoinNumber[3].
			case 1:
				m_bankList[i].m_type = BankButtonType.SOFT_1;
				m_bankList[i].m_iconName = "Soft_1";
				m_bankList[i].m_num = PurchaseManager.CoinNumber[i-1];
				break;
			case 2:
				m_bankList[i].m_type = BankButtonType.SOFT_2;
				m_bankList[i].m_iconName = "Soft_2";
				m_bankList[i].m_num = PurchaseManager.CoinNumber[i-1];
				break;
			case 3:
				m_bankList[i].m_type = BankButtonType.SOFT_3;
				m_bankList[i].m_iconName = "Soft_3";
				m_bankList[i].m_num = PurchaseManager.CoinNumber[i-1];
				break;
			case 4:
				m_bankList[i].m_type = BankButtonType.SOFT_4;
				m_bankList[i].m_iconName = "Soft_4";
				m_bankList[i].m_num = PurchaseManager.CoinNumber[i-1];
				break;
			case 5:
				m_bankList[i].m_type = BankButtonType.SOFT_5;
				m_bankList[i].m_iconName = "Soft_5";
				m_bankList[i].m_num = PurchaseManager.CoinNumber[i-1];
				break;
			case 6:
				m_bankList[i].m_type = BankButtonType.SOFT_6;
				m_bankList[i].m_iconName = "Soft_6";
				m_bankList[i].m_num = PurchaseManager.CoinNumber[i-1];
				break;
			}
			
		}
	}
}
