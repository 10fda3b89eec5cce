/*
 * Drives the part-preview submenu of the shop. Choosing a part fills in its name and description,
 * up to two stat rows that compare the part now equipped with the one being previewed, and a price
 * area. It then decides which of the equip, buy-coins and buy-gems buttons to show. The weapon and
 * outfit tabs follow the same flow but compute their stats differently, both reading levels and
 * tables through DataCache and DataTables. ConfirmComponent swaps the equip button for a yes/no
 * prompt, EquipAComponent charges the cost, stores the part and redraws, and CancelEquipComponent
 * redraws without changes. They share m_curPreviewComponentName and the tab and weapon or outfit
 * names, and when a gamepad is on every redraw schedules InitChooseComponentJoystick to rebuild
 * the button group from whatever is active.
 */
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;
using UnityEngine;
using StriveEnums;
using System.Collections;
using System.Collections.Generic;

public partial class UIShop : MonoBehaviour {
	
	#region UI Function
	
	/// <summary>
	/// Redraws the whole preview panel for componentName and records it in
	/// m_curPreviewComponentName, which the equip, cancel and gamepad methods read later.
	/// _showEquipItem starts true and becomes false as soon as the previewed weapon or outfit
	/// already has a part equipped; it picks the button and confirmation labels at the end and
	/// limits which stat rows appear.
	/// </summary>
	void ChooseComponent(string componentName){
		// Does nothing at all while the submenu is inactive, so callers may invoke it freely.
		if(m_componentPreviewSubmenu.active){
			bool _showEquipItem = true;
			m_curPreviewComponentName = componentName;
			ChangeComponentPreviewBG(componentName, true, false);
			
			SpriteText nameTxt = m_componentPreviewSubmenu.transform.FindChild("NameTxt").GetComponent<SpriteText>();
			SpriteText describeTxt1 = m_componentPreviewSubmenu.transform.FindChild("BGBlack/ScrollList/Mover/DescribeTxt1").GetComponent<SpriteText>();
			SpriteText describeTxt2 = m_componentPreviewSubmenu.transform.FindChild("BGBlack/ScrollList/Mover/DescribeTxt2").GetComponent<SpriteText>();
			GameObject recoder1 = m_componentPreviewSubmenu.transform.FindChild("Recoder1").gameObject;
			GameObject recoder2 = m_componentPreviewSubmenu.transform.FindChild("Recoder2").gameObject;
			GameObject recoder3 = m_componentPreviewSubmenu.transform.FindChild("Recoder3").gameObject;
			GameObject recoder4 = m_componentPreviewSubmenu.transform.FindChild("Recoder4").gameObject;
			// The four stat rows are kept in order so the loop near the end can show the first
			// activeRecodeCount rows and hide the rest. Only recoder1 and recoder2 are ever filled
			// here, so activeRecodeCount ends at 0, 1 or 2 and rows 3 and 4 are always hidden by
			// this method.
			List<GameObject> allRecoder = new List<GameObject>();
			allRecoder.Add(recoder1);
			allRecoder.Add(recoder2);
			allRecoder.Add(recoder3);
			allRecoder.Add(recoder4);
			
			int activeRecodeCount = 0;
			
			GameObject buyCoinsUse = m_componentPreviewSubmenu.transform.FindChild("ButtonMoreCoins").gameObject;
			GameObject buyRocksUse = m_componentPreviewSubmenu.transform.FindChild("ButtonMoreRocks").gameObject;
			GameObject equipBtn = m_componentPreviewSubmenu.transform.FindChild("ButtonEquip").gameObject;
			GameObject confirmYesBtn = m_componentPreviewSubmenu.transform.FindChild("ButtonYes").gameObject;
			GameObject confirmNoBtn = m_componentPreviewSubmenu.transform.FindChild("ButtonNo").gameObject;
			SpriteText confirmYesBtnText = m_componentPreviewSubmenu.transform.FindChild("ButtonYes/Text").GetComponent<SpriteText>();
			SpriteText confirmNoBtnText = m_componentPreviewSubmenu.transform.FindChild("ButtonNo/Text").GetComponent<SpriteText>();
			// Yes/No labels are reset from the text table on every call, using the current
			// LanguageType.
			confirmYesBtnText.Text = DataTables.GetTextDataByID(314,LanguageType);
			confirmNoBtnText.Text = DataTables.GetTextDataByID(313,LanguageType);
	
			//一開始都先隱藏
			confirmYesBtn.SetActiveRecursively(false);
			confirmNoBtn.SetActiveRecursively(false);
			
			SpriteText equipedText = m_componentPreviewSubmenu.transform.FindChild("EquipedText").GetComponent<SpriteText>();
			equipedText.Text = DataTables.GetTextDataByID(14, LanguageType);
			
			GameObject moneyObj = m_componentPreviewSubmenu.transform.FindChild("Money").gameObject;
			PackedSprite moneyIconNormal = m_componentPreviewSubmenu.transform.FindChild("Money/MoneyIcon").GetComponent<PackedSprite>();
			PackedSprite moneyIconSpecial = m_componentPreviewSubmenu.transform.FindChild("Money/HardMoneyIcon").GetComponent<PackedSprite>();
			SpriteText moneyText = m_componentPreviewSubmenu.transform.FindChild("Money/MoneyNumText").GetComponent<SpriteText>();
			
			// The tab picks the stat model: the weapon tab compares attack and one chance stat,
			// and the outfit tab compares HP and one slot-specific stat.
			if(m_curTap == TapState.WEAPON){
				ComponentData currentEquipComponentData =  null;
				EquipComponent currentEquipOnEquipComponent = null;
				// An empty or null name means the previewed weapon has no part fitted, and the
				// base values below then stay at 0 or at the bare weapon attack.
				string currentEquipComponentName = DataCache.CurrentPlayerInfo.GetWeaponComponentName(SelectCharacterType, m_curPreviewWeaponName);
				if(string.IsNullOrEmpty(currentEquipComponentName) == false){
					_showEquipItem = false;
					//	取得已裝備零件之資料
					GameObject currentEquipComponentData_GO = Actor.GetComponentPerfabObject(currentEquipComponentName);
					// If the equipped part's prefab or its EquipComponent is missing,
					// currentEquipComponentData stays null and the base side is shown without any
					// part bonus.
					if(currentEquipComponentData_GO){
						currentEquipOnEquipComponent = currentEquipComponentData_GO.GetComponent<EquipComponent>();
						if(currentEquipOnEquipComponent){
							int currentEquipComponentLv = DataCache.CurrentPlayerInfo.GetComponentLevel((int)currentEquipOnEquipComponent.m_componentType, (int)SelectCharacterType);
							currentEquipComponentData = DataTables.GetComponentData((int)currentEquipOnEquipComponent.m_componentType, currentEquipComponentLv);
						}
					}
				}
				
				
				GameObject componentObj = Actor.GetComponentPerfabObject(componentName);
				if(componentObj){
					EquipComponent ec = componentObj.GetComponent<EquipComponent>();
					if(ec){
						
						nameTxt.Text = DataTables.GetTextDataByID(ec.m_nameTextId,LanguageType);
						// The previewed part's stats come from its table row at the player's level
						// for that component type and character, so the same part can show
						// different numbers at different levels.
						int currentComponentLv = DataCache.CurrentPlayerInfo.GetComponentLevel((int)ec.m_componentType, (int)SelectCharacterType);
						ComponentData currentComponentData = DataTables.GetComponentData((int)ec.m_componentType, currentComponentLv);
						
						float atkPowBase = 0f;
						float atkPowPlus = 0f;
						float dizzyPossibilityBase = 0f;
						float dizzyPossibilityPlus = 0f;
						float damagePossibilityBase = 0f;
						float damagePossibilityPlus = 0f;
						
						// Weapon stat rows are built only when a weapon is being previewed. With
						// an empty weapon name, activeRecodeCount stays 0 and every row is hidden.
						if(string.IsNullOrEmpty(m_curPreviewWeaponName) == false){
							int weaponLv = 0;
							int weaponAtk = 0;
							// The weapon slot is picked from the name: a name containing "_A_"
							// uses Weapon_1 and one containing "_B_" uses Weapon_2. A name with
							// neither leaves weaponAtk at 0.
							if(m_curPreviewWeaponName.Contains("_A_")){
								weaponLv = DataCache.CurrentPlayerInfo.GetWeaponLevel(SelectCharacterType, Global.WeaponType.Weapon_1);
								weaponAtk = (int)DataTables.GetWeaponData(SelectCharacterType, Global.WeaponType.Weapon_1, weaponLv).m_atkPow;
								weaponAtk += GetCharacterWeaponAtk(Global.WeaponType.Weapon_1);
							}else if(m_curPreviewWeaponName.Contains("_B_")){
								weaponLv = DataCache.CurrentPlayerInfo.GetWeaponLevel(SelectCharacterType, Global.WeaponType.Weapon_2);
								weaponAtk = (int)DataTables.GetWeaponData(SelectCharacterType, Global.WeaponType.Weapon_2, weaponLv).m_atkPow;
								weaponAtk += GetCharacterWeaponAtk(Global.WeaponType.Weapon_2);
							}
							
							// Both sides start from the same weapon attack. Base then gets the
							// equipped part's bonuses and Plus gets the previewed part's bonuses,
							// so the row shows a before-to-after pair.
							atkPowBase = weaponAtk;
							atkPowPlus = weaponAtk;
							
							if(currentEquipComponentData != null){
								if(currentEquipComponentData.m_atkPercent > 0f){
									atkPowBase = atkPowBase + Mathf.CeilToInt(weaponAtk * currentEquipComponentData.m_atkPercent / 100f);
								}
								
								// The flat attack bonus is truncated to int before it is added.
								// For example, a weapon attack of 40 with an m_atkValue of 12.7
								// gives 52.
								if(currentEquipComponentData.m_atkValue > 0f){
									atkPowBase = atkPowBase + (int)(currentEquipComponentData.m_atkValue);
								}
								
								// Chance stats are not added to anything. Each side shows only its
								// own part's value, or 0 when that value is not positive.
								if(currentEquipComponentData.m_dizzyPossibility > 0f){
									dizzyPossibilityBase = currentEquipComponentData.m_dizzyPossibility;
								}
								
								if(currentEquipComponentData.m_damagePossibility > 0f){
									damagePossibilityBase = currentEquipComponentData.m_damagePossibility;
								}
							}
							
							if(currentComponentData.m_atkPercent > 0f){
								atkPowPlus = atkPowPlus + Mathf.CeilToInt(weaponAtk * currentComponentData.m_atkPercent / 100f);
							}
							
							if(currentComponentData.m_atkValue > 0f){
								atkPowPlus = atkPowPlus + (int)(currentComponentData.m_atkValue);
							}
							
							if(currentComponentData.m_dizzyPossibility > 0f){
								dizzyPossibilityPlus = currentComponentData.m_dizzyPossibility;
							}
							
							if(currentComponentData.m_damagePossibility > 0f){
								damagePossibilityPlus = currentComponentData.m_damagePossibility;
							}
							
							//攻擊力
							processRecodeShow(recoder1,DataTables.GetTextDataByID(594, LanguageType),atkPowBase, atkPowPlus, false, "ChooseComponent");
							activeRecodeCount++;
							
							//攻擊能力
							int changeStateID = 0;
							if(SelectCharacterType == Global.CharIndex.Gunner){
								changeStateID = 614;
							}else if(SelectCharacterType == Global.CharIndex.Explode){
								changeStateID = 615;
							}
							
							// This reduces to "a part is already equipped, or the previewed name
							// lacks _AB_". The second row is therefore skipped only when the
							// weapon is bare and the previewed part's name contains "_AB_".
							// Example: a bare "_A_" weapon previewing an "_AB_" part shows just
							// the attack row, so activeRecodeCount is 1.
							if(_showEquipItem == false || (_showEquipItem && !componentName.Contains("_AB_")) ){
								// Weapon_1 ("_A_") weapons show the dizzy chance row and Weapon_2
								// ("_B_") weapons show the damage chance row, both in recoder2.
								if(m_curPreviewWeaponName.Contains("_A_")){
									processRecodeShow(recoder2,DataTables.GetTextDataByID(changeStateID, LanguageType),dizzyPossibilityBase, dizzyPossibilityPlus, true, "ChooseComponent_OnlyArrow");
									activeRecodeCount++;
								}else if(m_curPreviewWeaponName.Contains("_B_")){
									processRecodeShow(recoder2,DataTables.GetTextDataByID(613, LanguageType),damagePossibilityBase, damagePossibilityPlus, true, "ChooseComponent_OnlyArrow");
									activeRecodeCount++;
								}
							}
						}
							
						// Only the listed weapon part types write the description fields. Any
						// other type leaves the text from the previous preview in place.
						switch((int)ec.m_componentType){
							case (int)EquipComponent.ComponentType.ADDON_FROSTCLIP : {
								describeTxt1.Text = DataTables.GetTextDataByID(ec.m_describeId_1, LanguageType);
								describeTxt2.Text = DataTables.GetTextDataByID(ec.m_describeId_2, LanguageType);
							}
							break;
							
							case (int)EquipComponent.ComponentType.ADDON_CURSECLIP : {
								describeTxt1.Text = DataTables.GetTextDataByID(ec.m_describeId_1, LanguageType);
								describeTxt2.Text = DataTables.GetTextDataByID(ec.m_describeId_2, LanguageType);
							}
							break;
							
							case (int)EquipComponent.ComponentType.ADDON_STUNBULLET : {
								describeTxt1.Text = DataTables.GetTextDataByID(ec.m_describeId_1, LanguageType);
								describeTxt2.Text = DataTables.GetTextDataByID(ec.m_describeId_2, LanguageType);
							}
							break;
							
							case (int)EquipComponent.ComponentType.ADDON_CURSEBULLET : {
								describeTxt1.Text = DataTables.GetTextDataByID(ec.m_describeId_1, LanguageType);
								describeTxt2.Text = DataTables.GetTextDataByID(ec.m_describeId_2, LanguageType);
							}
							break;
							
							case (int)EquipComponent.ComponentType.ADDON_HECLIP : {
								describeTxt1.Text = DataTables.GetTextDataByID(ec.m_describeId_1, LanguageType);
								describeTxt2.Text = DataTables.GetTextDataByID(ec.m_describeId_2, LanguageType);
							}
							break;
						}
						
						// Previewing the part that is already equipped shows the equipped label in
						// place of the price and hides every action button. When no part is
						// equipped, currentEquipComponentName is empty or null and this never
						// matches.
						if(componentName.Equals(currentEquipComponentName)){
							moneyText.gameObject.animation.Stop();
							moneyObj.SetActiveRecursively(false);
							equipedText.Hide(false);
							equipBtn.SetActiveRecursively(false);
							buyCoinsUse.SetActiveRecursively(false);
							buyRocksUse.SetActiveRecursively(false);
						}else{
							// Reactivates the money group that the equipped case above
							// deactivates, so switching from an equipped part to another part
							// brings the price back.
							moneyObj.SetActiveRecursively(true);
							equipedText.Hide(true);
							bool _hasEnoughMoney = false;
							bool _isUseRock = false;
							bool _showEquipBtn = false;
							// Coin cost is checked before gem cost, so a row with both shows and
							// checks only coins. A row with neither counts as free: the price is
							// hidden and equip is offered directly.
							if(currentComponentData.m_equipCoinCost > 0){
								moneyIconNormal.Hide(false);
								moneyIconSpecial.Hide(true);
								moneyText.Text = currentComponentData.m_equipCoinCost.ToString();
								if(DataCache.CurrentPlayerInfo.GetRealGold() >= currentComponentData.m_equipCoinCost){
									_hasEnoughMoney = true;
								}
							}else if(currentComponentData.m_equipGemCost > 0){
								moneyIconNormal.Hide(true);
								moneyIconSpecial.Hide(false);
								moneyText.Text = currentComponentData.m_equipGemCost.ToString();
								if(DataCache.CurrentPlayerInfo.GetRealSilicon() >= currentComponentData.m_equipGemCost){
									_hasEnoughMoney = true;
								}
								_isUseRock = true;
							}else{
								moneyIconNormal.Hide(true);
								moneyIconSpecial.Hide(true);
								moneyText.Hide(true);
								_showEquipBtn = true;
							}
							
							// Free parts skip the affordability check and its blink animation.
							if(_showEquipBtn){
								moneyText.gameObject.animation.Stop();
								equipBtn.SetActiveRecursively(true);
								buyCoinsUse.SetActiveRecursively(false);
								buyRocksUse.SetActiveRecursively(false);
							}else{
								// Affordable prices show white and static. Unaffordable ones turn
								// red and blink, hide equip, and offer the bank button for the
								// missing currency (gems lead to ButtonMoreRocks, coins to
								// ButtonMoreCoins).
								if(_hasEnoughMoney){
									equipBtn.SetActiveRecursively(true);
									buyCoinsUse.SetActiveRecursively(false);
									buyRocksUse.SetActiveRecursively(false);
									moneyText.SetColor(MenuColorWhite);
									moneyText.gameObject.animation.Play(Global.Animation_Static, PlayMode.StopAll);
								}else{
									equipBtn.SetActiveRecursively(false);
									if(_isUseRock){
										buyCoinsUse.SetActiveRecursively(false);
										buyRocksUse.SetActiveRecursively(true);
									}else{
										buyCoinsUse.SetActiveRecursively(true);
										buyRocksUse.SetActiveRecursively(false);
									}
									moneyText.SetColor(MenuColorRed);
									moneyText.gameObject.animation.Play(Global.Animation_Blink, PlayMode.StopAll);
								}
							}
						}
					}
				}
			}else if(m_curTap == TapState.OUTFITS){
				// Names containing none of "hat", "upper" or "pants" fall back to the Hat
				// category.
				Armor.Category _selectArmorCategory = GetArmorCategoryByName(m_curPreviewOutfitsName);
				ComponentData currentEquipComponentData =  null;
				string currentEquipComponentName = DataCache.CurrentPlayerInfo.GetArmorComponentName(SelectCharacterType, _selectArmorCategory, m_curPreviewOutfitsName);
				if(string.IsNullOrEmpty(currentEquipComponentName) == false){
					_showEquipItem = false;
					//	取得已裝備零件之資料
					GameObject currentEquipComponentData_GO = Actor.GetComponentPerfabObject(currentEquipComponentName);
					if(currentEquipComponentData_GO){
						EquipComponent currentEquipOnEquipComponent = currentEquipComponentData_GO.GetComponent<EquipComponent>();
						if(currentEquipOnEquipComponent){
							int currentEquipComponentLv = DataCache.CurrentPlayerInfo.GetComponentLevel((int)currentEquipOnEquipComponent.m_componentType, (int)SelectCharacterType);
							currentEquipComponentData = DataTables.GetComponentData((int)currentEquipOnEquipComponent.m_componentType, currentEquipComponentLv);
						}
					}
				}
				
				GameObject componentObj = Actor.GetComponentPerfabObject(componentName);
				if(componentObj){
					EquipComponent ec = componentObj.GetComponent<EquipComponent>();
					if(ec){
						
						nameTxt.Text = DataTables.GetTextDataByID(ec.m_nameTextId,LanguageType);
						int currentComponentLv = DataCache.CurrentPlayerInfo.GetComponentLevel((int)ec.m_componentType, (int)SelectCharacterType);
						ComponentData currentComponentData = DataTables.GetComponentData((int)ec.m_componentType, currentComponentLv);
						
						// Outfit stat rows are built only when an outfit is being previewed. With
						// an empty outfit name, no rows are shown.
						if(string.IsNullOrEmpty(m_curPreviewOutfitsName) == false){
							//基礎HP
							float hpBase = 0f;
							//總HP
							float hpPlus = 0f;
							float controlProbBase = 0f;
							float controlProbPlus = 0f;
							float damagePossibilityBase = 0f;
							float damagePossibilityPlus = 0f;
							float speedPercentBase = 0f;
							float speedPercentPlus = 0f;
							//額外HP加成
							float moreHPup = 0f;
							//拿到所有有裝備上的衣服
							string currentHat = DataCache.CurrentPlayerInfo.GetCurrentArmor(SelectCharacterType, Armor.Category.Hat);
							string currentUpper = DataCache.CurrentPlayerInfo.GetCurrentArmor(SelectCharacterType, Armor.Category.Upper);
							string currentPants = DataCache.CurrentPlayerInfo.GetCurrentArmor(SelectCharacterType, Armor.Category.Pants);
							
							ComponentData ce_hat = GetComponentDataByEquipment(Actor.EquipEnum.Hat, currentHat);
							ComponentData ce_upper = GetComponentDataByEquipment(Actor.EquipEnum.Upper, currentUpper);
							ComponentData ce_pants = GetComponentDataByEquipment(Actor.EquipEnum.Pants, currentPants);
							
							//判斷目前屬於哪個防具類型，幫他們計算數值
							if(m_curPreviewOutfitsName.Contains("hat")){
								if(ce_hat != null){
									if(ce_hat.m_radiusPercent > 0){
										controlProbBase = ce_hat.m_radiusPercent;
									}
								}
								
								if(ce_upper != null){
									if(ce_upper.m_hpPercent > 0){
										moreHPup += ce_upper.m_hpPercent;
									}
								}
								
								if(ce_pants != null){
									if(ce_pants.m_hpPercent > 0){
										moreHPup += ce_pants.m_hpPercent;
									}
								}
								
							}else if(m_curPreviewOutfitsName.Contains("upper")){
								if(ce_hat != null){
									if(ce_hat.m_hpPercent > 0){
										moreHPup += ce_hat.m_hpPercent;
									}
								}
								
								if(ce_upper != null){
									if(ce_upper.m_immunityPossibility > 0){
										damagePossibilityBase = ce_upper.m_immunityPossibility;
									}
								}
								
								if(ce_pants != null){
									if(ce_pants.m_hpPercent > 0){
										moreHPup += ce_pants.m_hpPercent;
									}
								}
								
							}else if(m_curPreviewOutfitsName.Contains("pants")){
								if(ce_hat != null){
									if(ce_hat.m_hpPercent > 0){
										moreHPup += ce_hat.m_hpPercent;
									}
								}
								
								if(ce_upper != null){
									if(ce_upper.m_hpPercent > 0){
										moreHPup += ce_upper.m_hpPercent;
									}
								}
								
								if(ce_pants != null){
									if(ce_pants.m_speedPercent > 0){
										speedPercentBase = ce_pants.m_speedPercent;
									}
								}
							}
							
							// The previewed side takes its special values straight from the
							// previewed part's row, with no positive-only filter.
							controlProbPlus = currentComponentData.m_radiusPercent;
							damagePossibilityPlus = currentComponentData.m_immunityPossibility;
							speedPercentPlus = currentComponentData.m_speedPercent;
							
							// Without a selected character or its Actor, both HP values stay 0.
							if(m_selectCharacter){
								Actor actor = m_selectCharacter.GetComponent<Actor>();
								if(actor){
									hpBase = actor.GetActorAttr( Attribute.AttributeEnum.MaxHP);
									if(currentComponentData.m_hpPercent > 0){
										moreHPup += currentComponentData.m_hpPercent;
									}
									// The after-HP value scales the equipment-inclusive max HP by
									// the summed percentages. Example: equipment max HP 1000,
									// upper 10 and pants 5 while previewing a hat, and a previewed
									// part with 0 hpPercent, gives moreHPup 15 and hpPlus 1000 *
									// 115 / 100 = 1150.
									hpPlus = actor.GetActorAttrWithEquipment( Attribute.AttributeEnum.MaxHP) * (moreHPup + 100f) / 100f;
								}
							}
							
							// HP values are truncated to whole numbers before display.
							processRecodeShow(recoder1,DataTables.GetTextDataByID(595, LanguageType),(int)hpBase, (int)hpPlus, false, "ChooseComponent");
							activeRecodeCount++;
							
							// The second row follows the same slot keywords as the calculation
							// above, so exactly one special row appears for a recognised outfit
							// name.
							if(m_curPreviewOutfitsName.Contains("hat")){
								processRecodeShow(recoder2,DataTables.GetTextDataByID(616, LanguageType),controlProbBase,controlProbPlus, true, "ChooseComponent_OnlyArrow");
								activeRecodeCount++;
							}else if(m_curPreviewOutfitsName.Contains("upper")){
								processRecodeShow(recoder2,DataTables.GetTextDataByID(617, LanguageType),damagePossibilityBase,damagePossibilityPlus, true, "ChooseComponent_OnlyArrow");
								activeRecodeCount++;
							}else if(m_curPreviewOutfitsName.Contains("pants")){
								processRecodeShow(recoder2,DataTables.GetTextDataByID(618, LanguageType),speedPercentBase,speedPercentPlus, true, "ChooseComponent_OnlyArrow");
								activeRecodeCount++;
							}
						}
						
						// Only the three clothing part types write the description fields. Other
						// types keep the previous text.
						switch((int)ec.m_componentType){
							case (int)EquipComponent.ComponentType.ADDON_GLASSES : {
								describeTxt1.Text = DataTables.GetTextDataByID(ec.m_describeId_1, LanguageType);
								describeTxt2.Text = DataTables.GetTextDataByID(ec.m_describeId_2, LanguageType);
							}
							break;
							
							case (int)EquipComponent.ComponentType.ADDON_SHIELD : {
								describeTxt1.Text = DataTables.GetTextDataByID(ec.m_describeId_1, LanguageType);
								describeTxt2.Text = DataTables.GetTextDataByID(ec.m_describeId_2, LanguageType);
							}
							break;
							
							case (int)EquipComponent.ComponentType.ADDON_SPEED : {
								describeTxt1.Text = DataTables.GetTextDataByID(ec.m_describeId_1, LanguageType);
								describeTxt2.Text = DataTables.GetTextDataByID(ec.m_describeId_2, LanguageType);
							}
							break;
						}
						
						// The outfit branch hides the price icons and amount one by one instead of
						// deactivating the money group as the weapon branch does, and the else
						// branch does not reactivate that group.
						if(componentName.Equals(currentEquipComponentName)){
							moneyText.gameObject.animation.Stop();
							moneyIconNormal.Hide(true);
							moneyIconSpecial.Hide(true);
							moneyText.Hide(true);
							equipedText.Hide(false);
							equipBtn.SetActiveRecursively(false);
							buyCoinsUse.SetActiveRecursively(false);
							buyRocksUse.SetActiveRecursively(false);
						}else{
							equipedText.Hide(true);
							moneyText.Hide(false);
							bool _hasEnoughMoney = false;
							bool _isUseRock = false;
							bool _showEquipBtn = false;
							// The same price rules as the weapon tab apply here: coins first, then
							// gems, otherwise free.
							if(currentComponentData.m_equipCoinCost > 0){
								moneyIconNormal.Hide(false);
								moneyIconSpecial.Hide(true);
								moneyText.Text = currentComponentData.m_equipCoinCost.ToString();
								if(DataCache.CurrentPlayerInfo.GetRealGold() >= currentComponentData.m_equipCoinCost){
									_hasEnoughMoney = true;
								}
							}else if(currentComponentData.m_equipGemCost > 0){
								moneyIconNormal.Hide(true);
								moneyIconSpecial.Hide(false);
								moneyText.Text = currentComponentData.m_equipGemCost.ToString();
								if(DataCache.CurrentPlayerInfo.GetRealSilicon() >= currentComponentData.m_equipGemCost){
									_hasEnoughMoney = true;
								}
								_isUseRock = true;
							}else{
								moneyIconNormal.Hide(true);
								moneyIconSpecial.Hide(true);
								moneyText.Hide(true);
								_showEquipBtn = true;
							}
							
							if(_showEquipBtn){
								moneyText.gameObject.animation.Stop();
								equipBtn.SetActiveRecursively(true);
								buyCoinsUse.SetActiveRecursively(false);
								buyRocksUse.SetActiveRecursively(false);
							}else{
								if(_hasEnoughMoney){
									equipBtn.SetActiveRecursively(true);
									buyCoinsUse.SetActiveRecursively(false);
									buyRocksUse.SetActiveRecursively(false);
									moneyText.SetColor(MenuColorWhite);
									moneyText.gameObject.animation.Play(Global.Animation_Static, PlayMode.StopAll);
								}else{
									equipBtn.SetActiveRecursively(false);
									if(_isUseRock){
										buyCoinsUse.SetActiveRecursively(false);
										buyRocksUse.SetActiveRecursively(true);
									}else{
										buyCoinsUse.SetActiveRecursively(true);
										buyRocksUse.SetActiveRecursively(false);
									}
									moneyText.SetColor(MenuColorRed);
									moneyText.gameObject.animation.Play(Global.Animation_Blink, PlayMode.StopAll);
								}
							}
						}
					}
				}
			}
			
			//為了上一層可以控制的關係，那邊要一次加，那這邊就只負責不讓多加底線在這個色塊上
			for(int i=0;i<allRecoder.Count;i++){
				// Rows beyond the number actually filled are deactivated, so stale rows from an
				// earlier preview never stay visible.
				if(i < activeRecodeCount){
					allRecoder[i].SetActiveRecursively(true);
				}else{
					allRecoder[i].SetActiveRecursively(false);
				}
			}
			
			SpriteText equipText = m_componentPreviewSubmenu.transform.FindChild("ButtonEquip/EquipText").GetComponent<SpriteText>();
			SpriteText confirmText = m_componentPreviewSubmenu.transform.FindChild("ConfirmText").GetComponent<SpriteText>();
			// Labels differ between fitting a bare item and replacing an existing part. The
			// replace prompt puts text 606 in front of text 607.
			if(_showEquipItem){
				equipText.Text = DataTables.GetTextDataByID(568, LanguageType);
				confirmText.Text = DataTables.GetTextDataByID(607, LanguageType);
			}else{
				equipText.Text = DataTables.GetTextDataByID(612, LanguageType);
				confirmText.Text = DataTables.GetTextDataByID(606, LanguageType) + DataTables.GetTextDataByID(607, LanguageType);
			}
			// The confirmation text stays hidden until ConfirmComponent shows it.
			confirmText.Hide(true);
			
			UIScrollList bgScrollList = m_componentPreviewSubmenu.transform.FindChild("BGBlack/ScrollList").GetComponent<UIScrollList>();
			bgScrollList.RepositionItems();
			//一開始一定顯示第一個，但只有最多兩個有BG所以會換Mover，這邊不論換不換Mover，都會執行Reposition，要求Reposition要跳到第1個。
			bgScrollList.ScrollToItem(0, 0f);
			
			// The part list is repositioned too, since the background and check-mark visibility of
			// its items may have changed.
			UIScrollList scrollList = m_componentPreviewSubmenu.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
			scrollList.RepositionItems();
			
			// With a gamepad on, the button group is rebuilt 0.1 seconds later, so the
			// activeInHierarchy checks there see the buttons just shown or hidden.
			if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn){
				Invoke("InitChooseComponentJoystick", 0.1f);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the gamepad group menuBG from scratch: every part button in the active list items,
	/// then only the action buttons that are currently active, each mapped to the method the pad
	/// should call. Focus goes to the first group that exists, in this order: the equip button, a
	/// bank button, the confirm button, then the part being previewed. For example, after
	/// ConfirmComponent the equip button is inactive and, for a part that was affordable or free,
	/// the bank buttons are hidden too, so focus lands on ButtonYes.
	/// </summary>
	void InitChooseComponentJoystick(){
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn){
			// Clearing first stops buttons from a previous layout from staying in the group.
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
			
			UIScrollList scrollList = m_componentPreviewSubmenu.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
			for(int i=0;i<scrollList.Count;i++){
				GameObject scrollListItem = scrollList.GetItem(i).gameObject;	
				// Inactive items are skipped, so hidden list entries cannot take gamepad focus.
				// Each child's ButtonStrParam is passed back to ChooseComponent as the part name.
				if(scrollListItem && scrollListItem.activeInHierarchy && scrollListItem.GetComponent<UIListItemContainer>() != null){
					for(int j=0,max=scrollListItem.transform.GetChildCount();j<max;j++){
						object strParam = scrollListItem.transform.GetChild(j).GetComponentInChildren<UIButton>().ButtonStrParam;
						string methodName = "ChooseComponent";
						JoystickCtrl.Active.AddToButtonGroup(scrollListItem.transform.GetChild(j).gameObject,methodName,strParam,JoystickCtrl.Active.menuBG);
					}
				}
			}
			
			//	只要有觸發這個最後流程，按鈕為了方便丟在這邊加
			GameObject buyCoinsUse = m_componentPreviewSubmenu.transform.FindChild("ButtonMoreCoins").gameObject;
			GameObject buyRocksUse = m_componentPreviewSubmenu.transform.FindChild("ButtonMoreRocks").gameObject;
			GameObject equipBtn = m_componentPreviewSubmenu.transform.FindChild("ButtonEquip").gameObject;
			GameObject confirmYesBtn = m_componentPreviewSubmenu.transform.FindChild("ButtonYes").gameObject;
			GameObject confirmNoBtn = m_componentPreviewSubmenu.transform.FindChild("ButtonNo").gameObject;
			if(buyCoinsUse && buyCoinsUse.activeInHierarchy){
				JoystickCtrl.Active.AddToButtonGroup(buyCoinsUse,"TapBank",null, JoystickCtrl.Active.menuBG);
			}
			if(buyRocksUse && buyRocksUse.activeInHierarchy){
				JoystickCtrl.Active.AddToButtonGroup(buyRocksUse,"TapBank",null, JoystickCtrl.Active.menuBG);
			}
			if(equipBtn && equipBtn.activeInHierarchy){
				JoystickCtrl.Active.AddToButtonGroup(equipBtn,"ConfirmComponent",null, JoystickCtrl.Active.menuBG);
			}
			if(confirmYesBtn && confirmYesBtn.activeInHierarchy){
				JoystickCtrl.Active.AddToButtonGroup(confirmYesBtn,"EquipAComponent",null, JoystickCtrl.Active.menuBG);
			}
			if(confirmNoBtn && confirmNoBtn.activeInHierarchy){
				JoystickCtrl.Active.AddToButtonGroup(confirmNoBtn,"CancelEquipComponent",null, JoystickCtrl.Active.menuBG);
			}
			
			// The sequence is set only after every button is added, so navigation order covers the
			// whole group.
			JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);
			
			//	Init
			int wantAutoFocusIndex_Choose  = JoystickCtrl.Active.GetPosition("ChooseComponent", m_curPreviewComponentName, JoystickCtrl.Active.menuBG);
			int wantAutoFocusIndex_Confirm  = JoystickCtrl.Active.GetPosition("ConfirmComponent", null, JoystickCtrl.Active.menuBG);
			int wantAutoFocusIndex_Equip  = JoystickCtrl.Active.GetPosition("EquipAComponent", null, JoystickCtrl.Active.menuBG);
			int wantAutoFocusIndex_Tap  = JoystickCtrl.Active.GetPosition("TapBank", null, JoystickCtrl.Active.menuBG);
			if(wantAutoFocusIndex_Confirm > -1){
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[wantAutoFocusIndex_Confirm];
			}else if(wantAutoFocusIndex_Tap > -1){
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[wantAutoFocusIndex_Tap];
			}else if(wantAutoFocusIndex_Equip > -1){
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[wantAutoFocusIndex_Equip];
			}else if(wantAutoFocusIndex_Choose > -1){
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[wantAutoFocusIndex_Choose];
			}else{
				JoystickCtrl.Active.curButton = null;
			}
			
			// Marks the component preview as the active pad window and menu group so input goes to
			// menuBG.
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ComponentPreview;
			JoystickCtrl.Active.ShowArrow();
		}
	}
	
