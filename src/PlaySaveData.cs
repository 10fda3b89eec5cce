/*
 * Serializable save record holding currency and combo counts, string-valued level, experience,
 * kill and weapon data, and four weapon status strings.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class PlaySaveData
{
	public int m_gold;
	public int m_silicon;
    public int m_combos;
	public string m_level = string.Empty;
	public string m_Exp=string.Empty;
	public string m_EnemyKillNum=string.Empty;
	public string m_WeaponLevel=string.Empty;
	public string[] m_WeaponStatus = new string[4];
}
