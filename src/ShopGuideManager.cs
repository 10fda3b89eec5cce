/*
 * Runs the shop's one-at-a-time guide dialogs. StartShopGuide checks the player's saved guide
 * flags, raises the UI's special check layer, hides the joystick arrow and ads, then builds or
 * reuses dialog and pointer objects for that step. Update waits m_actionTime, then shows a dismiss
 * hint and ends the step on a press or key. EndShopGuide tears down the step's objects and either
 * starts the next step in a chain or writes the finished flags. Index is the shared state:
 * ShopGuide_Invalid means no guide is showing.
 */
using UnityEngine;

public class ShopGuideManager : MonoBehaviour
{
	#region ShopGuideManager Variables
	/// <summary>
	/// Values double as indices into the player's m_shopGuideStatus array, so their order and
	/// numbers must match it.
	/// </summary>
	public enum ShopGuideIndex
	{
		ShopGuide_Invalid				= -1,
		ShopGuide_General				= 0,
		ShopGuide_Tabs					= 1,
		ShopGuide_CharacterUpgrade		= 2,
		ShopGuide_WeaponUpgrade			= 3,
		ShopGuide_WeaponSystem			= 4,
		ShopGuide_Bank					= 5,
		ShopGuide_Outfit				= 6,
		ShopGuide_Skill					= 7,
		ShopGuide_Facilities			= 8,
		ShopGuide_WeaponBounsAttck		= 9,
		ShopGuide_BlueprintHalfPrice	= 10,
		ShopGuide_Component				= 11,
		ShopGuide_Step_Num
	}
	
	/// <summary>
	/// ShopGuide_Invalid means idle, and IsActive tests for it, so every path that ends a step must
	/// reset it.
	/// </summary>
	private ShopGuideIndex m_index = ShopGuideIndex.ShopGuide_Invalid;
	public ShopGuideIndex Index				{ get { return m_index; } set { m_index = value; } }

	public TextDataEnum LanguageType		= TextDataEnum.ENGLISH;
	
	public static ShopGuideManager Active	= null;

	/// <summary>
	/// Counts down from m_actionTime after each step starts; input is ignored and the dismiss hint
	/// is hidden until it reaches exactly 0.
	/// </summary>
	private float m_actionTimer				= 0.0f;
	public float m_actionTime				= 1.5f;
	
	public GameObject m_dialog;
	public GameObject m_dialogAndroid;
	/// <summary>
	/// Each private ...Object field caches one instance of the prefab above it, created on first
	/// use and then shown or hidden instead of being recreated.
	/// </summary>
	private GameObject m_dialogObject;
	
	public GameObject m_dialogSmall;
	public GameObject m_dialogSmallAndroid;
	private GameObject m_dialogSmallObject;
	
	public GameObject m_dialogDismiss;
	public GameObject m_dialogDismissAndroid;
	private GameObject m_dialogDismissObject;
	
	public GameObject m_pointerTabs;
	public GameObject m_pointerTabsAndroid;
	private GameObject m_pointerTabsObject;
	
	public GameObject m_pointerCharacter;
	public GameObject m_pointerCharacterAndroid;
	private GameObject m_pointerCharacterObject;
	
	public GameObject m_pointerNewWeapon;
	public GameObject m_pointerNewWeaponAndroid;
	private GameObject m_pointerNewWeaponObject;
	
	public GameObject m_pointerWeaponUpgrade;
	public GameObject m_pointerWeaponUpgradeAndroid;
	private GameObject m_pointerWeaponUpgradeObject;
	
	public GameObject m_pointerWeaponBounsAttck;
	private GameObject m_pointerWeaponBounsAttckObject;
	
	public GameObject m_pointerOutfits;
	private GameObject m_pointerOutfitsObject;
	#endregion
	
	// Initialization
	private void Start ()
	{
		LanguageType							= UICharacterSelect.LanguageType;
		
		Active									= this;
		
		// Starts the first step of the General, Tabs, CharacterUpgrade chain on entering the shop;
		// it returns at once if General is already flagged done.
		StartShopGuide(ShopGuideIndex.ShopGuide_General);
	}
	
	private void OnDestroy ()
	{
		Active									= null;
	}
	
