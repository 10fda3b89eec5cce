/*
 * Builds the quick-equip confirmation view inside the component submenu in one pass. It hides the
 * scroll list, slides the component icon left and a preview of the target weapon or outfit right,
 * then reads the player's level for the component to get its gold or gem cost. From that cost and
 * the player's balance it sets three flags. These flags later decide which of the Yes, more-coins
 * and more-rocks buttons appear, and how the price is colored and animated. Along the way it fills
 * up to two before/after stat rows and centers each one horizontally. When a joystick controller
 * is on, it then rebuilds the controller's menu button group from whichever buttons ended up
 * active.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public partial class UIShop : MonoBehaviour
{
	/// <summary>
	/// 快速裝備零件
	/// 對話dialog和角色預覽
	/// </summary>
	void EquipComponentQuickly()
	{
		// The whole method runs only while the component submenu is active; otherwise it returns
		// without touching anything. What it shows depends on m_curPreviewWeaponName,
		// m_curPreviewOutfitsName and m_curPreviewComponentName as they stand at call time.
		if(this.m_componentSubMenu.active)
		{
			//取得主選單的group
			GameObject EquipTabGroup = this.m_componentSubMenu.transform.FindChild("BGBlack/ScrollList").gameObject;
			// The scroll list is switched off so the side-by-side preview built below has the
			// panel to itself.
			EquipTabGroup.SetActiveRecursively(false);		
			
			EZScreenPlacement ICON_ESP = this.m_componentSubMenu.transform.FindChild("BGBlack/ICON").GetComponent<EZScreenPlacement>();
			// Only x changes, so the icon keeps its height and depth; the target preview and its
			// background go to x 200 further down, mirroring this -200.
			ICON_ESP.PositionOnScreen(new Vector3(-200, ICON_ESP.screenPos.y, ICON_ESP.screenPos.z));
			
			PackedSprite ICON_Chosen = this.m_componentSubMenu.transform.FindChild("BGBlack/ICON/ChosenBG").GetComponent<PackedSprite>();
			ICON_Chosen.Hide(false);
			
			PackedSprite previewIcon = null;
			
			
			PackedSprite gunner_preview = this.m_componentSubMenu.transform.FindChild("BGBlack/ICON_Gunner_Outfits").GetComponent<PackedSprite>();
			PackedSprite gunner_preview_wepon = this.m_componentSubMenu.transform.FindChild("BGBlack/ICON_Gunner_Weapon").GetComponent<PackedSprite>();
			PackedSprite ex_preview = this.m_componentSubMenu.transform.FindChild("BGBlack/ICON_Explode_Outfits").GetComponent<PackedSprite>();
			PackedSprite ex_preview_wepon = this.m_componentSubMenu.transform.FindChild("BGBlack/ICON_Explode_Weapon").GetComponent<PackedSprite>();
			PackedSprite TargetBG = this.m_componentSubMenu.transform.FindChild("BGBlack/ICON_TargetBG").GetComponent<PackedSprite>();
			
			// All four preview sprites start hidden, so at most the one picked below for the
			// current character and equipment kind becomes visible.
			gunner_preview.Hide(true);
			gunner_preview_wepon.Hide(true);
			ex_preview.Hide(true);
			ex_preview_wepon.Hide(true);
			
			//隱藏於美化icon框
			//建立暫時的東西
			GameObject previewObj = null;


			// The icon collections are instantiated once and kept in fields, so later calls reuse
			// them. The prefab depends on SelectCharacterType: Explode loads the exploder set, and
			// any other character type loads the gunner set.
			if(this.m_outfitsCollect == null)
			{
				if(UIShop.SelectCharacterType == Global.CharIndex.Explode)
				{
					previewObj = Resources.Load("UI/SHOP/Icon_ExploderOutfits") as GameObject;
					this.m_outfitsCollect = (GameObject)GameObject.Instantiate(previewObj);
				}
				else
				{
					previewObj = Resources.Load("UI/SHOP/Icon_GunnerOutfits") as GameObject;
					this.m_outfitsCollect = (GameObject)GameObject.Instantiate(previewObj);
				}
				
			}
			
			if(this.m_weaponCollect == null)
			{
				if(UIShop.SelectCharacterType == Global.CharIndex.Explode)
				{
					previewObj = Resources.Load("UI/SHOP/Icon_ExploderWeapon") as GameObject;
					this.m_weaponCollect = (GameObject)GameObject.Instantiate(previewObj);
				}
				else
				{
					previewObj = Resources.Load("UI/SHOP/Icon_GunerWeapon") as GameObject;
					this.m_weaponCollect = (GameObject)GameObject.Instantiate(previewObj);
				}
			}
			
			PackedSprite previewIconNow = null;
			// The weapon preview takes precedence, and the outfit branch runs only when no weapon
			// name is set. In either branch, the prefab's Equipment.m_IconName names a child of
			// the cached collection, and that child's sprite supplies the frame copied onto the
			// preview.
			if(!string.IsNullOrEmpty(this.m_curPreviewWeaponName))
			{
				//取得實際裝備名稱
				Actor.EquipEnum armorType = this.GetEquipTypeWithName(this.m_curPreviewWeaponName);
				// GetEquipTypeWithName turns the name into the equip enum that
				// Actor.GetEquipPerfabObject needs, together with the character type, to find the
				// prefab.
				GameObject previewEquiqItem = Actor.GetEquipPerfabObject(this.m_curPreviewWeaponName, armorType, UIShop.SelectCharacterType);
				
				if(previewEquiqItem != null)
				{
					//取得該物件的equip腳本
					Equipment aboutArmor = previewEquiqItem.GetComponent<Equipment>();
					
					if(aboutArmor != null)
					{
						//取得設定的icon名稱
						previewIconNow = this.m_weaponCollect.transform.FindChild(aboutArmor.m_IconName).GetComponent<PackedSprite>();
					
						if(UIShop.SelectCharacterType == Global.CharIndex.Explode)
						{
							previewIcon = ex_preview_wepon;
						}
						else
						{
							previewIcon = gunner_preview_wepon;
						}
					}	
				}

			}
			else if(!string.IsNullOrEmpty(this.m_curPreviewOutfitsName))
			{
				//取得實際裝備名稱
				Actor.EquipEnum armorType = this.GetEquipTypeWithName(this.m_curPreviewOutfitsName);
				GameObject previewEquiqItem = Actor.GetEquipPerfabObject(this.m_curPreviewOutfitsName, armorType, UIShop.SelectCharacterType);
				
				if(previewEquiqItem != null)
				{
					//取得該物件的equip腳本
					Equipment aboutArmor = previewEquiqItem.GetComponent<Equipment>();
					
					if(aboutArmor != null)
					{
						//取得設定的icon名稱
						previewIconNow = this.m_outfitsCollect.transform.FindChild(aboutArmor.m_IconName).GetComponent<PackedSprite>();
						
						if(UIShop.SelectCharacterType == Global.CharIndex.Explode)
						{
							previewIcon = ex_preview;
						}
						else
						{
							previewIcon = gunner_preview;
						}
					}	
				}	
			}
		
			// Copying UVs makes the fixed preview sprite show the chosen item's frame without
			// swapping the sprite object itself.
			previewIcon.SetUVs(previewIconNow.GetUVs());
			previewIcon.Hide(false);
			
			TargetBG.Hide(false);
			
			//邊視
			EZScreenPlacement previewIconESP = previewIcon.gameObject.GetComponent<EZScreenPlacement>();
			// The preview and its background share x 200 and keep their own y and z, so the
			// background stays behind the icon.
			previewIconESP.PositionOnScreen(new Vector3(200, previewIconESP.screenPos.y, previewIconESP.screenPos.z));
			
			EZScreenPlacement TargetBGESP = TargetBG.gameObject.GetComponent<EZScreenPlacement>();
			TargetBGESP.PositionOnScreen(new Vector3(200, TargetBGESP.screenPos.y, TargetBGESP.screenPos.z));
			
			//顯示交換前後的比較文字
			GameObject Recoder1 = this.m_componentSubMenu.transform.FindChild("Recoder1").gameObject;
			GameObject Recoder2 = this.m_componentSubMenu.transform.FindChild("Recoder2").gameObject;
			GameObject Recoder3 = this.m_componentSubMenu.transform.FindChild("Recoder3").gameObject;
			GameObject Recoder4 = this.m_componentSubMenu.transform.FindChild("Recoder4").gameObject;
			Recoder1.SetActiveRecursively(false);
			Recoder2.SetActiveRecursively(false);
			Recoder3.SetActiveRecursively(false);
			Recoder4.SetActiveRecursively(false);
			
			//是否要升級的文字
			SpriteText ConfirmText = this.m_componentSubMenu.transform.FindChild("ConfirmText").GetComponent<SpriteText>();
			// Of the three message texts, only ConfirmText is visible in this view; MaxText and
			// EquipedText are hidden.
			ConfirmText.Hide(false);
			//要升級至已經滿等
			SpriteText MaxText = this.m_componentSubMenu.transform.FindChild("MaxText").GetComponent<SpriteText>();
			MaxText.Hide(true);
			//要升級已經可以裝備
			SpriteText EquipedText = this.m_componentSubMenu.transform.FindChild("EquipedText").GetComponent<SpriteText>();
			EquipedText.Hide(true);
			
			//取得升級所須要的金額與按鈕
			GameObject Money = this.m_componentSubMenu.transform.FindChild("Money").gameObject;
			PackedSprite YellowGold = this.m_componentSubMenu.transform.FindChild("Money/MoneyIcon").GetComponent<PackedSprite>();
			PackedSprite Crystal = this.m_componentSubMenu.transform.FindChild("Money/HardMoneyIcon").GetComponent<PackedSprite>();
			SpriteText money = this.m_componentSubMenu.transform.FindChild("Money/MoneyNumText").GetComponent<SpriteText>();
		

			//取得是否足夠升級
			bool enoughLevelUp = false;
			bool notEnoughGem = false;
			bool atMaxLevel = false;
			
			// If the component prefab or its EquipComponent is missing, the price and both
			// comparison rows are skipped. All three flags then stay false, which later hides Yes
			// and shows the more-coins button.
			GameObject prefabComponentObject = Actor.GetComponentPerfabObject(this.m_curPreviewComponentName);
			if(prefabComponentObject != null)
			{
				//取得物件寫入的進化資料(最高等級資料)
				EquipComponent prefabComponent = prefabComponentObject.GetComponent<EquipComponent>();
				if(prefabComponent != null)
				{
					//取得目前零件等級
					int currentComponentLv = DataCache.CurrentPlayerInfo.GetComponentLevel((int)prefabComponent.m_componentType, (int)UIShop.SelectCharacterType);
					ComponentData currentComponentData = DataTables.GetComponentData((int)prefabComponent.m_componentType, currentComponentLv);

					
					
					//直接開始判斷
					if(currentComponentData.m_equipCoinCost > 0)
					{
						YellowGold.Hide(false);
						Crystal.Hide(true);
						money.Hide(false);
						money.Text = currentComponentData.m_equipCoinCost.ToString();
						
						
						//判斷看看是否夠多金???
						if(DataCache.CurrentPlayerInfo.GetRealGold() >= currentComponentData.m_equipCoinCost)
						{
							enoughLevelUp = true;
						}
					}
					else if(currentComponentData.m_equipGemCost > 0)
					{
						YellowGold.Hide(true);
						Crystal.Hide(false);
						money.Hide(false);
						money.Text = currentComponentData.m_equipGemCost.ToString();
						
						//判斷看看是否夠多金???
						if(DataCache.CurrentPlayerInfo.GetRealSilicon() >= currentComponentData.m_equipGemCost)
						{
							enoughLevelUp = true;
						}
						
						notEnoughGem = true;
					}
					else
					{
						YellowGold.Hide(true);
						Crystal.Hide(true);
						money.Hide(true);
						
						atMaxLevel = true;
					}
					
					
					//比較兩件裝備的能力參數
					GameObject Recoder1compare = this.m_componentSubMenu.transform.FindChild("BGBlack/Recoder1").gameObject;
					GameObject Recoder2compare = this.m_componentSubMenu.transform.FindChild("BGBlack/Recoder2").gameObject;
					// The list fixes the row order: index 0 is Recoder1 and index 1 is Recoder2.
					// recodeNum counts the rows filled in, so the loop further down shows exactly
					// the first recodeNum rows.
					List<GameObject> CompareList = new List<GameObject>();
					CompareList.Add(Recoder1compare);
					CompareList.Add(Recoder2compare);
					
					//數量計算
					int recodeNum = 0;

					// Any stat that does not apply to the previewed item stays 0, so a row can
					// compare 0 against a new value.
					float oldAtkValue = 0;
					float newAtkValue = 0;
					float oldDizzyPossibility = 0;
					float newDizzyPossibility = 0;
					float oldExplodePossibility = 0;
					float newExplodePossibility = 0;
					float oldHP = 0;
					float newHP = 0;
					float oldRadiusPercent = 0;
					float newRadiusPercent = 0;
					float oldArmorExplodePossibility = 0;
					float newImmunityPossibility = 0;
					float oldSpeedPercent = 0;
					float newSpeedPercent = 0;
					
					//進行新裝備的比較
					bool armorIsDefault = true;
					
					if(!string.IsNullOrEmpty(this.m_curPreviewWeaponName))
					{
						//武器weapon
						//取得target weapon 至目前裝備武器的能力值
						int weaponLv = 0;
						int baseAtkPow = 0;
						
						//分兩種武器去抓取
						if(this.m_curPreviewWeaponName.Contains("_A_"))
						{
							weaponLv = DataCache.CurrentPlayerInfo.GetWeaponLevel(UIShop.SelectCharacterType, Global.WeaponType.Weapon_1);	
							//取得武器的
							baseAtkPow = (int)DataTables.GetWeaponData(UIShop.SelectCharacterType, Global.WeaponType.Weapon_1, weaponLv).m_atkPow;
							//取得升級的武器值
							baseAtkPow += this.GetCharacterWeaponAtk(Global.WeaponType.Weapon_1);
						}
						else if(this.m_curPreviewWeaponName.Contains("_B_"))
						{
							weaponLv = DataCache.CurrentPlayerInfo.GetWeaponLevel(UIShop.SelectCharacterType, Global.WeaponType.Weapon_2);	
							//取得武器的
							baseAtkPow = (int)DataTables.GetWeaponData(UIShop.SelectCharacterType, Global.WeaponType.Weapon_2, weaponLv).m_atkPow;
							//取得升級的武器值
							baseAtkPow += this.GetCharacterWeaponAtk(Global.WeaponType.Weapon_2);
						}
						
						
						//改變數值
						oldAtkValue = baseAtkPow;
						// Both values start from the same base, so a weapon with no component,
						// compared with a component that adds no attack, shows equal numbers.
						newAtkValue = baseAtkPow;
						
						//計算是否有武器零件!!!!
						ComponentData aboutWeaponComponent = this.GetComponentDataByEquipment(Actor.EquipEnum.Weapon, this.m_curPreviewWeaponName);
						if(aboutWeaponComponent != null)
						{
							//出現三角形要執行此行
							armorIsDefault = false;
							
							//取得武器零件的數值
							//進行加法
							//取得加成
							if(aboutWeaponComponent.m_atkPercent > 0)
							{
								// The percent bonus is rounded up with CeilToInt and added to the
								// base. The flat value is added after that, truncated to int.
								oldAtkValue = baseAtkPow + Mathf.CeilToInt(baseAtkPow * (aboutWeaponComponent.m_atkPercent / 100));
							}
							
							if(aboutWeaponComponent.m_atkValue > 0)
							{
								//改變數值
								oldAtkValue += (int)aboutWeaponComponent.m_atkValue;
							}
							
							// Possibility stats are copied rather than added, and any value of 0
							// or less leaves the field at 0.
							if(aboutWeaponComponent.m_dizzyPossibility > 0)
							{
								//改變數值
								oldDizzyPossibility = aboutWeaponComponent.m_dizzyPossibility;
							}
							
							if(aboutWeaponComponent.m_damagePossibility > 0)
							{
								//改變數值
								oldExplodePossibility = aboutWeaponComponent.m_damagePossibility;
							}
						}
						
						//待選擇零件的比較,那邊都一樣
						if(currentComponentData.m_atkPercent > 0)
						{
							//改變數值
							newAtkValue = baseAtkPow + Mathf.CeilToInt(baseAtkPow * (currentComponentData.m_atkPercent / 100));
						}
						
						// Example: base 120, no percent bonus and m_atkValue 5 gives a new attack
						// of 125.
						if(currentComponentData.m_atkValue > 0)
						{
							//改變數值
							newAtkValue += (int)currentComponentData.m_atkValue;
						}
						
						
						if(currentComponentData.m_dizzyPossibility > 0)
						{
							newDizzyPossibility = currentComponentData.m_dizzyPossibility;
						}
						
						if(currentComponentData.m_damagePossibility > 0)
						{
							newExplodePossibility = currentComponentData.m_damagePossibility;
						}
						
						
						
						//增加比較的資訊
						int buffTextID = 0;
						// The text ID for the second weapon row depends on the character type; any
						// other type leaves it at 0.
						if(UIShop.SelectCharacterType == Global.CharIndex.Gunner)
						{
							buffTextID = 614;
						}
						else if(UIShop.SelectCharacterType == Global.CharIndex.Explode)
						{
							buffTextID = 615;
						}
						
						//因為是武器 所以第一行一定是攻擊
						this.processRecodeShow(Recoder1compare, DataTables.GetTextDataByID(594,  UIShop.LanguageType), oldAtkValue, newAtkValue, false, "EquipComponentQuickly");
						recodeNum++;
						
						// The condition reduces to this: skip the second row only when the weapon
						// has no component and the candidate component name contains "_AB_".
						// Otherwise an "_A_" weapon compares dizzy chance, and a "_B_" weapon
						// compares damage chance.
						if(armorIsDefault == false || (armorIsDefault == true && !this.m_curPreviewComponentName.Contains("_AB_")))
						{
							if(m_curPreviewWeaponName.Contains("_A_"))
							{
								processRecodeShow(Recoder2compare, DataTables.GetTextDataByID(buffTextID, UIShop.LanguageType), oldDizzyPossibility, newDizzyPossibility, true, "EquipComponentQuickly_OnlyArrow");
								recodeNum++;
							}
							else if(m_curPreviewWeaponName.Contains("_B_"))
							{
								processRecodeShow(Recoder2compare, DataTables.GetTextDataByID(613, UIShop.LanguageType), oldExplodePossibility, newExplodePossibility, true, "EquipComponentQuickly_OnlyArrow");
								recodeNum++;
							}
						}
					}
					else if(!string.IsNullOrEmpty(this.m_curPreviewOutfitsName))
					{
						//防具armor
						
						//取得已經拿到防具
						string curHatStr = DataCache.CurrentPlayerInfo.GetCurrentArmor(UIShop.SelectCharacterType, Armor.Category.Hat);
						string curUpperStr = DataCache.CurrentPlayerInfo.GetCurrentArmor(UIShop.SelectCharacterType, Armor.Category.Upper);
						string curPantsStr = DataCache.CurrentPlayerInfo.GetCurrentArmor(UIShop.SelectCharacterType, Armor.Category.Pants);
						
						//取得三種防具的componentData
						ComponentData hatData = this.GetComponentDataByEquipment(Actor.EquipEnum.Hat, curHatStr);
						ComponentData upperData = this.GetComponentDataByEquipment(Actor.EquipEnum.Upper, curUpperStr);
						ComponentData pantsData = this.GetComponentDataByEquipment(Actor.EquipEnum.Pants, curPantsStr);
				
						float addHP_percent = 0;
						// Name substrings are tested in the order "hat", "upper", "pants". The
						// previewed slot supplies its own special stat as the old value. The other
						// two slots add their HP percent to addHP_percent.
						if(this.m_curPreviewOutfitsName.Contains("hat"))
						{
							if(hatData != null)
							{
								if(hatData.m_radiusPercent > 0)
								{
									oldRadiusPercent = hatData.m_radiusPercent;
								}
							}
							

							if(upperData != null)
							{
								if(upperData.m_hpPercent > 0)
								{
									addHP_percent = addHP_percent + upperData.m_hpPercent;
								}
							}
							
							if(pantsData != null)
							{
								if(pantsData.m_hpPercent > 0)
								{
									addHP_percent = addHP_percent + pantsData.m_hpPercent;
								}
							}	
							
						}
						else if(this.m_curPreviewOutfitsName.Contains("upper"))
						{
							if(hatData != null)
							{
								if(hatData.m_hpPercent > 0)
								{
									addHP_percent = addHP_percent + hatData.m_hpPercent;
								}
							}
							
							if(upperData != null)
							{
								if(upperData.m_immunityPossibility > 0)
								{
									oldArmorExplodePossibility = upperData.m_immunityPossibility;
								}
							}
							
							if(pantsData != null)
							{
								if(pantsData.m_hpPercent > 0)
								{
									addHP_percent = addHP_percent + pantsData.m_hpPercent;
								}
							}	
						}
						else if(this.m_curPreviewOutfitsName.Contains("pants"))
						{
							if(hatData != null)
							{
								if(hatData.m_hpPercent > 0)
								{
									addHP_percent = addHP_percent + hatData.m_hpPercent;
								}
							}
							
							if(upperData != null)
							{
								if(upperData.m_hpPercent > 0)
								{
									addHP_percent = addHP_percent + upperData.m_hpPercent;
								}
							}
							
							if(pantsData != null)
							{
								if(pantsData.m_speedPercent > 0)
								{
									oldSpeedPercent = pantsData.m_speedPercent;
								}
							}
							
						}
		

						//計算目前的零件數值
						if(currentComponentData.m_radiusPercent > 0)
						{
							// The new-side stats come only from the candidate component, again
							// ignoring values of 0 or less.
							newRadiusPercent = currentComponentData.m_radiusPercent;
						}
						
						if(currentComponentData.m_immunityPossibility > 0)
						{
							newImmunityPossibility = currentComponentData.m_immunityPossibility;
						}
						
						if(currentComponentData.m_speedPercent > 0)
						{
							newSpeedPercent = currentComponentData.m_speedPercent;
						}
						
						//進行血量的計算
						if(this.m_selectCharacter)
						{
							Actor curActor = this.m_selectCharacter.GetComponent<Actor>();
							if(curActor)
							{
								//讀取目前的血量
								oldHP = curActor.GetActorAttr(Attribute.AttributeEnum.MaxHP);
								
								//換上裝備來計算血量
								if(currentComponentData.m_hpPercent > 0)
								{
									addHP_percent = addHP_percent + currentComponentData.m_hpPercent;
								}

								newHP = curActor.GetActorAttrWithEquipment(Attribute.AttributeEnum.MaxHP) * (addHP_percent + 100f) / 100f;
							}
						}
				
		
						// Both HP values are truncated to int before display, so 1200.7 shows as
						// 1200.
						processRecodeShow(Recoder1compare, DataTables.GetTextDataByID(595, UIShop.LanguageType), (int)oldHP, (int)newHP, false, "EquipComponentQuickly");
						recodeNum++;

						//第二行
						if(m_curPreviewOutfitsName.Contains("hat"))
						{
							//sethat
							processRecodeShow(Recoder2compare, DataTables.GetTextDataByID(616, UIShop.LanguageType), oldRadiusPercent, newRadiusPercent, true, "EquipComponentQuickly_OnlyArrow");
							recodeNum++;
						}
						else if(m_curPreviewOutfitsName.Contains("upper"))
						{
							//setupper
							processRecodeShow(Recoder2compare, DataTables.GetTextDataByID(617, UIShop.LanguageType), oldArmorExplodePossibility, newImmunityPossibility, true, "EquipComponentQuickly_OnlyArrow");
							recodeNum++;
						}
						else if(m_curPreviewOutfitsName.Contains("pants"))
						{
							//setpants
							processRecodeShow(Recoder2compare, DataTables.GetTextDataByID(618, UIShop.LanguageType), oldSpeedPercent, newSpeedPercent, true, "EquipComponentQuickly_OnlyArrow");
							recodeNum++;
						}
					}
					
					
					//反隱藏recoder
					for(int i = 0; i < CompareList.Count; i++)
					{
						if(i < recodeNum)
						{
							CompareList[i].SetActiveRecursively(true);
						}
						else
						{
							CompareList[i].SetActiveRecursively(false);
						}
					}
					
					//排序
					//算出前後數值文字相加在除以2
					//取出前後數值與arrow的影響
					//計算文字與title一半
					
					//try recorder1
					if(Recoder1compare.active == true)
					{
						
						SpriteText RECODE_1_NUM = Recoder1compare.transform.FindChild("Num2_TEXT").GetComponent<SpriteText>();
						SpriteText RECODE_1_TITLE = Recoder1compare.transform.FindChild("TITLE_TEXT").GetComponent<SpriteText>();
						
						//parent RECODE_1
						EZScreenPlacement RECODE_1_TITLE_ESP = Recoder1compare.transform.FindChild("TITLE_TEXT").GetComponent<EZScreenPlacement>();
						EZScreenPlacement RECODE_1_ARROW_ESP = Recoder1compare.transform.FindChild("Arrow").GetComponent<EZScreenPlacement>();
						EZScreenPlacement RECODE_1_NUM_ESP = Recoder1compare.transform.FindChild("Num2_TEXT").GetComponent<EZScreenPlacement>();	
						EZScreenPlacement RECODE_1_PARENT_ESP = Recoder1compare.GetComponent<EZScreenPlacement>();
						
						// Text widths are scaled by the local x scale and truncated to int, so the
						// measurement matches the rendered size.
						int num_width = (int)(RECODE_1_NUM.GetScreenWidth(RECODE_1_NUM.Text) * RECODE_1_NUM.transform.localScale.x);
						int title_width = (int)(RECODE_1_TITLE.GetScreenWidth(RECODE_1_TITLE.Text) * RECODE_1_TITLE.transform.localScale.x);			
						
						float rightPositionX = RECODE_1_ARROW_ESP.screenPos.x + RECODE_1_NUM_ESP.screenPos.x + (num_width)/2;
						float leftPositionX = 0 - RECODE_1_TITLE_ESP.screenPos.x + (title_width)/2;
						
						//先給值
						Recoder1compare.GetComponent<EZScreenPlacement>().PositionOnScreen(0, (int)RECODE_1_PARENT_ESP.screenPos.y, (int)RECODE_1_PARENT_ESP.screenPos.z);
						
						if(leftPositionX >= rightPositionX)
						{
							Recoder1compare.GetComponent<EZScreenPlacement>().PositionOnScreen((int)RECODE_1_PARENT_ESP.screenPos.x + (int)(leftPositionX - rightPositionX) / 2,(int)RECODE_1_PARENT_ESP.screenPos.y, (int)RECODE_1_PARENT_ESP.screenPos.z);
						}
						else
						{
							Recoder1compare.GetComponent<EZScreenPlacement>().PositionOnScreen((int)RECODE_1_PARENT_ESP.screenPos.x - (int)(rightPositionX - leftPositionX) / 2,(int)RECODE_1_PARENT_ESP.screenPos.y, (int)RECODE_1_PARENT_ESP.screenPos.z);
						}					
					}
					
					//try recorder2
					if(Recoder2compare.active == true)
					{

						SpriteText RECODE_2_NUM = Recoder2compare.transform.FindChild("Num2_TEXT").GetComponent<SpriteText>();
						SpriteText RECODE_2_TITLE = Recoder2compare.transform.FindChild("TITLE_TEXT").GetComponent<SpriteText>();
						
						//parent RECODE_2
						EZScreenPlacement RECODE_1_TITLE_ESP = Recoder2compare.transform.FindChild("TITLE_TEXT").GetComponent<EZScreenPlacement>();
						EZScreenPlacement RECODE_1_ARROW_ESP = Recoder2compare.transform.FindChild("Arrow").GetComponent<EZScreenPlacement>();
						EZScreenPlacement RECODE_1_NUM_ESP = Recoder2compare.transform.FindChild("Num2_TEXT").GetComponent<EZScreenPlacement>();	
						EZScreenPlacement RECODE_1_PARENT_ESP = Recoder2compare.GetComponent<EZScreenPlacement>();
						
						int num_width = (int)(RECODE_2_NUM.GetScreenWidth(RECODE_2_NUM.Text) * RECODE_2_NUM.transform.localScale.x);
						int title_width = (int)(RECODE_2_TITLE.GetScreenWidth(RECODE_2_TITLE.Text) * RECODE_2_TITLE.transform.localScale.x);			
						
						float rightPositionX = RECODE_1_ARROW_ESP.screenPos.x + RECODE_1_NUM_ESP.screenPos.x + (num_width)/2;
						float leftPositionX = 0 + title_width;
						
						//先給值
						Recoder2compare.GetComponent<EZScreenPlacement>().PositionOnScreen(0, (int)RECODE_1_PARENT_ESP.screenPos.y, (int)RECODE_1_PARENT_ESP.screenPos.z);
						
						if(leftPositionX >= rightPositionX)
						{
							Recoder2compare.GetComponent<EZScreenPlacement>().PositionOnScreen((int)(leftPositionX - rightPositionX) / 2, (int)RECODE_1_PARENT_ESP.screenPos.y, (int)RECODE_1_PARENT_ESP.screenPos.z);
						}
						else
						{
							Recoder2compare.GetComponent<EZScreenPlacement>().PositionOnScreen(0 - (int)(rightPositionX - leftPositionX) / 2, (int)RECODE_1_PARENT_ESP.screenPos.y, (int)RECODE_1_PARENT_ESP.screenPos.z);
						}	
					}
				}	
			}
			
			
			//取得按鈕
			GameObject GOLD_GetMoneyButton = this.m_componentSubMenu.transform.FindChild("ButtonMoreCoins").gameObject;
			GameObject CRYSTAL_BuyGoldButton = this.m_componentSubMenu.transform.FindChild("ButtonMoreRocks").gameObject;
			GameObject LevelUpButton = this.m_componentSubMenu.transform.FindChild("ButtonLevelUp").gameObject;
			GameObject EuipButton = this.m_componentSubMenu.transform.FindChild("ButtonEquip").gameObject;
			
			//把按鈕放置螢幕外
			EZScreenPlacement GOLD_GetMoneyButton_ESP = GOLD_GetMoneyButton.GetComponent<EZScreenPlacement>();
			GOLD_GetMoneyButton_ESP.PositionOnScreen(new Vector3(-120, GOLD_GetMoneyButton_ESP.screenPos.y, GOLD_GetMoneyButton_ESP.screenPos.z));
			
			EZScreenPlacement CRYSTAL_BuyGoldButton_ESP = CRYSTAL_BuyGoldButton.GetComponent<EZScreenPlacement>();
			CRYSTAL_BuyGoldButton_ESP.PositionOnScreen(new Vector3(-120, CRYSTAL_BuyGoldButton_ESP.screenPos.y, CRYSTAL_BuyGoldButton_ESP.screenPos.z));
			
			GOLD_GetMoneyButton.SetActiveRecursively(false);
			CRYSTAL_BuyGoldButton.SetActiveRecursively(false);
			LevelUpButton.SetActiveRecursively(false);
			EuipButton.SetActiveRecursively(false);
			
			
			//進行裝備按鈕Yes與No
		
			GameObject YesButton = this.m_componentSubMenu.transform.FindChild("ButtonYes").gameObject;
			GameObject NoButton = this.m_componentSubMenu.transform.FindChild("ButtonNo").gameObject;

			// Yes and No are always switched on here at 0.9 scale; the branches below may hide Yes
			// again.
			YesButton.SetActiveRecursively(true);
			YesButton.transform.localScale = new Vector3(0.9f, 0.9f, 1);
			NoButton.SetActiveRecursively(true);
			NoButton.transform.localScale = new Vector3(0.9f, 0.9f, 1);
			
			//equip 判斷
			if(atMaxLevel == true)
			{
				money.animation.Stop();
				
				YesButton.SetActiveRecursively(true);
				GOLD_GetMoneyButton.SetActiveRecursively(false);
				CRYSTAL_BuyGoldButton.SetActiveRecursively(false);
			}
			else if(enoughLevelUp == true)
			{
				YesButton.SetActiveRecursively(true);
				GOLD_GetMoneyButton.SetActiveRecursively(false);
				CRYSTAL_BuyGoldButton.SetActiveRecursively(false);
				money.SetColor(UIShop.MenuColorWhite);
				money.animation.Play(Global.Animation_Static, PlayMode.StopAll);
			}
			else
			{
				YesButton.SetActiveRecursively(false);
				if(notEnoughGem == true)
				{
					GOLD_GetMoneyButton.SetActiveRecursively(false);
					CRYSTAL_BuyGoldButton.SetActiveRecursively(true);
				}
				else
				{
					GOLD_GetMoneyButton.SetActiveRecursively(true);
					CRYSTAL_BuyGoldButton.SetActiveRecursively(false);
				}
				money.SetColor(UIShop.MenuColorRed);
				money.animation.Play(Global.Animation_Blink, PlayMode.StopAll);
			}
			
			//判斷是否是遙控器
			if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
			{
				JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
				//取得此時的一些選項按鈕
				GameObject getGoldButton = this.m_componentSubMenu.transform.FindChild("ButtonMoreCoins").gameObject;
				if(getGoldButton && getGoldButton.activeInHierarchy)
				{
					JoystickCtrl.Active.AddToButtonGroup(getGoldButton, "TapBank", null, JoystickCtrl.Active.menuBG);
				}
				
				GameObject getCrystalButton = this.m_componentSubMenu.transform.FindChild("ButtonMoreRocks").gameObject;
				if(getCrystalButton && getCrystalButton.activeInHierarchy)
				{
					JoystickCtrl.Active.AddToButtonGroup(getCrystalButton, "TapBank", null, JoystickCtrl.Active.menuBG);
				}
				
				GameObject YesButtonNow = this.m_componentSubMenu.transform.FindChild("ButtonYes").gameObject;
				if(YesButtonNow && YesButtonNow.activeInHierarchy)
				{
					JoystickCtrl.Active.AddToButtonGroup(YesButtonNow, "EquipComponentQuicklyYes", null, JoystickCtrl.Active.menuBG);
				}
				
				GameObject NoButtonNow = this.m_componentSubMenu.transform.FindChild("ButtonNo").gameObject;
				if(NoButtonNow && NoButtonNow.activeInHierarchy)
				{
					JoystickCtrl.Active.AddToButtonGroup(NoButtonNow, "EquipComponentQuicklyNo", null, JoystickCtrl.Active.menuBG);
				}
				
				// After sequencing, the first button in the group becomes the current one, or null
				// when no button qualified. The group and window state are then set so controller
				// input is routed to this upgrade view.
				JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);
				if(JoystickCtrl.Active.menuBG.Count > 0)
				{
					JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
				}
				else
				{
					//宣告null
					JoystickCtrl.Active.curButton = null;
				}
				
				JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
				//curWindowState
				JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ComponentUpgrade;
				JoystickCtrl.Active.ShowArrow();
			}
		}
	}
}
