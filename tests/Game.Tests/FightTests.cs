using UnityEngine;
using Xunit;

// A normal wave as the game plays it (the Player's Wave_N builder): the selected character, the Gunner on a
// new save, fights the spawner's enemy with its weapon; MissionManager ends the wave.
public class FightTests : GameTest
{
	internal static Actor FirstEnemy()
	{
		for (int i = 0; i < 300 && (LevelInfo.Active == null || LevelInfo.Active.m_currentEnemyObjects.Count == 0); i++)
			Host.RunFrame();
		return ((GameObject)LevelInfo.Active.m_currentEnemyObjects[0]).GetComponent<Actor>();
	}

	[Fact]
	public void ABulletTakesTheWeaponsTableDamageAndItsWeaponBuffWearsOff()
	{
		Host.RegisterPrefab("FightTests/Slow", go =>
		{
			AttributeBuff slow = go.AddComponent<AttributeBuff>();
			slow.m_MoveSpeedPercentFix = -0.5f;
			slow.m_buffTime = 0.5f;
		});
		Host.Start("Wave_1");
		Actor enemy = FirstEnemy();
		Actor hero = GameObject.FindGameObjectWithTag(Global.CHARACTER_TAG).GetComponent<Actor>();
		Weapon weapon = hero.GetEquipObject(Actor.EquipEnum.Weapon).GetComponent<Weapon>();
		weapon.buffPrefab = (GameObject)Resources.Load("FightTests/Slow");	// the weapon's own buff: a short slow
		int level = DataCache.CurrentPlayerInfo.GetWeaponLevel(weapon.m_OwnerType, weapon.m_weaponType);
		float atkPow = DataTables.GetWeaponData(weapon.m_OwnerType, weapon.m_weaponType, level).m_atkPow;
		float hp = enemy.Hitpoint = 1000, speed = enemy.GetActorAttr(Attribute.AttributeEnum.MOVE_SPEED);	// it outlasts the bullet

		for (int i = 0; i < 300 && enemy.Hitpoint == hp; i++)
			Host.RunFrame();
		// the prefab's attack (its editor value) and the weapon table's
		float prefabAtk = Actor.GetEquipPerfabObject(DataCache.m_stringWeapon[(int)weapon.m_OwnerType][0], Actor.EquipEnum.Weapon, weapon.m_OwnerType).GetComponent<Weapon>().m_attackPower;
		float damage = hero.GetActorAttrOnlyBase(Attribute.AttributeEnum.ATTACK_POW) + prefabAtk + atkPow - enemy.GetActorAttr(Attribute.AttributeEnum.DEFENCE);
		Assert.Equal(damage, hp - enemy.Hitpoint);
		Assert.Equal(speed / 2, enemy.GetActorAttr(Attribute.AttributeEnum.MOVE_SPEED));
		Host.RunSeconds(0.6f);
		Assert.Equal(speed, enemy.GetActorAttr(Attribute.AttributeEnum.MOVE_SPEED));
	}

	[Fact]
	public void AWaveWonThroughMissionManagerAddsItsRewardToTheGold()
	{
		Host.Start("Wave_1");
		FirstEnemy();
		PlayerInfo player = DataCache.CurrentPlayerInfo;
		int wave = player.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
		int gold = player.Gold, collected = 0, combos = 0;
		for (int i = 0; i < 600 && player.Gold == gold; i++)
		{
			collected = LevelInfo.GetGainGlod();		// the coins picked up, and the best combo, as the wave ends
			combos = LevelInfo.GetCurLevelMaxCombos();
			Host.RunFrame();
		}
		Assert.True(MissionManager.Active.IsEnding && Global.isJustWin);
		int reward = DataTables.GetWaveData(wave).m_GainMoney;
		Assert.Equal(gold + reward + collected + Global.GetComboBonus(reward, true, combos), player.Gold);
		Assert.Equal(wave + 1, player.GetWaveLevel((int)UICharacterSelect.SelectCharacterType));
	}
}