	/// <summary>
	/// Reads the static Active rather than this, so it reports false when no manager is registered.
	/// </summary>
	public bool IsActive ()
	{
		if (Active)
		{
			return (Active.Index == ShopGuideIndex.ShopGuide_Invalid) ? false : true;
		}
		return false;
	}

	public void StartShopGuide (ShopGuideIndex sgi)
	{
		// BlueprintHalfPrice is exempt from the done check, and EndShopGuide stores false for it,
		// so it can show again on each call.
		if (DataCache.CurrentPlayerInfo.m_shopGuideStatus[(int)sgi] && sgi != ShopGuideIndex.ShopGuide_BlueprintHalfPrice)
		{
			return;
		}
		
		// A step already showing wins; a second request is dropped, not queued.
		if (IsActive())
		{
			return;
		}

		// 设置特殊UI对话框层优先级
		if (UIManager.instance)
		{
			UIManager.instance.SetSpecialCheckLayer(Global.UIFG_Layer);
		}
		
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.HideArrow();
		}

		AdMobManager.HideAdMob();
		TapjoyPlugin.HideDisplayAd();
		
		GameObject dialog						= m_dialog;
		GameObject dialogSmall					= m_dialogSmall;
		GameObject pointerTabs					= m_pointerTabs;
		GameObject pointerCharacter				= m_pointerCharacter;
		GameObject pointerNewWeapon				= m_pointerNewWeapon;
		GameObject pointerWeaponUpgrade			= m_pointerWeaponUpgrade;
		
		switch (sgi)
		{
		case ShopGuideIndex.ShopGuide_General:
			EnableDialog(DataTables.GetTextDataByID(179,LanguageType),dialog,ref m_dialogObject);
			break;
		case ShopGuideIndex.ShopGuide_Tabs:
			EnableDialog(DataTables.GetTextDataByID(180,LanguageType),dialogSmall,ref m_dialogSmallObject);
			EnablePointer(pointerTabs,ref m_pointerTabsObject);
			break;
		case ShopGuideIndex.ShopGuide_CharacterUpgrade:
			EnableDialog(DataTables.GetTextDataByID(181,LanguageType),dialogSmall,ref m_dialogSmallObject);
			EnablePointer(pointerCharacter,ref m_pointerCharacterObject);
			break;
		case ShopGuideIndex.ShopGuide_WeaponSystem:
			EnableDialog(DataTables.GetTextDataByID(182,LanguageType),dialogSmall,ref m_dialogSmallObject);
			EnablePointer(pointerNewWeapon,ref m_pointerNewWeaponObject);
			break;
		case ShopGuideIndex.ShopGuide_WeaponBounsAttck:
			EnableDialog(DataTables.GetTextDataByID(294,LanguageType),dialogSmall,ref m_dialogSmallObject);
			EnablePointer(m_pointerWeaponBounsAttck,ref m_pointerWeaponBounsAttckObject);
			PointWeaponBounsAttckPos(m_pointerWeaponBounsAttckObject);
			break;
		case ShopGuideIndex.ShopGuide_WeaponUpgrade:
			EnableDialog(DataTables.GetTextDataByID(183,LanguageType),dialogSmall,ref m_dialogSmallObject);
			EnablePointer(pointerWeaponUpgrade,ref m_pointerWeaponUpgradeObject);
			break;
		case ShopGuideIndex.ShopGuide_Bank:
			EnableDialog(DataTables.GetTextDataByID(189,LanguageType),dialogSmall,ref m_dialogSmallObject);
			break;
		case ShopGuideIndex.ShopGuide_Outfit:
			EnableDialog(DataTables.GetTextDataByID(190,LanguageType),dialogSmall,ref m_dialogSmallObject);
			EnablePointer(m_pointerOutfits, ref m_pointerOutfitsObject);
			break;
		case ShopGuideIndex.ShopGuide_Skill:
			EnableDialog(DataTables.GetTextDataByID(191,LanguageType),dialogSmall,ref m_dialogSmallObject);
			break;
		case ShopGuideIndex.ShopGuide_Facilities:
			EnableDialog(DataTables.GetTextDataByID(192,LanguageType),dialogSmall,ref m_dialogSmallObject);
			break;
		case ShopGuideIndex.ShopGuide_BlueprintHalfPrice:
			EnableDialog(DataTables.GetTextDataByID(469,LanguageType),dialogSmall,ref m_dialogSmallObject);
			break;
		case ShopGuideIndex.ShopGuide_Component:
			EnableDialog(DataTables.GetTextDataByID(569,LanguageType),dialogSmall,ref m_dialogSmallObject);
			break;
		}

