using UnityEngine;
using Xunit;

public class SaveDataTests : GameTest
{
	[Fact]
	public void SavedValuesComeBackAfterARestart()
	{
		DataCache.InitData();		// the first start on an empty save
		PlayerInfo player = DataCache.CurrentPlayerInfo;
		int gold = player.Gold + 250, gems = player.Silicon + 40;
		string weapon = DataCache.m_stringWeapon[(int)Global.CharIndex.Gunner][2];
		player.AddGold(250);
		player.AddSilicon(40);
		player.SetWeaponStatus(Global.CharIndex.Gunner, weapon, PlayerInfo.EquipmentStatus.Owned);
		player.SkillLevelUp(3, (int)Global.CharIndex.Medic);
		int skill = player.GetSkillLevel(3, (int)Global.CharIndex.Medic);

		Host.Reset();				// PlayerPrefs written to its file and dropped
		DataCache.InitData();		// loaded again as a new start does
		player = DataCache.CurrentPlayerInfo;
		Assert.Equal(gold, player.Gold);
		Assert.Equal(gems, player.Silicon);
		Assert.Equal(PlayerInfo.EquipmentStatus.Owned, player.GetEquipStatus(weapon));
		Assert.Equal(skill, player.GetSkillLevel(3, (int)Global.CharIndex.Medic));
	}
}
