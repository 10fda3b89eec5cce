/*
 * Builds and refreshes the shop screen of this UIShop part. The Init methods size borders, light
 * strips, the slider and the shared ScrollList from Screen.width and Screen.height, using
 * GetRightBorder as the x of the right edge. InitSkill and InitComponent instantiate an icon
 * collection prefab, cut the character's skill or component name list into pages of
 * CountMaxContainItemNum entries, fill each entry through UpdateSkillButton or
 * UpdateComponentButton, and add each page to the ScrollList. The collection object is both the
 * "already built" guard and the UV source the Update methods read, so it must exist before they
 * run; DelSkill and DelComponent destroy it and clear the list so the next Init rebuilds.
 */
using UnityEngine;
using System.Collections.Generic;
using StriveEnums;
public partial class UIShop : MonoBehaviour {
	
	//--------------------------------
	//---UpdateSelectFacilitiesButton  -------
	//--------------------------------
	void
	UpdateSelectFacilitiesButton(FacilitiesBase script, GameObject go)
	{
		// Without either argument there is nothing to look up or draw, so the entry is left as it
		// was.
		if (script == null || go == null)
		{return;}
		
		bool locked = false;
		// Strictly greater means locked, so an unlockLevel of 5 is open at wave level 5 and locked
		// at wave level 4.
		if (script.unlockLevel > DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType))
		{
			locked = true;
		}
		
		bool isEquipped = DataCache.CurrentPlayerInfo.IsFacilitiesEquip((int)script.m_type,(int)UICharacterSelect.SelectCharacterType);
		
		UIButton itemButton = go.transform.FindChild("Button").GetComponent<UIButton>();
		
		PackedSprite itemIcon = go.transform.FindChild("Icon").GetComponent<PackedSprite>();
		
		// The icon comes from a child of m_facilitiesIconCollect named by iconName, so that
		// collection must already hold a child with that exact name.
		PackedSprite itemIconSource = m_facilitiesIconCollect.transform.FindChild(script.iconName).GetComponent<PackedSprite>();
		
		PackedSprite itemLockedUVs = m_facilitiesIconCollect.transform.FindChild("Unlock").GetComponent<PackedSprite>();
		
		PackedSprite itemSelectedBG = go.transform.FindChild("Selected").GetComponent<PackedSprite>();
		
		// The click handler receives the facility type through ButtonParam, which is how it knows
		// which entry was pressed.
		itemButton.ButtonParam = (int)script.m_type;
		