		// Setting Index last means the IsActive check above saw the previous state.
		m_actionTimer							= m_actionTime;
		Index									= sgi;
	}
	
	public void EndShopGuide (ShopGuideIndex sgi)
	{
		// Ending a step other than the current one, or before the read time runs out, does
		// nothing, so stray calls are harmless.
		if (Index != sgi || m_actionTimer > 0.0f)
		{
			return;
		}

		// 取消特殊UI对话框层优先级
		if (UIManager.instance)
		{
			// Released before the switch because the chained StartShopGuide calls below set it
			// again.
			UIManager.instance.UnSetSpecialCheckLayer();
		}
		
		// Must be reset before the chained StartShopGuide calls, whose IsActive check would
		// otherwise reject them.
		Index									= ShopGuideIndex.ShopGuide_Invalid;
		
		switch (sgi)
		{
		case ShopGuideIndex.ShopGuide_General:
			DisableDialog(ref m_dialogObject);
			DisableDialog(ref m_dialogDismissObject);
			StartShopGuide(ShopGuideIndex.ShopGuide_Tabs);
			break;
		case ShopGuideIndex.ShopGuide_Tabs:
			DisableDialog(ref m_dialogSmallObject);
			DisableDialog(ref m_dialogDismissObject);
			DisablePointer(ref m_pointerTabsObject);
			StartShopGuide(ShopGuideIndex.ShopGuide_CharacterUpgrade);
			break;
		case ShopGuideIndex.ShopGuide_CharacterUpgrade:
			DisableDialog(ref m_dialogSmallObject);
			DisableDialog(ref m_dialogDismissObject);
			DisablePointer(ref m_pointerCharacterObject);
			// Ending the third step of the chain writes all three flags (General, Tabs,
			// CharacterUpgrade) at once, so an earlier exit from the chain leaves none saved and
			// the chain replays from General.
			for (int i = 0; i <= (int)ShopGuideIndex.ShopGuide_CharacterUpgrade; i++)
			{
				DataCache.CurrentPlayerInfo.SetShopGuideStatus(i,true);
			}
			break;
		case ShopGuideIndex.ShopGuide_WeaponSystem:
			DisableDialog(ref m_dialogSmallObject);
			DisableDialog(ref m_dialogDismissObject);
			DisablePointer(ref m_pointerNewWeaponObject);
			StartShopGuide(ShopGuideIndex.ShopGuide_WeaponUpgrade);
			break;
		case ShopGuideIndex.ShopGuide_WeaponUpgrade:
			DisableDialog(ref m_dialogSmallObject);
			DisableDialog(ref m_dialogDismissObject);
			DisablePointer(ref m_pointerWeaponUpgradeObject);
			StartShopGuide(ShopGuideIndex.ShopGuide_WeaponBounsAttck);
			break;
		case ShopGuideIndex.ShopGuide_WeaponBounsAttck:
			DisableDialog(ref m_dialogSmallObject);
			DisableDialog(ref m_dialogDismissObject);
			DisablePointer(ref m_pointerWeaponBounsAttckObject);
			// The WeaponSystem, WeaponUpgrade, WeaponBounsAttck chain is saved only when its last
			// step ends, all three together.
			DataCache.CurrentPlayerInfo.SetShopGuideStatus((int)ShopGuideManager.ShopGuideIndex.ShopGuide_WeaponUpgrade,true);
			DataCache.CurrentPlayerInfo.SetShopGuideStatus((int)ShopGuideManager.ShopGuideIndex.ShopGuide_WeaponBounsAttck,true);
			DataCache.CurrentPlayerInfo.SetShopGuideStatus((int)ShopGuideManager.ShopGuideIndex.ShopGuide_WeaponSystem,true);
			break;
		case ShopGuideIndex.ShopGuide_Bank:
		case ShopGuideIndex.ShopGuide_Skill:
		case ShopGuideIndex.ShopGuide_Facilities:
		case ShopGuideIndex.ShopGuide_Component:
			DisableDialog(ref m_dialogSmallObject);
			DisableDialog(ref m_dialogDismissObject);
			DataCache.CurrentPlayerInfo.SetShopGuideStatus((int)sgi,true);
			break;
		case ShopGuideIndex.ShopGuide_Outfit:
			DisableDialog(ref m_dialogSmallObject);
			DisableDialog(ref m_dialogDismissObject);
			DisablePointer(ref m_pointerOutfitsObject);
			DataCache.CurrentPlayerInfo.SetShopGuideStatus((int)sgi,true);
			break;
		case ShopGuideIndex.ShopGuide_BlueprintHalfPrice:
			DisableDialog(ref m_dialogSmallObject);
			DisableDialog(ref m_dialogDismissObject);
			DataCache.CurrentPlayerInfo.SetShopGuideStatus((int)sgi,false);
			break;
		}
		
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ShowArrow();
		}
	}
	
	private void Update ()
	{
		if (!IsActive())
		{
			return;
		}

		bool readDismissGuide					= false;
		
		// readDismissGuide is true only on the single frame the timer crosses zero, so the dismiss
		// dialog is enabled once, e.g. about 90 frames after the start at 60 fps with the default
		// 1.5 seconds.
		if (m_actionTimer > 0.0f)
		{
			m_actionTimer						-= Time.deltaTime;
			if (m_actionTimer <= 0.0f)
			{
				// Clamped to exactly 0 so the equality test below is reliable.
				m_actionTimer					= 0.0f;
				
				readDismissGuide				= true;
			}
		}
		
		switch (Index)
		{
		case ShopGuideIndex.ShopGuide_General:
		case ShopGuideIndex.ShopGuide_Tabs:
		case ShopGuideIndex.ShopGuide_CharacterUpgrade:
		case ShopGuideIndex.ShopGuide_WeaponUpgrade:
		case ShopGuideIndex.ShopGuide_WeaponSystem:
		case ShopGuideIndex.ShopGuide_Bank:
		case ShopGuideIndex.ShopGuide_Outfit:
		case ShopGuideIndex.ShopGuide_Skill:
		case ShopGuideIndex.ShopGuide_Facilities:
		case ShopGuideIndex.ShopGuide_WeaponBounsAttck:
		case ShopGuideIndex.ShopGuide_BlueprintHalfPrice:
		case ShopGuideIndex.ShopGuide_Component:
			if (readDismissGuide)
			{
				EnableDialog(DataTables.GetTextDataByID(140,LanguageType),m_dialogDismiss,ref m_dialogDismissObject);
			}
			
			if (m_actionTimer == 0.0f)
			{
				if (GameInput.OnPressed(0) || GameInput.OnPressed(1)
					|| (JoystickCtrl.Active && JoystickCtrl.Active.PressAnyKey()))
				{
					EndShopGuide(Index);
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Reuses the cached object if one exists; if prefab is missing and nothing is cached, nothing
	/// is shown. The prefab needs a child named String with a SpriteText.
	/// </summary>
	private void EnableDialog (string text, GameObject prefab, ref GameObject obj)
	{
		if (prefab && obj == null)
		{
			obj									= (GameObject)Instantiate(prefab);
		}
		if (obj)
		{
			obj.SetActiveRecursively(true);
			
			SpriteText text2					= (SpriteText)obj.transform.FindChild("String").GetComponent(typeof(SpriteText));
			
			text2.Text							= text;
		}
	}
	
	private void DisableDialog (ref GameObject obj)
	{
		if (obj)
		{
			obj.SetActiveRecursively(false);
		}
	}
	
	private void EnablePointer (GameObject prefab, ref GameObject obj)
	{
		if (prefab && obj == null)
		{
			obj									= (GameObject)Instantiate(prefab);
		}
		if (obj)
		{
			obj.SetActiveRecursively(true);
		}
	}

	private void DisablePointer (ref GameObject obj)
	{
		if (obj)
		{
			obj.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Keeps the pointer's screen y and z and moves only x to the shop's right border, so it lines
	/// up with the shop layout.
	/// </summary>
	private void PointWeaponBounsAttckPos(GameObject obj)
	{
		if (UIShop.Active && obj)
		{

			EZScreenPlacement pointer = (EZScreenPlacement)obj.transform.Find("ShopGuidePointerCharacter").GetComponent(typeof(EZScreenPlacement));
			if(pointer)
			{
				Vector3 position = pointer.screenPos;
				position.x = UIShop.Active.GetRightBorder();
				pointer.PositionOnScreen(position);
			}
		}
	}
}
