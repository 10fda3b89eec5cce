/// <summary>
/// 有名字的文字编号：数值就是文字表（Txt/TextDatabase）里的行号。
/// </summary>
public enum TEXT
{
	/// <summary>
	/// Renumbering any member changes which table row it displays.
	/// </summary>
	MENU_EQUIP_SKILL = 17,
	MENU_EQUIP_TURRET = 18,
	MENU_EQUIPPED = 19,
	MENU_GUEST_MODE = 20,
	MENU_LOCKED = 21,
	MENU_WAVE_NUM = 22,
	MENU_WAVE_RUSH = 23,
	MODE_QUICK_SELECT = 24,
}
