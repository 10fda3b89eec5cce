/*
 * Plain loadout record for one character: weapon, armour and trinket names, component names and
 * levels, weapon and character level, and four skill slots. Skill ids default to -1, skill levels
 * and types to 1, component levels to 0, and names to empty strings.
 */
using UnityEngine;

public class NetWorkCharacterInitData
{
    public string WeaponName = string.Empty;
    public string UpperName = string.Empty;
    public string HatName = string.Empty;
    public string PantsName = string.Empty;
	public string TrinketName = string.Empty;
    public int WeaponLevel = 1;
	public int WeaponComponentLevel = 0;
	public int UpperComponentLevel = 0;
	public int HatComponentLevel = 0;
	public int PantsComponentLevel = 0;
	public int CharacterLevel = 1;
    public int skillId_1 = -1;
    public int skillId_2 = -1;
    public int skillId_3 = -1;
    public int skillId_4 = -1;
    public int skillLevel_1 = 1;
    public int skillLevel_2 = 1;
    public int skillLevel_3 = 1;
    public int skillLevel_4 = 1;
    public int skillType_1 = 1;
    public int skillType_2 = 1;
    public int skillType_3 = 1;
    public int skillType_4 = 1;
	public string WeaponComponent = string.Empty;
	public string UpperComponent = string.Empty;
	public string HatComponent = string.Empty;
	public string PantsComponent = string.Empty;

}