	/// <summary>
	/// Updates the two markers on every part in m_componentScroll. A flag that is true shows that
	/// marker on the item whose ButtonStrParam equals componentName and hides it on all others,
	/// while a false flag leaves that marker untouched. This lets ChooseComponent move the
	/// highlight without clearing the equipped check mark, which only EquipAComponent sets.
	/// </summary>
	void ChangeComponentPreviewBG(string componentName, bool showEquippedBG, bool showCheckMark){
		if(m_componentScroll){
			for(int i=0;i<m_componentScroll.Count;i++){
				GameObject scrollListItem = m_componentScroll.GetItem(i).gameObject;	
				if(scrollListItem && scrollListItem.GetComponent<UIListItemContainer>() != null){
					for(int j=0,max=scrollListItem.transform.GetChildCount();j<max;j++){
						Transform currentItem = scrollListItem.transform.GetChild(j);
						UIButton buttonScript = currentItem.FindChild("Button").GetComponent<UIButton>();
						PackedSprite equippedBG = currentItem.FindChild("BG/EquippedBG").GetComponent<PackedSprite>();
						PackedSprite checkMark = currentItem.FindChild("BG/CheckMark").GetComponent<PackedSprite>();
						if(showEquippedBG){
							if(buttonScript.ButtonStrParam == componentName){
								equippedBG.SetHideForScroll(false);
							}else{
								equippedBG.SetHideForScroll(true);
							}
						}
						if(showCheckMark){
							if(buttonScript.ButtonStrParam == componentName){
								checkMark.SetHideForScroll(false);
							}else{
								checkMark.SetHideForScroll(true);
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Maps an outfit name to its armor category by keyword, checking "hat", then "upper", then
	/// "pants". Hat is returned when none match, so unknown names behave like hats.
	/// </summary>
	Armor.Category GetArmorCategoryByName(string outfitsName){
		Armor.Category _reValue = Armor.Category.Hat;
		if(outfitsName.Contains("hat")){
			_reValue = Armor.Category.Hat;
		}else if(outfitsName.Contains("upper")){
			_reValue = Armor.Category.Upper;
		}else if(outfitsName.Contains("pants")){
			_reValue = Armor.Category.Pants;
		}
		return _reValue;
	}
	
	/// <summary>
	/// Equips the part in m_curPreviewComponentName on the current tab's weapon or outfit. It pays
	/// first and stores the part only when payment succeeds. Gems are charged when m_equipGemCost
	/// is positive, otherwise coins, and a row with neither cost equips for free. After storing,
	/// ChooseComponent is rerun so the panel switches to its equipped state, and the check mark
	/// moves to this part.
	/// </summary>
	void EquipAComponent(){
		GameObject componentObj = Actor.GetComponentPerfabObject(m_curPreviewComponentName);
		if(componentObj){
			EquipComponent ec = componentObj.GetComponent<EquipComponent>();
			if(ec){
				int componentLv = DataCache.CurrentPlayerInfo.GetComponentLevel((int)ec.m_componentType, (int)SelectCharacterType);
				ComponentData cd = DataTables.GetComponentData((int)ec.m_componentType, componentLv);
				if(cd != null){
					bool _mayEquip = false;
					if(cd.m_equipGemCost > 0){
						if(DataCache.CurrentPlayerInfo.GetRealSilicon() >= cd.m_equipGemCost){
							// The balance check comes before the subtraction, and equipping still
							// waits for SubSilicon or SubGold to report success, so a failed
							// charge leaves the slot unchanged.
							if(DataCache.CurrentPlayerInfo.SubSilicon(cd.m_equipGemCost)){
								_mayEquip = true;
							}
						}
					}else if(cd.m_equipCoinCost > 0){
						if(DataCache.CurrentPlayerInfo.GetRealGold() >= cd.m_equipCoinCost){
							if(DataCache.CurrentPlayerInfo.SubGold(cd.m_equipCoinCost)){
								_mayEquip = true;
							}
						}
					}else{
						_mayEquip = true;
					}
					
					if(_mayEquip){
						if(m_curTap == TapState.WEAPON){
							DataCache.CurrentPlayerInfo.SetWeaponComponent(SelectCharacterType,m_curPreviewWeaponName, m_curPreviewComponentName, true);
							ChooseComponent(m_curPreviewComponentName);
							ChangeComponentPreviewBG(m_curPreviewComponentName, true, true);
						}else if(m_curTap == TapState.OUTFITS){
							Armor.Category _selectArmorCategory = GetArmorCategoryByName(m_curPreviewOutfitsName);
							DataCache.CurrentPlayerInfo.SetArmorComponent(SelectCharacterType,_selectArmorCategory ,m_curPreviewOutfitsName, m_curPreviewComponentName, true);
							ChooseComponent(m_curPreviewComponentName);
							ChangeComponentPreviewBG(m_curPreviewComponentName, true, true);
						}
					}
				}
			}
		}
		// The currency text is refreshed on every call, including when nothing was equipped.
		UpdateText();
	}
	
	/// <summary>
	/// Backs out of the yes/no prompt by redrawing the current preview. ChooseComponent hides
	/// Yes/No and restores the stat rows and buttons, and the check marks are left as they were.
	/// </summary>
	void CancelEquipComponent(){
		ChooseComponent(m_curPreviewComponentName);
		ChangeComponentPreviewBG(m_curPreviewComponentName, true, false);
	}

	/// <summary>
	/// Switches the panel into its confirmation state: stat rows are hidden, the prompt text
	/// prepared by ChooseComponent is shown, and the equip button is swapped for Yes/No. Like
	/// ChooseComponent, it does nothing while the submenu is inactive.
	/// </summary>
	void ConfirmComponent(){
		if(m_componentPreviewSubmenu.active){
			GameObject recoder1 = m_componentPreviewSubmenu.transform.FindChild("Recoder1").gameObject;
			GameObject recoder2 = m_componentPreviewSubmenu.transform.FindChild("Recoder2").gameObject;
			GameObject recoder3 = m_componentPreviewSubmenu.transform.FindChild("Recoder3").gameObject;
			GameObject recoder4 = m_componentPreviewSubmenu.transform.FindChild("Recoder4").gameObject;
			recoder1.SetActiveRecursively(false);
			recoder2.SetActiveRecursively(false);
			recoder3.SetActiveRecursively(false);
			recoder4.SetActiveRecursively(false);
			
			SpriteText confirmText = m_componentPreviewSubmenu.transform.FindChild("ConfirmText").GetComponent<SpriteText>();
			confirmText.Hide(false);
			
			GameObject equipBtn = m_componentPreviewSubmenu.transform.FindChild("ButtonEquip").gameObject;
			GameObject confirmYesBtn = m_componentPreviewSubmenu.transform.FindChild("ButtonYes").gameObject;
			GameObject confirmNoBtn = m_componentPreviewSubmenu.transform.FindChild("ButtonNo").gameObject;
			equipBtn.SetActiveRecursively(false);
			confirmYesBtn.SetActiveRecursively(true);
			confirmNoBtn.SetActiveRecursively(true);
			
			// The pad group is rebuilt so the newly shown Yes/No buttons join it and take focus in
			// place of the hidden equip button.
			if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn){
				Invoke("InitChooseComponentJoystick", 0.1f);
			}
		}
	}
	#endregion
	
}
