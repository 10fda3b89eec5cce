/*
 * Builds the shop's turret (facilities), outfit and weapon lists as paged scroll lists and tears
 * them down again. Each Init method loads its icon collection prefab once, splits its items into
 * pages of CountMaxContainItemNum rows through CreateItemObject, and fills each row from player
 * data and DataTables. It then rescales each row button's BoxCollider to the screen height and
 * adds the page to the ScrollList under m_ShopPanel, which all three panels share. The outfit and
 * weapon init methods call ClearList before filling, while InitFacilities does not, so
 * DelFacilities is what empties the list for turrets. When JoystickCtrl is on, each Init gives
 * gamepad focus to the first row, and ScrollButtonListPanelAuto rebuilds the left menu's button
 * group.
 */
using UnityEngine;
using System.Collections.Generic;
using StriveEnums;

public partial class UIShop : MonoBehaviour
{
	// ----------------------------FACILITIES----------------------//
	private void InitFacilities()
	{
		// Reset to false here and only ever set back to true, by UpdateFacilitiesButton for any
		// unlocked row or by CheckFacilitiesUnlock, so one unlocked turret marks the whole
		// category as unlocked.
		isFacilitiesUnlock = false;
		m_facilitiesScroll = m_ShopPanel.transform.FindChild("ScrollList").GetComponent<UIScrollList>();

		// The icon collection is created only once and kept until DelFacilities destroys it. After
		// that, Unity's null comparison reports the destroyed object as null, so the next
		// InitFacilities loads it again.
		if (m_facilitiesIconCollect == null)
		{
			var resourcePrefab = Resources.Load("UI/SHOP/Icon_Turrets") as GameObject;
			m_facilitiesIconCollect = Instantiate(resourcePrefab) as GameObject;
			
			// Hide all the icons
			m_facilitiesIconCollect.SetActiveRecursively(false);
		}

		// Start is called directly here, and FacilitiesManager.Active is read only after it has
		// run.
		FacilitiesManager facilitiesManger = m_facilitiesManger.GetComponent<FacilitiesManager> ();
		facilitiesManger.Start ();
		if (FacilitiesManager.Active != null)
		{
			var resourcePrefab = Resources.Load("UI/SHOP/Item_Turret") as GameObject;
			// One fewer row than the FacilityType count is listed, while prefab lookups below
			// begin at index 1.
			int containCount = (int)Global.FacilityType.Count - 1;
			int totalCount = containCount;
			GameObject scrollList = null;
			List<GameObject> itemObjectList = null;

			// Number of pages is the ceiling of rows divided by rows per page: with 7 rows and 3
			// per page, 7 / 3 gives 2, the remainder of 1 adds one more, so 3 pages.
			var itemContainCount = CountMaxContainItemNum();
			var onScrollCount = ( int )(containCount / itemContainCount );
			if( containCount % ( int )itemContainCount != 0 ) onScrollCount ++;
			var index = 0;

			//小於等於該值會停下來
			for ( var i = 0; i < onScrollCount; i++)
			{
				// scrollList and itemObjectList are replaced with a fresh page and its row
				// objects, and totalCount is passed by ref so the helper can change how many rows
				// remain.
				CreateItemObject( ref scrollList , ref itemObjectList , resourcePrefab , ref totalCount , itemContainCount );
			
				for( var j = 0; j < itemObjectList.Count ; j++ )
				{
					// index runs across all pages and advances with every row, so rows keep
					// mapping to consecutive facility numbers starting at 1.
					GameObject game = FacilitiesManager.Active.GetFacilitiesPerfab(index + 1);

					if( game )
					{
						FacilitiesBase Scripte = game.GetComponent<FacilitiesBase>();
						if( Scripte )
						{
							// Fills the row's texts, icon, lock look and ButtonParam, which the
							// int overload later uses to find this row again.
							UpdateFacilitiesButton( Scripte , itemObjectList[j] );
						}

						GameObject gameBtn = itemObjectList[j].transform.FindChild("Button").gameObject;
						BoxCollider boxCollider = gameBtn.GetComponent<BoxCollider>();
						if (boxCollider != null)
						{
							// Collider scale depends on the screen height. At a height of 720 the
							// factor is 640 / 720, about 0.89. At a height of 1080 it is 800 /
							// 1080, about 0.74. At exactly 640 or 800 the size stays the same.
							if( Screen.height <= 800 )
							{
								boxCollider.size = new Vector3(boxCollider.size.x * 640 / Screen.height ,
															   boxCollider.size.y * 640 / Screen.height ,
															   boxCollider.size.z );
							}
							else
							{
								boxCollider.size = new Vector3(boxCollider.size.x * 800 / Screen.height ,
															   boxCollider.size.y * 800 / Screen.height ,
															   boxCollider.size.z );
							}
						}
					}

					index++;
				}
				// The whole page, not each row, becomes one scroll list item.
				m_facilitiesScroll.AddItem( scrollList );
			}
			
			m_facilitiesScroll.RepositionItems();
			m_facilitiesScroll.ScrollToItem(0, 0);
		}

		// Sub menu is set up and then hidden until a turret row is chosen.
		InitSubMenuBlackH (m_facilitiesSubMenu , 0.34f);
		m_facilitiesSubMenu.SetActiveRecursively(false);

		// Controller or Mouse mode
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn == true )
		{
			// Right UI panel must scroll through element, then goes back to mid panel
			ScrollShopPanelAuto("ShowFacilitiesSubmenu");

			// Button item index 0
			JoystickCtrl.Active.MiddleScrollIndex = 0;
			// With no registered scroll buttons, the previous middle button is cleared rather than
			// indexing an empty group.
			if(JoystickCtrl.Active.scrollBG.Count > 0)
				JoystickCtrl.Active.prevButtonMiddle = JoystickCtrl.Active.scrollBG[0] as ButtonParams;
			else
				JoystickCtrl.Active.prevButtonMiddle = null;
		}
	}

	/// <summary>
	/// Undoes InitFacilities: destroys the instantiated icon collection, empties the shared scroll
	/// list and clears the scroll and top gamepad button groups.
	/// </summary>
	void DelFacilities()
	{
		Destroy(m_facilitiesIconCollect);

		if(m_facilitiesScroll)
		{
			// ClearList is called with true on the shared list.
			m_facilitiesScroll.ClearList(true);
		}

		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn == true )
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.scrollBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.topBG);		
		}
	}

	/// <summary>
	/// Sets isFacilitiesUnlock once any non-Common facility's unlockLevel is at or below the wave
	/// reached by SelectCharacterType. It never sets it back to false.
	/// </summary>
	void CheckFacilitiesUnlock()
	{
		if( FacilitiesManager.Active )
		{
			for ( var i = 0; i < (int)Global.FacilityType.Count; i++)
			{
				// 跳過公用設施
				if ( i == ( int )Global.FacilityType.Common )
				{
					// Common is skipped, so it never counts toward unlocking the category.
					continue;
				}

				GameObject game = FacilitiesManager.Active.GetFacilitiesPerfab(i);
				if( game )
				{
					FacilitiesBase Scripte = game.GetComponent<FacilitiesBase>();
					if( Scripte )
					{
						int num = Scripte.unlockLevel;
						int currentNum = DataCache.CurrentPlayerInfo.GetWaveLevel( ( int )SelectCharacterType );
						
						// Example: a wave level of 5 against an unlockLevel of 5 unlocks, and the
						// loop stops at the first such facility.
						if ( currentNum >= num )
						{
							isFacilitiesUnlock = true;
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets up one turret row. It shows either the locked look (dimmed button, lock icon, wave
	/// requirement) or the unlocked look (facility icon, level, and cost or max). It does nothing
	/// if either argument is null.
	/// </summary>
	void UpdateFacilitiesButton( FacilitiesBase Scripte , GameObject facilitiesButton )
	{
		if( Scripte == null || facilitiesButton == null ) return;

		bool isFacilitiesLock = true;
		// Lock state comes from the wave level of UICharacterSelect.SelectCharacterType compared
		// with the prefab's unlockLevel. For example, an unlockLevel of 5 and a wave level of 3
		// leave the row locked.
		int currentNum = DataCache.CurrentPlayerInfo.GetWaveLevel( ( int )UICharacterSelect.SelectCharacterType );

		// 確認該設施是否達到解鎖等級
		int facilitiesType = (int)Scripte.m_type;
		if ( currentNum >= Scripte.unlockLevel )
		{
			isFacilitiesLock = false;
		}
		
		// 取得 button scrip
		UIButton facilitiesButtonScrip = facilitiesButton.transform.FindChild("Button").GetComponent<UIButton>();
		// Storing the facility type on the button lets UpdateFacilitiesButton(int) and click
		// handlers tell rows apart.
		facilitiesButtonScrip.ButtonParam = facilitiesType ;

		// 取得 設施 icon
		PackedSprite iconSprite = facilitiesButton.transform.FindChild("ICON").GetComponent<PackedSprite>();
		PackedSprite moneyIcon = facilitiesButton.transform.FindChild("Button/IconMoney").GetComponent<PackedSprite>();
		PackedSprite arrow = facilitiesButton.transform.FindChild("Button/Arrow").GetComponent<PackedSprite>();
		EZScreenPlacement moneyPlacement = moneyIcon.GetComponent<EZScreenPlacement>();

		// 取得 設施 level 訊息
		SpriteText lvText = facilitiesButton.transform.FindChild("LV_TEXT").GetComponent<SpriteText>();
		SpriteText maxText = facilitiesButton.transform.FindChild("Button/MaxText").GetComponent<SpriteText>();
		SpriteText upgradeText = facilitiesButton.transform.FindChild("Button/UpgradeText").GetComponent<SpriteText>();
		SpriteText moneyText = facilitiesButton.transform.FindChild("Button/MoneyNumText").GetComponent<SpriteText>();
		SpriteText waveText = facilitiesButton.transform.FindChild("TextWave").GetComponent<SpriteText>();
		SpriteText unlockText = facilitiesButton.transform.FindChild("TextUnlock").GetComponent<SpriteText>();
		SpriteText newText = facilitiesButton.transform.FindChild("New_Text").GetComponent<SpriteText>();

		// 設定 UI text
		newText.Text = DataTables.GetTextDataByID(44 , LanguageType);
		// Wave label text is followed by a space and the facility's unlockLevel.
		waveText.Text = DataTables.GetTextDataByID(42 , LanguageType)+ " " + Scripte.unlockLevel;
		unlockText.Text = DataTables.GetTextDataByID(43 , LanguageType);

		// 是否是新解鎖設施
		List<short> newFacilityList = DataCache.CurrentPlayerInfo.GetNewFacilities(UICharacterSelect.SelectCharacterType) ;
		bool isFacilityNew = false;
		// The row counts as new only if the player's new-facility list for this character contains
		// its type. A null list means nothing is new.
		if( newFacilityList != null && newFacilityList.Contains((short)Scripte.m_type ))
		{
			isFacilityNew = true;
		}

		if ( isFacilitiesLock ) // 該設施沒有達到解鎖等級
		{
			//UI 呈現
			Color currentColor = facilitiesButtonScrip.Color;
			// Half alpha dims the locked button while keeping its original tint.
			currentColor.a = 0.5f;
			facilitiesButtonScrip.SetColor( currentColor );

			// Locked rows take their icon UVs from the "Unlock" sprite in the hidden icon
			// collection, not from the facility's own icon.
			iconSprite.SetUVs( m_facilitiesIconCollect.transform.FindChild( "Unlock" ).GetComponent<PackedSprite>().GetUVs() );

			// Each locked-row label gets IsNeedAlwayHide set before Hide, so level, cost, upgrade,
			// max and money icon all stay hidden.
			lvText.IsNeedAlwayHide = true;
			lvText.Hide( true );

			moneyText.IsNeedAlwayHide = true;
			moneyText.Hide( true );

			upgradeText.IsNeedAlwayHide = true;
			upgradeText.Hide( true );

			maxText.IsNeedAlwayHide = true;
			maxText.Hide( true );

			moneyIcon.IsNeedAlwayHide = true;
			moneyIcon.Hide( true );

			facilitiesButtonScrip.SetHideForScroll(true);		//don't repostion
			unlockText.SetHideForScroll(false);

			//New 不動
			newText.SetHideForScroll(true);
			arrow.SetHideForScroll(true);
		}
		else
		{
			if (isFacilityNew)
			{
				newText.SetHideForScroll(false);
			}
			else
			{
				newText.SetHideForScroll(true);
			}

			// One unlocked row is enough to mark the facilities category as unlocked.
			isFacilitiesUnlock = true;
			//UI 呈現
			iconSprite.SetUVs( m_facilitiesIconCollect.transform.FindChild( Scripte.iconName ).GetComponent<PackedSprite>().GetUVs() );

			waveText.IsNeedAlwayHide = true;
			waveText.Hide( true );

			unlockText.SetHideForScroll(true);		//don't repostion
			facilitiesButtonScrip.SetHideForScroll(false);

			arrow.SetHideForScroll(false);
		}
		
		// 查詢 設施玩家等級 更新 LV
		int currentFacilitiesLv = DataCache.CurrentPlayerInfo.GetFacilitiesLevel( facilitiesType , ( int )UICharacterSelect.SelectCharacterType );
		// Current and next level data come from the same table. If the next level has no entry,
		// the current level is treated as the maximum.
		FacilitiesData facilitiesDataCation = DataTables.GetFacilitiesData( facilitiesType , currentFacilitiesLv );
		FacilitiesData facilitiesDataNextLevel = DataTables.GetFacilitiesData( facilitiesType , currentFacilitiesLv + 1);

		// Set text
		lvText.Text = DataTables.GetTextDataByID( 46 , LanguageType ) + currentFacilitiesLv.ToString();
		// Max and upgrade labels are always given text, and the branch below decides which stays
		// visible.
		maxText.Text = DataTables.GetTextDataByID( 7 , LanguageType );
		upgradeText.Text = DataTables.GetTextDataByID( 6 , LanguageType );
		
		// If there is no data for the current level, none of the cost or max labels below are
		// changed.
		if( facilitiesDataCation != null )
		{
			// 還沒到最高級
			if( facilitiesDataNextLevel != null )
			{
				// Cost shown is the upgrade cost of the next level, not the current one.
				moneyText.Text = facilitiesDataNextLevel.m_upgradeCost.ToString();
				maxText.IsNeedAlwayHide = true;
				maxText.Hide( true );
			}
			else
			{
				// At max level, upgrade text, cost and money icon are hidden and the max label is
				// shown instead.
				upgradeText.IsNeedAlwayHide = true;
				upgradeText.Hide( true );
				moneyText.IsNeedAlwayHide = true;
				moneyText.Hide( true );
				moneyIcon.IsNeedAlwayHide = true;
				moneyIcon.Hide( true );
				maxText.SetHideForScroll(false);		//don't repostion

				arrow.SetHideForScroll(true);
			}
		}
	}

	/// <summary>
	/// Refreshes the level and cost of rows already in the list whose button ButtonParam equals the
	/// given facility type. It is meant for use after a level change without rebuilding the list.
	/// </summary>
	void UpdateFacilitiesButton( int type )
	{
		// Each scroll item checked here is a page added by InitFacilities, whose children are its rows.
		for(int i = 0; i < m_facilitiesScroll.Count; i++)
		{
			IUIListObject obj = m_facilitiesScroll.GetItem(i);
			if( obj != null )
			{
				for(int j = 0; j < obj.gameObject.transform.GetChildCount(); j++)
				{
					GameObject facilitiesButton = obj.gameObject.transform.GetChild(j).gameObject;
					UIButton button = facilitiesButton.transform.FindChild("Button").GetComponent<UIButton>();
					if( button != null && button.ButtonParam == type )
					{
						// 取得 設施 icon
						PackedSprite moneyIcon = facilitiesButton.transform.FindChild("MoneyIcon").GetComponent<PackedSprite>();
						EZScreenPlacement moneyPlacement = moneyIcon.GetComponent<EZScreenPlacement>();
					
						// 取得 設施 level 訊息
						SpriteText lvText = facilitiesButton.transform.FindChild("LV_TEXT").GetComponent<SpriteText>();
						SpriteText MaxText = facilitiesButton.transform.FindChild("MaxText").GetComponent<SpriteText>();
						SpriteText upgradeText = facilitiesButton.transform.FindChild("UpGradeText").GetComponent<SpriteText>();
						SpriteText moneyText = facilitiesButton.transform.FindChild("MoneyText").GetComponent<SpriteText>();
					
						// 查詢 設施玩家等級 更新 LV
						int currentFacilitiesLv = DataCache.CurrentPlayerInfo.GetFacilitiesLevel( type , ( int )UICharacterSelect.SelectCharacterType );
						FacilitiesData facilitiesDataCation = DataTables.GetFacilitiesData( type , currentFacilitiesLv );
						FacilitiesData facilitiesDataNextLevel = DataTables.GetFacilitiesData( type , currentFacilitiesLv + 1);
						lvText.Text = DataTables.GetTextDataByID( 46 , LanguageType ) + currentFacilitiesLv.ToString();
					
						if( facilitiesDataCation != null )
						{
							// 還沒到最高級
							if( facilitiesDataNextLevel != null )
							{
								moneyText.Text = facilitiesDataNextLevel.m_upgradeCost.ToString();
								// Money icon is moved left by half the rendered width of the cost
								// text. For example, a width of 40 moves it by -20.
								int ScreenWidth =  (int)moneyText.GetScreenWidth( moneyText.Text );
								moneyPlacement.PositionOnScreen(-ScreenWidth/2 , 0 , 0 );
							
								MaxText.IsNeedAlwayHide = true;
								MaxText.Hide( true );
							}
							else
							{
								upgradeText.IsNeedAlwayHide = true;
								upgradeText.Hide( true );
								moneyText.IsNeedAlwayHide = true;
								moneyText.Hide( true );
								moneyIcon.IsNeedAlwayHide = true;
								moneyIcon.Hide( true );
							
								// In contrast with the row builder, the max label's always-hide flag
								// is cleared here so Hide(false) can show it.
								MaxText.IsNeedAlwayHide = false;
								MaxText.Hide( false );
							}
						}
					}
				}
				// Positions are recomputed after every non-null item, whether or not it matched.
				m_facilitiesScroll.RepositionItems();
			}
		}
	}

	// ----------------------------OUTFITS----------------------//
	/** 
	 * Init panel function for helmets, Hazmat suits, Chest Tops and Obj Misc 
	 * The current equipment the player has is highlighted, and available equipment
	 * has a price. Items are stored in a list, each element
	 * standing for an armor, having the name of an equipment (e.g H_A_GS_03)
	 */
	private void InitOutfits()
	{
		// UpdateOutfitSubMenuChange runs first, before the list is cleared and rebuilt.
		UpdateOutfitSubMenuChange();

		// 更新列表
		m_outfitsScroll = m_ShopPanel.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
		m_outfitsScroll.ClearList(true);
		GameObject resourcePrefab = null;

		// CharacterCollect script references equipement prefabs
		if(m_outfitsCollect == null)
		{
			// Icon collection and icon game object are loaded per character type: Explode uses the
			// exploder prefabs and every other type uses the gunner prefabs.
			if(SelectCharacterType == Global.CharIndex.Explode)
			{
				resourcePrefab = Resources.Load("UI/SHOP/Icon_ExploderOutfits") as GameObject;
				m_outfitsCollect = Instantiate(resourcePrefab) as GameObject;

				if(m_outfitsIconGameobject == null)
				{
					resourcePrefab = Resources.Load("UI/SHOP/Gameobject_Icon_Exploder_Outfit") as GameObject;
					m_outfitsIconGameobject = Instantiate(resourcePrefab) as GameObject;
				}
				
			}
			else
			{
				resourcePrefab = Resources.Load("UI/SHOP/Icon_GunnerOutfits") as GameObject;
				m_outfitsCollect = Instantiate(resourcePrefab) as GameObject;

				if(m_outfitsIconGameobject == null)
				{
					resourcePrefab = Resources.Load("UI/SHOP/Gameobject_Icon_Gunner_Outfit") as GameObject;
					m_outfitsIconGameobject = Instantiate(resourcePrefab) as GameObject;
				}
				
			}
		}

		List<string> itemslist = new List<string>();
		// The second index of m_stringArmor picks the slot: 0 for hat, 1 for torso, 2 for pants.
		List<string> pants = DataCache.m_stringArmor[(int)SelectCharacterType , 2];
		List<string> Hat = DataCache.m_stringArmor[(int)SelectCharacterType , 0];
		List<string> torso = DataCache.m_stringArmor[(int)SelectCharacterType , 1];

		// Any select type other than the three outfit slots falls back to the hat list.
		switch(m_SelectEquipType)
		{
		case SelectEquipType.Outfits_Hat:
			itemslist = Hat;
			break;
		case SelectEquipType.Outfits_Pants:
			itemslist = pants;
			break;
		case SelectEquipType.Outfits_Torso:
			itemslist = torso;
		break;
		default:
			itemslist = Hat;
			break;
		}

		InitOutfitsList(itemslist , m_outfitsScroll);

		// black background and back button are hidden
		m_outfitesSubmenu.SetActiveRecursively(false);
		// Collection is deactivated only after the list is built, since InitOutfitsList passes it
		// to UpdateEquipButton for each row.
		m_outfitsCollect.SetActiveRecursively(false);

		// Controller or Mouse mode
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn == true )
		{
			// Right UI panel must scroll through element, then goes back to mid panel
			ScrollShopPanelAuto("TapOutfitsItem");
			
			//Button item index 0
			JoystickCtrl.Active.MiddleScrollIndex = 0;
			// Focus goes to scrollBG[0] as the first middle-panel button.
			JoystickCtrl.Active.prevButtonMiddle = JoystickCtrl.Active.scrollBG[0] as ButtonParams;
		}
	}

	/// <summary>
	/// Builds paged rows for the given outfit names into UIList and stores each name on its button
	/// as ButtonStrParam. It returns early if either argument is null.
	/// </summary>
	void InitOutfitsList( List<string> outfitslist , UIScrollList UIList)
	{
		if( outfitslist == null || UIList == null )	return;

		GameObject resourcePrefab = null;
		if(SelectCharacterType == Global.CharIndex.Explode)
		{
			resourcePrefab = Resources.Load("UI/SHOP/Item_ExploderOutfit") as GameObject;
		}
		else
		{
			resourcePrefab = Resources.Load("UI/SHOP/Item_GunnerOutfit") as GameObject;
		}

		// totalCount starts at the number of outfit names and is handed by ref to CreateItemObject
		// for each page.
		int totalCount = outfitslist.Count;
		GameObject scrollList = null;
		List<GameObject> itemObjectList = null;
		
		var itemContainCount = CountMaxContainItemNum();
		// Page count is rounded up: with 10 names and 4 per page there are 2 full pages, and the
		// remainder of 2 adds a third.
		var onScrollCount = ( int )(outfitslist.Count / itemContainCount );
		if( outfitslist.Count % ( int )itemContainCount != 0 ) onScrollCount ++;
		var index = 0;
		
		//小於等於該值會停下來
		for ( var i = 0; i < onScrollCount; i++)
		{
			CreateItemObject( ref scrollList , ref itemObjectList , resourcePrefab , ref totalCount , itemContainCount );
		
			for( var j = 0; j < itemObjectList.Count ; j++ )
			{
				// index walks the name list across pages and advances for every row, whether or
				// not a prefab is found.
				string equipName = outfitslist[index];
				// Equipment type is derived from the name itself through GetEquipTypeWithName.
				GameObject equipMeta = Actor.GetEquipPerfabObject( equipName, GetEquipTypeWithName(equipName), SelectCharacterType);
		
				if( equipMeta )
				{
					Equipment equipment = equipMeta.GetComponent<Equipment>();
					
					if( equipment )
					{
						// ButtonStrParam carries the equipment name so a tap on the row can
						// identify the outfit.
						itemObjectList[j].transform.FindChild("Button").GetComponent<UIButton>().ButtonStrParam = equipName;
						UpdateEquipButton(itemObjectList[j] , equipment , equipName, 
							              GetEquipTypeWithName(equipName) , m_outfitsCollect );
					}
				}

				// 有時候螢幕解析度超過 1024 時需要對 UI 等比例縮放 所以必須要修正 BoxColider 大小
				GameObject gameBtn = itemObjectList[j].transform.FindChild("Button").gameObject;
				BoxCollider boxCollider = gameBtn.GetComponent<BoxCollider>();
				if (boxCollider != null)
				{
					// Uses the same height-based collider scaling as the other lists: 640 / height
					// up to 800 pixels, and 800 / height above that.
					if( Screen.height <= 800 )
					{
						boxCollider.size = new Vector3(boxCollider.size.x * 640 / Screen.height ,
													   boxCollider.size.y * 640 / Screen.height ,
													   boxCollider.size.z );
					}
					else
					{
						boxCollider.size = new Vector3(boxCollider.size.x * 800 / Screen.height ,
													   boxCollider.size.y * 800 / Screen.height ,
													   boxCollider.size.z );
					}
				}
		
				index++;
			}
			UIList.AddItem(scrollList);
		}

		// Scrolls back to the first item, then positions the items.
		UIList.ScrollToItem(0, 0);
		UIList.PositionItems();
	}

	/// <summary>
	/// Undoes InitOutfits: both instantiated outfit objects are destroyed, so the null checks in
	/// InitOutfits load them again next time.
	/// </summary>
	void DelOutfits()
	{
		// Destroying components that have been instantiated is very important
		Destroy(m_outfitsCollect);
		Destroy(m_outfitsIconGameobject);

		if(m_outfitsScroll)
		{
			m_outfitsScroll.ClearList(true);
		}

		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn == true )
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.scrollBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.topBG);		
		}
	}

	// ------------------------WEAPON--------------------------------//
	/** 
	 * Init weapon UI button game objects in the bottom right panel. The weapon each character
	 * can have are stored in a list, each element standing for a weapon, having the name
	 * of an equipment (e.g W_GS_A_WPN_01) 
	 */
	private void InitWeaponPanel()
	{
		// Default model preview (Panel Weapon)
		string currentWeaponName = DataCache.CurrentPlayerInfo.GetCurrentWeapon(SelectCharacterType);

		// Selected weapon slot follows the current weapon's name: a null name or one containing
		// "_A_" means Weapon_A, and anything else means Weapon_B.
		if(currentWeaponName == null || currentWeaponName.Contains("_A_") )
			m_SelectEquipType = SelectEquipType.Weapon_A;
		else
			m_SelectEquipType = SelectEquipType.Weapon_B;

		GameObject resourcePrefab = null;
		// Weapon icon collection is loaded once per character type: Explode or the gunner prefab.
		if(m_weaponCollect == null)
		{
			if(SelectCharacterType == Global.CharIndex.Explode)
			{
				resourcePrefab = Resources.Load("UI/SHOP/Icon_ExploderWeapon") as GameObject;
				m_weaponCollect = Instantiate(resourcePrefab) as GameObject;
			}
			else
			{
				resourcePrefab = Resources.Load("UI/SHOP/Icon_GunerWeapon") as GameObject;
				m_weaponCollect = Instantiate(resourcePrefab) as GameObject;
			}
		}

		// Initialisation of other game objects variables
		m_weaponScroll = m_ShopPanel.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
		m_weaponScroll.ClearList(true);

		// List of weapons the player can equip, in DataCache
		List<string> weaponlist = DataCache.m_stringWeapon[(int)SelectCharacterType];

		// Bottom right panel modifications when weapon are equipped with components (attack,etc)
		SpriteText weaponPanelTextSystem = m_WeaponPanel.transform.FindChild("ButtonSystem/TextSystem").GetComponent<SpriteText>();
		UIButton modifierPanelTextCost = m_WeaponPanel.transform.FindChild("ButtonLevelUp").GetComponent<UIButton>();
		m_weaponLevelText = m_WeaponPanel.transform.FindChild("LevelText").GetComponent<SpriteText>();
		m_weaponAtkText = m_WeaponPanel.transform.FindChild("NumberATK").GetComponent<SpriteText>();
		m_weaponArrow = modifierPanelTextCost.transform.FindChild("Arrow").GetComponent<PackedSprite>();
		m_weaponIconMoney = modifierPanelTextCost.transform.FindChild("IconMoney").GetComponent<PackedSprite>();
		m_weaponMaxText = modifierPanelTextCost.transform.FindChild("MaxText").GetComponent<SpriteText>();
		m_weaponMoneyText = modifierPanelTextCost.transform.FindChild("MoneyNumText").GetComponent<SpriteText>();
		m_weaponUpgradText = modifierPanelTextCost.transform.FindChild("UpgradeText").GetComponent<SpriteText>();
		
		// Set this text with appropriate language
		m_weaponMaxText.Text = DataTables.GetTextDataByID(7,LanguageType);

		// Both weapon levels and attack values are read, though only the selected slot's values
		// are shown.
		int weapon1level = DataCache.CurrentPlayerInfo.GetWeaponLevel(SelectCharacterType, Global.WeaponType.Weapon_1);
		int weapon2level = DataCache.CurrentPlayerInfo.GetWeaponLevel(SelectCharacterType, Global.WeaponType.Weapon_2);
		int weapon1AtkPow = (int)DataTables.GetWeaponData(SelectCharacterType, Global.WeaponType.Weapon_1, weapon1level ).m_atkPow;
		int weapon2AtkPow = (int)DataTables.GetWeaponData(SelectCharacterType, Global.WeaponType.Weapon_2, weapon2level ).m_atkPow;

		//加上角色本身的 Gun Buff
		weapon1AtkPow += GetCharacterWeaponAtk(Global.WeaponType.Weapon_1);
		// GetCharacterWeaponAtk is added to each weapon's table attack value before any component
		// bonus.
		weapon2AtkPow += GetCharacterWeaponAtk(Global.WeaponType.Weapon_2);

		// Gameobject prefab component
		string componentName = DataCache.CurrentPlayerInfo.GetCurrentWeapon(SelectCharacterType);
		// Component is looked up for the current weapon, and its bonus is applied only to the
		// selected slot.
		string currentComponentName = DataCache.CurrentPlayerInfo.GetWeaponComponentName(SelectCharacterType, componentName );

		// modified atk pow according to component data
		if( !string.IsNullOrEmpty(currentComponentName) ){
			GameObject componentPrefab = Actor.GetComponentPerfabObject( currentComponentName );
			if( componentPrefab ){
				EquipComponent component = componentPrefab.GetComponent < EquipComponent > ();

				if( component ){
					int currentLevel = DataCache.CurrentPlayerInfo.GetComponentLevel( ( int )component.m_componentType , ( int )SelectCharacterType );
					ComponentData componentData = DataTables.GetComponentData( ( int )component.m_componentType, currentLevel );

					// Percentage is applied before the flat value. Example: base 100 plus a buff
					// of 20 gives 120. A 10 percent bonus gives 120 * 110 / 100 = 132, and a flat
					// value of 5 then gives 137. The result is truncated to int.
					if( componentData.m_atkPercent > 0 )
					{
						if( m_SelectEquipType == SelectEquipType.Weapon_A )
						{
							weapon1AtkPow = (int)(weapon1AtkPow * (componentData.m_atkPercent + 100) / 100.0f);
						}
						else
						{
							weapon2AtkPow = (int)(weapon2AtkPow * (componentData.m_atkPercent + 100) / 100.0f);
						}
					}

					if( componentData.m_atkValue > 0 )
					{
						if( m_SelectEquipType == SelectEquipType.Weapon_A )
						{					
							weapon1AtkPow += (int)componentData.m_atkValue;
						}
						else
						{
							weapon2AtkPow += (int)componentData.m_atkValue;
						}
					}
				}
			}
		}

		// Update the content of the bottom right panel according to which weapon (A or B) is being previewed
		WeaponData UpgradeWeaponData = null;

		if( m_SelectEquipType == SelectEquipType.Weapon_A ){

			// Upgrade data is looked up at the selected weapon's level plus one, and null means it
			// is at max level.
			UpgradeWeaponData = DataTables.GetWeaponData( SelectCharacterType, Global.WeaponType.Weapon_1, weapon1level + 1 );
			// use the translated letters A/B when this language is arabic
			weaponPanelTextSystem.Text = "A";
			// The slot letter is a literal "A" or "B" except in Arabic, where it comes from the
			// text table.
			if (LanguageType == TextDataEnum.ARABIC)
			{
				weaponPanelTextSystem.Text = DataTables.GetTextDataByID(251, LanguageType);
			}
			m_weaponLevelText.Text = DataTables.GetTextDataByID(46,LanguageType) + weapon1level.ToString();// Lv.X
			m_weaponAtkText.Text = weapon1AtkPow.ToString();

		}else{
			UpgradeWeaponData = DataTables.GetWeaponData( SelectCharacterType, Global.WeaponType.Weapon_2, weapon2level + 1 );
			//只有阿拉伯語 A / B 不一樣
			weaponPanelTextSystem.Text = "B";
			if (LanguageType == TextDataEnum.ARABIC)
			{
				weaponPanelTextSystem.Text = DataTables.GetTextDataByID(252, LanguageType);
			}
			m_weaponLevelText.Text = DataTables.GetTextDataByID(46,LanguageType) + weapon2level.ToString();// Lv.X
			m_weaponAtkText.Text = weapon2AtkPow.ToString();
		}

		// Next upgrade
		if(UpgradeWeaponData != null)
		{
			// Cost shown is that of the next level, as with turrets.
			m_weaponMoneyText.Text = UpgradeWeaponData.m_cost.ToString();
			m_weaponUpgradText.Text = DataTables.GetTextDataByID(6,LanguageType); // Upgrade
			
			m_weaponArrow.Hide( false );
			m_weaponIconMoney.Hide( false );
			
			m_weaponMaxText.Hide( true ); // MAX
			m_weaponMoneyText.Hide( false ); // Money sprite
			m_weaponUpgradText.Hide( false );// UPGRADE
		}
		else // max level reached
		{
			// At max level, only the max label stays visible. Arrow, money icon, cost and upgrade
			// text are hidden.
			m_weaponMaxText.Text = DataTables.GetTextDataByID(7,LanguageType); // MAX
			
			m_weaponArrow.Hide( true );
			m_weaponIconMoney.Hide( true );

			m_weaponMaxText.Hide( false ); // MAX
			m_weaponMoneyText.Hide( true ); // Money sprite
			m_weaponUpgradText.Hide( true );// Upgrade
		}

		int selectWeaponChecked = 0;
		int btnIndex = 0;

		if(SelectCharacterType == Global.CharIndex.Explode)
		{
			// Row prefab is chosen by character type, in the same way as the icon collection.
			resourcePrefab = Resources.Load("UI/SHOP/Item_ExploderWeapon") as GameObject;
		}
		else
		{
			resourcePrefab = Resources.Load("UI/SHOP/Item_GunnerWeapon") as GameObject;
		}

		// Update weapon list in scroll list
		List<string> weapontemplist = new List<string>();
		int weaponOnListCount = 0;
		for(int i =0 ; i < weaponlist.Count ; i++)
		{
			string tempweaponName = weaponlist[i];
			// Names for the other slot are filtered out: Weapon_A drops names containing "_B_" and
			// Weapon_B drops names containing "_A_". Names with neither pattern stay in both
			// lists.
			if( (m_SelectEquipType == SelectEquipType.Weapon_A && tempweaponName.Contains("_B_")) || 
			    (m_SelectEquipType == SelectEquipType.Weapon_B && tempweaponName.Contains("_A_")) ){
				continue;
			}
			weapontemplist.Add( tempweaponName );
			// weaponOnListCount ends equal to the filtered list's count and is passed by ref to
			// CreateItemObject.
			weaponOnListCount ++;
		}

		GameObject scrollList = null;
		List<GameObject> itemObjectList = null;

		var itemContainCount = CountMaxContainItemNum();
		// Pages are counted from the filtered list and rounded up in the same way as the other
		// panels.
		var onScrollCount = ( int )(weapontemplist.Count / itemContainCount );
		if( weapontemplist.Count % ( int )itemContainCount != 0 ) onScrollCount ++;
		var index = 0;

		//小於等於該值會停下來
		for ( var i = 0; i < onScrollCount; i++)
		{
			CreateItemObject( ref scrollList , ref itemObjectList , resourcePrefab , ref weaponOnListCount , itemContainCount );

			for( var j = 0; j < itemObjectList.Count ; j++ )
			{
				string equipName = weapontemplist[index];
				GameObject equipMeta = Actor.GetEquipPerfabObject(equipName, Actor.EquipEnum.Weapon, SelectCharacterType );

				if( equipMeta )
				{
					Equipment equipment = equipMeta.GetComponent<Equipment>();
					
					if( equipment )
					{
						PlayerInfo.EquipmentStatus status = DataCache.CurrentPlayerInfo.GetEquipStatus(equipName);

						// ButtonStrParam stores the weapon name for the row's tap handler.
						itemObjectList[j].transform.FindChild("Button").GetComponent<UIButton>().ButtonStrParam = equipName;
						UpdateEquipButton(itemObjectList[j] , equipment , equipName,
						                  Actor.EquipEnum.Weapon, m_weaponCollect);
					}
				}

				// 有時候螢幕解析度超過 1024 時需要對 UI 等比例縮放 所以必須要修正 BoxColider 大小
				GameObject gameBtn = itemObjectList[j].transform.FindChild("Button").gameObject;
				BoxCollider boxCollider = gameBtn.GetComponent<BoxCollider>();
				if (boxCollider != null)
				{
					// Same height-based collider scaling as the outfit and turret rows.
					if( Screen.height <= 800 )
					{
						boxCollider.size = new Vector3(boxCollider.size.x * 640 / Screen.height ,
													   boxCollider.size.y * 640 / Screen.height ,
													   boxCollider.size.z );
					}
					else
					{
						boxCollider.size = new Vector3(boxCollider.size.x * 800 / Screen.height ,
													   boxCollider.size.y * 800 / Screen.height ,
													   boxCollider.size.z );
					}
				}
				
				index++;
			}
			m_weaponScroll.AddItem(scrollList);
		}

		//update new collect
		m_weaponCollect.SetActiveRecursively(false);

		m_weaponScroll.ScrollToItem( 0 , 0 );
		m_weaponScroll.PositionItems();
		
		// Submenu is hidden
		m_weaponPrevieSubmenu.SetActiveRecursively(false);

		// Controller or Mouse mode
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn == true )
		{
			// Right UI panel must scroll through element, then goes back to mid panel
			ScrollShopPanelAuto("TapWeaponItem");
			
			//Button item index 0
			JoystickCtrl.Active.MiddleScrollIndex = 0;
			// Focus goes to scrollBG[0] as the first middle-panel button.
			JoystickCtrl.Active.prevButtonMiddle = JoystickCtrl.Active.scrollBG[0] as ButtonParams;
		}
	}

	// extention of scrollButtonListPanel
	public void ScrollButtonListPanelAuto()
	{
		// Rebuilds the left gamepad group from scratch each time, so earlier entries are cleared
		// first.
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn == true )
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.leftBG);
			
			UIScrollList scrollListEntries = m_buttonListGameObjct.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
			
			for (int i = 0; i < scrollListEntries.Count; i++)
			{
				GameObject EntryGameObject = scrollListEntries.GetItem( i ).gameObject;
				// Entries that are inactive in the hierarchy or lack a UIListItemContainer are not
				// added to the group.
				if( EntryGameObject && EntryGameObject.activeInHierarchy && EntryGameObject.GetComponent<UIListItemContainer>() != null )
				{
					// Each entry's GameObject name picks the handler name passed with its BG
					// child. Names that match none of these cases are left out.
					if( EntryGameObject.name == "Bank" )
					{
						JoystickCtrl.Active.AddToButtonGroup(EntryGameObject.transform.FindChild("BG").gameObject, "TapBank", null, JoystickCtrl.Active.leftBG);
					}	
					else if( EntryGameObject.name == "Weapon" )
					{
						JoystickCtrl.Active.AddToButtonGroup(EntryGameObject.transform.FindChild("BG").gameObject, "TapWeapon", null, JoystickCtrl.Active.leftBG);
					}
					else if( EntryGameObject.name == "Outfit" )
					{
						JoystickCtrl.Active.AddToButtonGroup(EntryGameObject.transform.FindChild("BG").gameObject, "TapOutFits", null , JoystickCtrl.Active.leftBG);
					}
					else if( EntryGameObject.name == "Component" )
					{
						JoystickCtrl.Active.AddToButtonGroup(EntryGameObject.transform.FindChild("BG").gameObject, "TapComponent", null, JoystickCtrl.Active.leftBG);
					}
					else if( EntryGameObject.name == "Skill" )
					{
						JoystickCtrl.Active.AddToButtonGroup(EntryGameObject.transform.FindChild("BG").gameObject, "TapSkill", null, JoystickCtrl.Active.leftBG);
					}
					else if( EntryGameObject.name == "Turret" ) 
					{
						JoystickCtrl.Active.AddToButtonGroup(EntryGameObject.transform.FindChild("BG").gameObject , "TapFacilites" , null , JoystickCtrl.Active.leftBG);
					}
				}
			}
			
			// Button order is set only after all entries have been added.
			JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.leftBG);	
		}
	}
}