		if(locked)
		{
			 // UVs are written only when they differ from the wanted ones; the locked state swaps
			 // in the "Unlock" sprite's UVs from the same collection.
			 if(itemIcon.GetUVs() != itemLockedUVs.GetUVs())
			 {
			 itemIcon.SetUVs(itemLockedUVs.GetUVs());}
			
			// A locked entry never shows the selected background and cannot be clicked, even if it
			// is also equipped, because this branch is tested first.
			itemSelectedBG.SetHideForScroll(true);
			
			itemButton.controlIsEnabled=false;
		}else if(isEquipped)
		{
			if(itemIcon.GetUVs() != itemIconSource.GetUVs())
			{
			itemIcon.SetUVs(itemIconSource.GetUVs());}
			// Only the equipped state reveals the selected background; the plain unlocked state
			// below hides it while keeping the button live.
			itemSelectedBG.SetHideForScroll(false);
			
			itemButton.controlIsEnabled= true;
		}else
		{
			if(itemIcon.GetUVs() != itemIconSource.GetUVs())
			{
			itemIcon.SetUVs(itemIconSource.GetUVs());}
			itemSelectedBG.SetHideForScroll(true);
			
			itemButton.controlIsEnabled= true;
		}
		
	}
	
	//--------------------------------
	//---UpdateSelectFacilitiesPosButton  -------
	//--------------------------------
	
	void
	UpdateSelectFacilitiesPosButton(FacilitiesBase script, GameObject go,int posType)
	{
		
		// Fills one equip position slot; both buttons carry posType so their handlers know which
		// slot was pressed or cancelled.
		UIButton itemOperateButton = go.transform.FindChild("Button").GetComponent<UIButton>();
		UIButton itemCancelButton = go.transform.FindChild("CancelButton").GetComponent<UIButton>();
		
		PackedSprite itemActiveBG = go.transform.FindChild("Active").GetComponent<PackedSprite>();
		
		PackedSprite itemNoActiveBG = go.transform.FindChild("NoActive").GetComponent<PackedSprite>();
		
		PackedSprite itemIcon = go.transform.FindChild("Icon").GetComponent<PackedSprite>();
		
		itemOperateButton.ButtonParam = posType;
		
		itemCancelButton.ButtonParam = posType;
		
		// A null script marks an empty slot: icon, active background and cancel button are hidden
		// and only the inactive background shows.
		if(script == null)
		{
			itemIcon.Hide(true);
			itemActiveBG.Hide(true);
			itemNoActiveBG.Hide(false);
			itemCancelButton.Hide(true);
			
			return;
		}
		
		PackedSprite itemIconSource = m_facilitiesIconCollect.transform.FindChild(script.iconName).GetComponent<PackedSprite>();
		if(itemIcon.GetUVs() != itemIconSource.GetUVs())
		{
			itemIcon.SetUVs(itemIconSource.GetUVs());
		}
		
		itemIcon.Hide(false);
		// The slot whose index equals m_CurSelectFacilitiesIndex gets the active background; all
		// other filled slots show the inactive one.
		if(m_CurSelectFacilitiesIndex == posType)
		{
			itemActiveBG.Hide( false);
			itemNoActiveBG.Hide( true);	
		}else
		{
			itemActiveBG.Hide( true);
			itemNoActiveBG.Hide(false);		
		}
		
		itemCancelButton.Hide(false);
		
	}
	
	/// <summary>
	/// Lays out the shop panel from the screen size and caches the slider, its arrows and the tab
	/// name background in fields for later use.
	/// </summary>
	void
	InitShopPanle()
	{
		EZScreenPlacement borderRightPosition = m_ShopPanel.transform.FindChild("BorderRight").GetComponent<EZScreenPlacement>();
		// Moves the right border to x = GetRightBorder() while keeping its current screen y and z.
		borderRightPosition.PositionOnScreen(new Vector3(GetRightBorder(),borderRightPosition.screenPos.y,borderRightPosition.screenPos.z));
		
		PackedSprite ShopPanelBorderLeft = m_ShopPanel.transform.FindChild("BorderLeft").GetComponent<PackedSprite>();
		PackedSprite ShopPanelBorderRight = m_ShopPanel.transform.FindChild("BorderRight/Body").GetComponent<PackedSprite>();
		
		PackedSprite ShopBoardBelow = m_BGBoard.transform.FindChild("Below").GetComponent<PackedSprite>();
		PackedSprite ShopBoardUp = m_BGBoard.transform.FindChild("Up").GetComponent<PackedSprite>();
		// The two borders take Screen.height as their x pixel size and keep their image height as
		// y.
		ShopPanelBorderLeft.PixelSize = new Vector2(Screen.height,ShopPanelBorderLeft.ImageSize.y);
		ShopPanelBorderRight.PixelSize = new Vector2(Screen.height,ShopPanelBorderRight.ImageSize.y);
		// The top and bottom boards get 10 pixels more than the screen width, keeping their image
		// height.
		ShopBoardBelow.PixelSize= new Vector2(Screen.width+10,ShopBoardBelow.ImageSize.y);
		ShopBoardUp.PixelSize= new Vector2(Screen.width+10,ShopBoardUp.ImageSize.y);

		PackedSprite BGLightUp = m_ShopPanel.transform.FindChild("BGLightUp").GetComponent<PackedSprite>();
		SimpleSprite BGItem = m_ShopPanel.transform.FindChild("BGItem").GetComponent<SimpleSprite>();
		PackedSprite BGLightBelow = m_ShopPanel.transform.FindChild("BGLightBelow").GetComponent<PackedSprite>();
		PackedSprite ScanLight = m_ShopPanel.transform.FindChild("ScanLight/ScanLight").GetComponent<PackedSprite>();
		
		// The right area spans from a fixed 110-pixel left column to the right border; at
		// 1280x720, GetRightBorder is 950, so RightWidth is 840.
		int LeftWidth = 110;
		int RightWidth = GetRightBorder() - LeftWidth;
		
		BGLightUp.PixelSize = new Vector2(RightWidth,BGLightUp.ImageSize.y);
		BGItem.SetPixelDimensions(new Vector2(RightWidth,Screen.height));
		// The lower light strip takes its height from BGLightUp's image, not from its own.
		BGLightBelow.PixelSize= new Vector2(RightWidth,BGLightUp.ImageSize.y);
		ScanLight.PixelSize= new Vector2(RightWidth,ScanLight.ImageSize.y);

		UISlider shopSlider = m_ShopPanel.transform.FindChild("BorderRight/Slider").GetComponent<UISlider>();
		PackedSprite shopSliderBG = borderRightPosition.transform.FindChild("SliderBG").GetComponent<PackedSprite>();
		shopSliderBG.Start();
		int allSilderBGWidth = 130;
		// The slider loses 130 pixels at each end; at a screen height of 720 that gives 720 - 260
		// = 460 pixels for both slider and its background.
		int shopSliderWidth = Screen.height - allSilderBGWidth*2;
		shopSlider.PixelSize = new Vector2(shopSliderWidth,shopSlider.ImageSize.y);
		shopSliderBG.PixelSize = new Vector2(shopSliderWidth,shopSliderBG.ImageSize.y);
		//Scroll List
		UIScrollList shopScrollist = m_ShopPanel.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
		EZScreenPlacement shopScrollistPostion = m_ShopPanel.transform.FindChild("ScrollList").GetComponent<EZScreenPlacement>();
		
		int scrollistWidth = RightWidth;
		int scrollistHeight = Screen.height;
		// The scroll list's visible area is RightWidth wide and the full screen height tall, the
		// same width the light strips use.
		shopScrollist.SetViewableAreaPixelDimensions(shopScrollist.renderCamera, scrollistWidth,scrollistHeight);
		Vector3 scrollistScrPosition = shopScrollistPostion.screenPos;
		// Integer division is used here: with a right border of 950 the list's screen x becomes
		// 475 + 35 = 510, and its y is shifted by m_connectingTime.
		scrollistScrPosition.x = GetRightBorder()/2 + 35;
		scrollistScrPosition.y +=m_connectingTime;
		shopScrollistPostion.PositionOnScreen(scrollistScrPosition);
		
		m_ShopPanleScrollistWidth = scrollistWidth;

		// The slider is looked up again through the border's transform and kept in m_shopSlider,
		// along with the two arrows below, for use outside this method.
		m_shopSlider = borderRightPosition.transform.FindChild("Slider").GetComponent<UISlider>();
		
		m_shopSliderArrowBleow = borderRightPosition.transform.FindChild("ArrowBelow").GetComponent<PackedSprite>();
		
		m_shopSliderArrowUp = borderRightPosition.transform.FindChild("ArrowUp").GetComponent<PackedSprite>();
		
		m_TapNameBg = m_TapNameText.transform.parent.FindChild("BG").gameObject;
	}
	
	/// <summary>
	/// Stretches the equip background and its two light strips to the full screen width, the
	/// background also to the full height.
	/// </summary>
	void
	InitEquipBg()
	{
		SimpleSprite EquipBorder = m_EquipBG.transform.FindChild("BG").GetComponent<SimpleSprite>();
		
		PackedSprite LightBelow = m_EquipBG.transform.FindChild("LightBelow").GetComponent<PackedSprite>();
		PackedSprite LightUp = m_EquipBG.transform.FindChild("LightUp").GetComponent<PackedSprite>();
		
		LightUp.PixelSize =new Vector2(Screen.width,LightUp.ImageSize.y);
		EquipBorder.SetPixelDimensions(new Vector2(Screen.width,Screen.height));
		LightBelow.PixelSize = new Vector2(Screen.width,LightBelow.ImageSize.y);
	}
	
	/// <summary>
	/// Right edge of the content area: the screen height minus 30 pixels at top and bottom, halved,
	/// is taken off the screen width; 1280x720 gives 1280 - 660/2 = 950, and 1024x768 gives 1024 -
	/// 354 = 670.
	/// </summary>
	public
	int GetRightBorder()
	{
		int allBorder = 30;
		
		int upDownBorder = Screen.height - allBorder*2;
		
		int rightBorder = Screen.width - upDownBorder/2;
		
		return rightBorder;
	}
	
	/// <summary>
	/// Runs only while m_componentCollect is null, so repeated calls do nothing until DelComponent
	/// has destroyed the collection.
	/// </summary>
	void
	InitComponent ()
	{
		if( m_componentCollect == null)
		{
		m_componentScroll = m_ShopPanel.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
		// The icon collection is instantiated and deactivated at once; its sprites are only read
		// for their UVs and are never shown.
		GameObject go = (GameObject)Resources.Load("UI/SHOP/Icon_Components");
		m_componentCollect = (GameObject)Instantiate(go);
		m_componentCollect.SetActiveRecursively(false);
		
		// Component names for the selected character; their order sets the order of the entries
		// across the pages.
		List<string> m_ComponentListPtr = DataCache.m_stringComponent[(int)SelectCharacterType];
		go = (GameObject)Resources.Load("UI/SHOP/Item_Component");
		
		int nCount = m_ComponentListPtr.Count;
		
		
		GameObject itemRoot = null;
		List<GameObject> item = null;
		
		  // Pages are the count rounded up: 10 names at 4 per page gives 10 / 4 = 2, and the
		  // remainder 2 adds a third page; an empty list makes no pages.
		  int nItemCount = CountMaxContainItemNum();
		  int nPageCount = m_ComponentListPtr.Count / nItemCount;
		
			if(m_ComponentListPtr.Count%nItemCount != 0)
			{
				++nPageCount;
			}
		
		  int itemCount = 0;

		for( int i = 0; i < nPageCount; ++i)
		{
			// itemCount walks the name list across all pages, so each page that CreateItemObject
			// returns must hold no more items than there are names left.
			CreateItemObject(ref itemRoot,ref item,go,ref nCount,nItemCount);
		  
			for( int j =0; j < item.Count; ++j )
			{
				UpdateComponentButton(m_ComponentListPtr[itemCount],item[j]);
				
				GameObject btn = item[j].transform.FindChild("Button").gameObject;
				
				BoxCollider boxCollider = btn.GetComponent<BoxCollider>();
				
				if(boxCollider != null)
				{
					// Scales the button collider against the screen height: up to 800 pixels the
					// factor is 640 / height (720 gives about 0.89, 640 leaves it unchanged),
					// above that 800 / height (1080 gives about 0.74).
					if(Screen.height <= 800)
					{
						boxCollider.size = new Vector3(boxCollider.size.x*640/Screen.height, boxCollider.size.y*640/Screen.height ,boxCollider.size.z) ;
					}else
					{
						boxCollider.size = new Vector3(boxCollider.size.x*800/Screen.height, boxCollider.size.y*800/Screen.height ,boxCollider.size.z) ;
						
					}
				}
				
				++itemCount;
			}
				// A whole page is added as one scroll list item, so the list scrolls by pages
				// rather than by entries.
				m_componentScroll.AddItem(itemRoot);
		}
		
		  // Scrolls to the first page and then lays the items out again once all pages have been
		  // added.
		  m_componentScroll.ScrollToItem(0,0);
		
		  m_componentScroll.PositionItems();
		
		  m_componentSubMenu.SetActiveRecursively(false);
		  // In joystick mode the panel is scrolled to the component submenu and middle navigation
		  // restarts at scrollBG[0], so scrollBG must hold at least one entry by then.
		  if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		  {
			  ScrollShopPanelAuto("ShowComponentSubmenu");
			  JoystickCtrl.Active.MiddleScrollIndex = 0;
			  JoystickCtrl.Active.prevButtonMiddle = (ButtonParams)JoystickCtrl.Active.scrollBG[0];
		  }
		}
	}
	
	void
	DelComponent()
	{
		// Once Unity has finished destroying the collection, it compares equal to null, which lets
		// InitComponent build the list again.
		Destroy(m_componentCollect);
		m_componentScroll = m_ShopPanel.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
		
		if (m_componentScroll) {
			// Clears the shared shop ScrollList, the same one skills use, with true so the page
			// objects are destroyed as well.
			m_componentScroll.ClearList (true);
		}
		
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			// Joystick button groups that pointed at the removed entries are emptied so navigation
			// does not target destroyed buttons.
			JoystickCtrl.Active.ClearButtonGroup (JoystickCtrl.Active.scrollBG);
			JoystickCtrl.Active.ClearButtonGroup (JoystickCtrl.Active.topBG);
		}
	}
	
	void
	DelComponentPreview()
	{
		Destroy(m_componentCollectPreview);
		// From here on m_componentScroll refers to the preview submenu's list until InitComponent
		// or DelComponent looks up the shop list again.
		m_componentScroll = m_componentPreviewSubmenu.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
		
		if (m_componentScroll) {
			m_componentScroll.ClearList (true);
		}

	}
	
	/// <summary>
	/// Fills one component entry; if the prefab or its EquipComponent is missing, nothing is done
	/// and the entry keeps its previous look.
	/// </summary>
	void
	UpdateComponentButton(string componentName, GameObject go)
	{
		GameObject perfabObj = (GameObject)Actor.GetComponentPerfabObject(componentName);
		
		if (perfabObj) 
		{
			EquipComponent componentScript = perfabObj.GetComponent<EquipComponent> ();
			if (componentScript) 
			{
				bool locked = false;
				
				int cLevel = DataCache.CurrentPlayerInfo.GetComponentLevel((int)componentScript.m_componentType, (int)SelectCharacterType);
				
				int nextLevel = cLevel + 1;
				
				// Data for the current level and the next; a null next level means the component
				// is at its maximum and the max text is shown instead of a cost.
				ComponentData componentData = DataTables.GetComponentData((int)componentScript.m_componentType, cLevel);
				
				ComponentData componentNextData = DataTables.GetComponentData((int)componentScript.m_componentType, nextLevel);
				
				PackedSprite itemIcon = go.transform.FindChild("ICON").GetComponent<PackedSprite>();
				
				EZScreenPlacement itemIconPosition = go.transform.FindChild("ICON").GetComponent<EZScreenPlacement>();
				
				PackedSprite itemIconSource = m_componentCollect.transform.FindChild(componentScript.UI_NAME).GetComponent<PackedSprite>();
				
				PackedSprite itemLockedUVs = m_componentCollect.transform.FindChild("Locked").GetComponent<PackedSprite>();
				
				UIButton itemButton = go.transform.FindChild("Button").GetComponent<UIButton>();
				
				itemButton.ButtonStrParam = componentName;
				
				SpriteText itemLockedFlag = go.transform.FindChild("TextUnlock").GetComponent<SpriteText>();
				
				SpriteText itemLockedFlagWave = go.transform.FindChild("TextWave").GetComponent<SpriteText>();
				
				SpriteText m1 = go.transform.FindChild("LV_TEXT").GetComponent<SpriteText>();
				
				SpriteText max = go.transform.FindChild("Button/MaxText").GetComponent<SpriteText>();

				SpriteText goldcost = go.transform.FindChild("Button/MoneyNumText").GetComponent<SpriteText>();

				SpriteText m2 = go.transform.FindChild("Button/UpgradeText").GetComponent<SpriteText>();

				PackedSprite arrow = go.transform.FindChild("Button/Arrow").GetComponent<PackedSprite>();

				PackedSprite iconmoney = go.transform.FindChild("Button/IconMoney").GetComponent<PackedSprite>();
				PackedSprite iconHardMoney = go.transform.FindChild("Button/HardIconMoney").GetComponent<PackedSprite>();
				PackedSprite equippedBG = go.transform.FindChild("BG/EquippedBG").GetComponent<PackedSprite>();
				equippedBG.SetHideForScroll(true);
				
				PackedSprite selectMark = go.transform.FindChild("BG/CheckMark").GetComponent<PackedSprite>();
				string equippedComponent = string.Empty;
				string equippedWeapon = string.Empty;
				string equippedOutfit = string.Empty;
				
				// equippedComponent starts empty and stays so when the name holds none of the slot
				// markers, in which case the check mark is hidden.
				GetEquipmentByComponent(componentName, ref equippedComponent, ref equippedWeapon, ref equippedOutfit);
				if(componentName.Equals(equippedComponent))
				{
					selectMark.SetHideForScroll(false);
				}else{
					selectMark.SetHideForScroll(true);
				}
				
				// Label texts come from the text table by ID in the current LanguageType; the
				// level label is that text with cLevel appended, so level 3 ends in "3".
				itemLockedFlag.Text = DataTables.GetTextDataByID(15, LanguageType);
				m1.Text = DataTables.GetTextDataByID(46, LanguageType) + cLevel.ToString ();
				max.Text = DataTables.GetTextDataByID(7, LanguageType);
				m2.Text = DataTables.GetTextDataByID(6, LanguageType);
				
				SpriteText newText = go.transform.FindChild("New_Text").GetComponent<SpriteText>();
				newText.Text = DataTables.GetTextDataByID(44, LanguageType);
								
				bool isNew = false;
				
				if (!locked) 
				{				
					if (componentNextData != null) 
					{
						itemButton.controlIsEnabled=true;
						// Coin cost takes priority over gem cost; if both are zero, neither branch
						// runs and both currency icons keep whatever state they had.
						if (componentNextData.m_upgradeCoinCost > 0)
						{
							goldcost.Text = componentNextData.m_upgradeCoinCost.ToString();
							iconmoney.SetHideForScroll(false);
							iconHardMoney.SetHideForScroll(true);
						}
						else if (componentNextData.m_upgradeGemCost > 0)
						{
							goldcost.Text = componentNextData.m_upgradeGemCost.ToString();
							iconHardMoney.SetHideForScroll(false);
							iconmoney.SetHideForScroll(true);
						}
						
						goldcost.SetHideForScroll(false);
						m2.SetHideForScroll(false);
						arrow.SetHideForScroll(false);
						max.SetHideForScroll(true);
					} 
					else
					{
						// At max level the button stays enabled, but the cost, currency icons,
						// upgrade text and arrow are all hidden.
						itemButton.controlIsEnabled=true;
						max.SetHideForScroll(false);
						m2.SetHideForScroll(true);
						goldcost.SetHideForScroll(true);
						iconmoney.SetHideForScroll(true);
						iconHardMoney.SetHideForScroll(true);
						arrow.SetHideForScroll(true);
					}
					
					if (isNew)
					{
						newText.SetHideForScroll(false);
					}else 
					{
						newText.SetHideForScroll(true);
					}
					
					m1.SetHideForScroll(false);
					itemLockedFlag.SetHideForScroll(true);
					itemLockedFlagWave.SetHideForScroll(true);

					// Unlocked entries take their icon UVs from the collection child named by
					// UI_NAME, so that child must exist in m_componentCollect.
					itemIcon.SetUVs(itemIconSource.GetUVs());
				
				} else 
				{
					itemButton.controlIsEnabled=false;
					itemButton.SetHideForScroll(true);
					m1.SetHideForScroll(true);
					m2.SetHideForScroll(true);
					goldcost.SetHideForScroll(true);
					iconmoney.SetHideForScroll(true);
					iconHardMoney.SetHideForScroll(true);
					arrow.SetHideForScroll(true);
					max.SetHideForScroll(true);
					itemLockedFlag.SetHideForScroll(false);
					itemLockedFlagWave.SetHideForScroll(false);

					itemIcon.SetUVs(itemLockedUVs.GetUVs());
					newText.SetHideForScroll(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Finds which component is equipped on the gear that checkComponent fits, by the first marker
	/// in the name in this order: "_AB_", "_A_", "_B_", "_hat_", "_upper_", "_pants_". References
	/// that no branch touches keep the values the caller passed in.
	/// </summary>
	void
	GetEquipmentByComponent(string checkComponent, ref string equippedComponent, ref string weaponName, ref string outfitName)
	{
		// "_AB_" components are matched against the current weapon, whatever weapon slot was
		// picked last.
		if(checkComponent.Contains("_AB_"))
		{
			weaponName = DataCache.CurrentPlayerInfo.GetCurrentWeapon(SelectCharacterType);
			equippedComponent = DataCache.CurrentPlayerInfo.GetWeaponComponentName(SelectCharacterType, weaponName);
		}else if(checkComponent.Contains("_A_"))
		{
			// An "_A_" part goes to the prepared weapon when Weapon_B was picked last and to the
			// current weapon when Weapon_A was; for any other slot, weaponName keeps its incoming
			// value and is used as it is.
			if(m_LastSelectWeaponType == SelectEquipType.Weapon_B)
			{
				weaponName = DataCache.CurrentPlayerInfo.GetPreparedWeapon(SelectCharacterType);
			}else if(m_LastSelectWeaponType == SelectEquipType.Weapon_A)
			{
				weaponName = DataCache.CurrentPlayerInfo.GetCurrentWeapon(SelectCharacterType);
			}
			equippedComponent = DataCache.CurrentPlayerInfo.GetWeaponComponentName(SelectCharacterType, weaponName);
		}else if(checkComponent.Contains("_B_"))
		{
			// Mirror of the "_A_" case: Weapon_A picked last means the prepared weapon, Weapon_B
			// means the current one.
			if(m_LastSelectWeaponType == SelectEquipType.Weapon_A)
			{
				weaponName = DataCache.CurrentPlayerInfo.GetPreparedWeapon(SelectCharacterType);
			}else if(m_LastSelectWeaponType == SelectEquipType.Weapon_B)
			{
				weaponName = DataCache.CurrentPlayerInfo.GetCurrentWeapon(SelectCharacterType);
			}
			equippedComponent = DataCache.CurrentPlayerInfo.GetWeaponComponentName(SelectCharacterType, weaponName);
		}else if(checkComponent.Contains("_hat_"))
		{
			// Armor parts look up the worn outfit of the matching category, then the component
			// fitted to it.
			outfitName = DataCache.CurrentPlayerInfo.GetCurrentArmor(SelectCharacterType, Armor.Category.Hat);
			equippedComponent = DataCache.CurrentPlayerInfo.GetArmorComponentName(SelectCharacterType, Armor.Category.Hat, outfitName);
		}else if(checkComponent.Contains("_upper_"))
		{
			outfitName = DataCache.CurrentPlayerInfo.GetCurrentArmor(SelectCharacterType, Armor.Category.Upper);
			equippedComponent = DataCache.CurrentPlayerInfo.GetArmorComponentName(SelectCharacterType, Armor.Category.Upper, outfitName);
		}else if(checkComponent.Contains("_pants_"))
		{
			outfitName = DataCache.CurrentPlayerInfo.GetCurrentArmor(SelectCharacterType, Armor.Category.Pants);
			equippedComponent = DataCache.CurrentPlayerInfo.GetArmorComponentName(SelectCharacterType, Armor.Category.Pants, outfitName);
		}
	}
		
	//--------------------------------
	//---Skill  -------
	//--------------------------------
	
	void
	InitSkillSubmenu()
	{
		// Places the submenu's background and then deactivates the submenu, so it starts hidden.
		InitSubMenuBlackH(m_skillSubMenu,0.23f);
		
		m_skillSubMenu.SetActiveRecursively(false);
	}
	
	void
	InitSubMenuBlackH(GameObject go, float scale)
	{	
		EZScreenPlacement skillSubmenuPosition = go.transform.FindChild("TapSkillBG").GetComponent<EZScreenPlacement>();
		// TapSkillBG is pinned to the left edge at mid height, e.g. y 360 on a 720-pixel screen.
		skillSubmenuPosition.PositionOnScreen(new Vector3(0,Screen.height/2,0));		
		
		PackedSprite scrollBlackBG = skillSubmenuPosition.transform.FindChild("ScrollBlackBG").GetComponent<PackedSprite>();
		
		int scrollBlackHeight = Screen.height;
		
		// The black backdrop keeps its image width and is stretched to the full screen height.
		scrollBlackBG.PixelSize = new Vector2(scrollBlackBG.ImageSize.x,scrollBlackHeight);
	}
	
	
	void
	InitSkill ()
	{
		// Same build-once pattern as InitComponent, guarded by m_skillCollect and reset by
		// DelSkill.
		if( m_skillCollect == null)
		{
		m_skillScroll = m_ShopPanel.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
		GameObject go = (GameObject)Resources.Load("UI/SHOP/Icon_Skills");
		m_skillCollect = (GameObject)Instantiate(go);
		m_skillCollect.SetActiveRecursively(false);
		
		List<string> m_SkillListPtr = DataCache.m_stringSkill[(int)SelectCharacterType];	
		
		go = (GameObject)Resources.Load("UI/SHOP/Item_Skill");
		
		int nCount = m_SkillListPtr.Count;
		
		GameObject itemRoot = null;
		List<GameObject> item = null;
		
		  int nItemCount = CountMaxContainItemNum();
		  // Pages are rounded up the same way: 7 skills at 3 per page gives 2 pages plus 1 for the
		  // remainder.
		  int nPageCount = m_SkillListPtr.Count / nItemCount;
		
			if(m_SkillListPtr.Count%nItemCount != 0)
			{
				++nPageCount;
			}
		
		  int itemCount = 0;

		for( int i = 0; i < nPageCount; ++i)
		{
			CreateItemObject(ref itemRoot,ref item,go,ref nCount,nItemCount);
			
			for( int j =0; j < item.Count; ++j )
			{
				// UpdateSkillButton reads icons from m_skillCollect, which is why the collection
				// is created before this loop.
				UpdateSkillButton(m_SkillListPtr[itemCount],item[j]);
				
				GameObject btn = item[j].transform.FindChild("Button").gameObject;
				
				BoxCollider boxCollider = btn.GetComponent<BoxCollider>();
				
				if(boxCollider != null)
				{
					if(Screen.height <= 800)
					{
						boxCollider.size = new Vector3(boxCollider.size.x*640/Screen.height, boxCollider.size.y*640/Screen.height ,boxCollider.size.z) ;
					}else
					{
						boxCollider.size = new Vector3(boxCollider.size.x*800/Screen.height, boxCollider.size.y*800/Screen.height ,boxCollider.size.z) ;
						
					}
				}
				
				++itemCount;
			}
			
		  m_skillScroll.AddItem(itemRoot);
		}
		
		  m_skillScroll.ScrollToItem(0,0);
		  m_skillScroll.PositionItems();
		  
		  // The skill submenu is laid out and hidden only when the list is built, not on every
		  // call.
		  InitSkillSubmenu();
		  if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		  {
			  ScrollShopPanelAuto("ShowSkillSubmenu");
			  JoystickCtrl.Active.MiddleScrollIndex = 0;
			  JoystickCtrl.Active.prevButtonMiddle = (ButtonParams)JoystickCtrl.Active.scrollBG[0];
		  }
		}
	}
	
	void
	DelSkill()
	{
		// Destroying the collection re-arms InitSkill's null check, and the shared list is cleared
		// along with its page objects.
		Destroy(m_skillCollect);
		m_skillScroll = m_ShopPanel.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
		
		if (m_skillScroll) {
			m_skillScroll.ClearList (true);
		}
		
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup (JoystickCtrl.Active.scrollBG);
			JoystickCtrl.Active.ClearButtonGroup (JoystickCtrl.Active.topBG);
		}
 	}
	
	void
	UpdateSkillButton(string skillName, GameObject go)
	{	
		// Fills one skill entry; a missing prefab or Skill script leaves the entry untouched.
		GameObject  perfabObj = (GameObject)Actor.GetSkillPerfabObject(skillName);
		
		if (perfabObj) 
		{
			Skill skillScript = perfabObj.GetComponent<Skill> ();
			if (skillScript) 
			{
				int unlockLevel = skillScript.m_unlockLevel;
				
				bool locked = false;
				// Locked when the skill's unlock level is above the character's wave level, e.g.
				// unlock 6 against wave 5.
				if(unlockLevel > DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType))
				{
					locked = true;
				}
				
				int cLevel = DataCache.CurrentPlayerInfo.GetSkillLevel((int)skillScript.m_skillType,(int)UICharacterSelect.SelectCharacterType);
				
				int nextLevel = cLevel + 1;
				
				SkillData skillData = DataTables.GetSkillData((int)skillScript.m_skillType, cLevel);
				
				SkillData skillNextData = DataTables.GetSkillData((int)skillScript.m_skillType, nextLevel);
				
				PackedSprite itemIcon = go.transform.FindChild("ICON").GetComponent<PackedSprite>();
				
				EZScreenPlacement itemIconPosition = go.transform.FindChild("ICON").GetComponent<EZScreenPlacement>();
				
				PackedSprite itemIconSource = m_skillCollect.transform.FindChild(skillScript.UI_NAME).GetComponent<PackedSprite>();
				
				PackedSprite itemLockedUVs = m_skillCollect.transform.FindChild("Locked").GetComponent<PackedSprite>();
				
				UIButton itemButton = go.transform.FindChild("Button").GetComponent<UIButton>();
				
				itemButton.ButtonStrParam = skillName;
				
				SpriteText itemLockedFlag = go.transform.FindChild("TextUnlock").GetComponent<SpriteText>();
				
				SpriteText itemLockedFlagWave = go.transform.FindChild("TextWave").GetComponent<SpriteText>();
				
				SpriteText m1 = go.transform.FindChild("LV_TEXT").GetComponent<SpriteText>();
				
				SpriteText max = go.transform.FindChild("Button/MaxText").GetComponent<SpriteText>();
				
				SpriteText goldcost = go.transform.FindChild("Button/MoneyNumText").GetComponent<SpriteText>();
				
				SpriteText m2 = go.transform.FindChild("Button/UpgradeText").GetComponent<SpriteText>();
				
				PackedSprite arrow = go.transform.FindChild("Button/Arrow").GetComponent<PackedSprite>();
				
				PackedSprite iconmoney = go.transform.FindChild("Button/IconMoney").GetComponent<PackedSprite>();
				
				
				itemLockedFlag.Text = DataTables.GetTextDataByID(15, LanguageType);
				m1.Text = DataTables.GetTextDataByID(46, LanguageType) + cLevel.ToString ();
				max.Text = DataTables.GetTextDataByID(7, LanguageType);
				m2.Text = DataTables.GetTextDataByID(6, LanguageType);
				// The wave text is the text-table entry followed by a space and the unlock level,
				// so unlock level 8 ends in " 8".
				itemLockedFlagWave.Text = DataTables.GetTextDataByID(42, LanguageType) + " " + unlockLevel;
				
				itemLockedFlag.Text = DataTables.GetTextDataByID(43, LanguageType);
				
				SpriteText newText = go.transform.FindChild("New_Text").GetComponent<SpriteText>();
				newText.Text = DataTables.GetTextDataByID(44, LanguageType);

				bool isNew = false;
				
				// The entry counts as new when the player's new-skill list holds this skill type
				// as a short; a null list means not new.
				List<short> skillData2 = DataCache.CurrentPlayerInfo.GetNewSkill(UICharacterSelect.SelectCharacterType);
				
				if(skillData2 != null && skillData2.Contains((short)skillScript.m_skillType))
				{
					isNew = true;					
				}
				
				if (!locked) 
				{
					// Skills use a single coin icon and show m_upgrade_cost of the next level; a
					// null next level means max level.
					if (skillNextData != null) 
					{
						itemButton.controlIsEnabled = true;
						goldcost.Text = skillNextData.m_upgrade_cost.ToString();
						m2.SetHideForScroll(false);
						goldcost.SetHideForScroll(false);
						iconmoney.SetHideForScroll(false);
						arrow.SetHideForScroll(false);
						max.SetHideForScroll(true);
					} 
					else
					{
						itemButton.controlIsEnabled = true;
						max.SetHideForScroll(false);
						m2.SetHideForScroll(true);
						goldcost.SetHideForScroll(true);
						iconmoney.SetHideForScroll(true);
						arrow.SetHideForScroll(true);
					}
					
					if(isNew)
					{
						newText.SetHideForScroll(false);
					}else
					{
						newText.SetHideForScroll(true);
					}
					
					m1.SetHideForScroll(false);
					itemLockedFlag.SetHideForScroll(true);
					itemLockedFlagWave.SetHideForScroll(true);
					

					itemIcon.SetUVs(itemIconSource.GetUVs());
				} else 
				{
					// Locked skills hide and disable the button, hide the level and cost, show
					// both lock texts and swap in the "Locked" icon UVs.
					itemButton.controlIsEnabled=false;
					itemButton.SetHideForScroll(true);
					m1.SetHideForScroll(true);
					m2.SetHideForScroll(true);
					goldcost.SetHideForScroll(true);
					iconmoney.SetHideForScroll(true);
					arrow.SetHideForScroll(true);
					max.SetHideForScroll(true);
					itemLockedFlag.SetHideForScroll(false);
					itemLockedFlagWave.SetHideForScroll(false);

					itemIcon.SetUVs(itemLockedUVs.GetUVs());
					newText.SetHideForScroll(true);
					
				}
			}
		}
	}

}
