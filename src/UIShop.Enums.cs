/*
 * Declares the enumerations for shop tabs, submenus, bank packages, upgrade and equipment kinds,
 * maps, multiplayer modes, start-button states and panel-group transitions, nested inside the
 * partial UIShop MonoBehaviour. Because they are nested, code refers to them as UIShop.TapState
 * and so on, and they hold no state or logic of their own.
 */
using UnityEngine;

public partial class UIShop : MonoBehaviour
{
    public enum MultiState
    {
        LAN,
        WAN,
    }

    public enum MultiType
    {
        ENDLESS,
        MISSSION,
    }

    public enum StartButtonState
    {
        SINGLE_START,
        MULIT_DONE,
        MULIT_CHANCEL,
        MULIT_START,
        MISSION_SELECT_START,
    }

    public enum TapState
    {
        BANK,
        WEAPON,
        OUTFITS,
        SKILLS,
        FACILITIES,
        COMPONENTS
    }

    public enum SubMenuStatus
    {
        NONE,
        BANK_EXCHANGE,
        WEAPON_PREVIEW,
        WEAPON_UPGRADE,
        OUTFIT_PREVIEW,
        COMPONENT_UPGRADE,
        COMPONENT_EQUIP,
        SKILL_UPGRADE,
        TURRET_UPGRADE,
        CHARACTER_UPGRADE,
        TURRET_EQUIP,
        LAN_MENU,
        WAN_MENU,
        EXIT_MENU,
    }

    /// <summary>
    /// Values are implicit from 0 in declaration order, so WAIT is 0 and is the value of an
    /// unassigned field; inserting a member shifts every later number.
    /// </summary>
    public enum PanelGroupState
    {
        WAIT,
        GROUP_SHOP,
        GROUP_SHOP_TO_SKILL,
        GROUP_SKILL_TO_MAP,
        GROUP_MAP_TO_SKILL,
        GROUP_SKILL_TO_SHOP,
        GROUP_MAP_TO_EQUIP_TURRET,
        GROUP_EQUIP_TURRET_TO_MAP,
        GROUP_MAP_TO_SINGLE_SELECT_DIFFICUTY,
        GROUP_SINGLE_SELECT_DIFFICUTY_TO_MAP,
        GROUP_MAP_TO_HOST_SET,
        GROUP_HOST_SET_TO_MAP,
        GROUP_MAP_TO_SERACH_WAITTING,
        GROUP_SERACH_WAITTING_TO_MAP,
        GROUP_SERACH_WAITTING_TO_SEARCH_LIST,
        GROUP_SEARCH_LIST_TO_MAP,
        GROUP_SEARCH_LIST_TO_CONNECTING,
        GROUP_SEARCH_LIST_TO_HOST_ROOM,
        GROUP_HOST_WAITTING_TO_HOST_ROOM,
        SHOW_RETURN_BUTTON,
        GROUP_MAP_TO_MISSON_SELECT,
        GROUP_MISSON_SELECT_TO_MAP,
    };

    public enum SelectEquipType
    {
        Weapon_A,
        Weapon_B,
        Outfits_Hat,
        Outfits_Pants,
        Outfits_Torso,
    }

    public enum SubMenuType
    {
        ALL,
        SimpleLevelUp,
        BankBuy,
        BankExchange,
        WeaponPreview,
        FacilitiesUpgrade,
        SkillUpgrade,
    };

    public enum UpgradeType
    {
        NONE,
        CHARACTER_LEVEL,
        WEAPONA,
        WEAPONB,
    }

    /// <summary>
    /// MAX_NUM gets 3, equal to the number of maps declared before it, so it can serve as a count
    /// or loop bound.
    /// </summary>
    public enum MapSelectState
    {
        SINGLE_MAP_1,
        MULTI_MAP_1,
        MISSION_MAP_1,
        MAX_NUM,
        NORMAL_MAP = 0,
        ROBOT = SINGLE_MAP_1,
        CHARACTER_SELECT = MAX_NUM,
    }

    /// <summary>
    /// Setting NONE to -1 puts FREE at 0, SOFT_1 to SOFT_6 at 1 to 6, HARD_1 to HARD_7 at 7 to 13,
    /// EXCHANGE at 14 and MAX_NUM at 16. A default-initialized field of this type holds FREE, not
    /// NONE.
    /// </summary>
    public enum BankButtonType
    {
        NONE = -1,
        FREE = 0,
        SOFT_1,
        SOFT_2,
        SOFT_3,
        SOFT_4,
        SOFT_5,
        SOFT_6,
        HARD_1,
        HARD_2,
        HARD_3,
        HARD_4,
        HARD_5,
        HARD_6,
        HARD_7,
        EXCHANGE,
        EXCHANGE_ANTI,
        MAX_NUM,
    };
}
