using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// A normal wave as the game plays it (the Player's Wave_N builder): the selected character, the Gunner on a
// new save, fights the spawner's enemies with its weapon; MissionManager ends the wave.
public class FightTests : GameTest
{
	/// <summary>Plays that wave from a save there (past wave 1, whose tutorial pauses the battle); past MAX_LEVEL the
	/// waves' scenes replay, as Global.LoadNextLevel loads them.</summary>
	internal static void StartWave(int wave)
	{
		DataCache.CurrentPlayerInfo.SetWaveLevel((int)Global.CharIndex.Gunner, wave);
		Host.Start("Wave_" + (wave > Global.MAX_LEVEL ? wave - Global.MAX_LEVEL : wave));
	}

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
			slow.m_IsNeedToReplace = false;
		});
		StartWave(2);
		Actor enemy = FirstEnemy();
		Actor hero = GameObject.FindGameObjectWithTag(Global.CHARACTER_TAG).GetComponent<Actor>();
		Weapon weapon = hero.GetEquipObject(Actor.EquipEnum.Weapon).GetComponent<Weapon>();
		weapon.buffPrefab = (GameObject)Resources.Load("FightTests/Slow");	// the weapon's own buff: a short slow
		int level = DataCache.CurrentPlayerInfo.GetWeaponLevel(weapon.m_OwnerType, weapon.m_weaponType);
		float atkPow = DataTables.GetWeaponData(weapon.m_OwnerType, weapon.m_weaponType, level).m_atkPow;
		float hp = enemy.Hitpoint = 1000, speed = enemy.GetActorAttr(Attribute.AttributeEnum.MOVE_SPEED);	// it outlasts the bullet

		for (int i = 0; i < 600 && enemy.Hitpoint == hp; i++)
			Host.RunFrame();
		// the prefab's attack (its editor value) and the weapon table's
		float prefabAtk = Actor.GetEquipPerfabObject(DataCache.m_stringWeapon[(int)weapon.m_OwnerType][0], Actor.EquipEnum.Weapon, weapon.m_OwnerType).GetComponent<Weapon>().m_attackPower;
		float damage = hero.GetActorAttrOnlyBase(Attribute.AttributeEnum.ATTACK_POW) + prefabAtk + atkPow - enemy.GetActorAttr(Attribute.AttributeEnum.DEFENCE);
		Assert.Equal(damage, hp - enemy.Hitpoint);
		Assert.Equal(speed / 2, enemy.GetActorAttr(Attribute.AttributeEnum.MOVE_SPEED));
		Buff.AddBuff(weapon.buffPrefab, hero.gameObject, enemy.gameObject);	// a second slow, while the first lasts: not taken, nothing left
		Host.RunFrame();
		Assert.Single(enemy.GetComponentsInChildren<AttributeBuff>());
		weapon.buffPrefab = null;	// the next shots slow no more
		Host.RunSeconds(0.6f);
		Assert.Equal(speed, enemy.GetActorAttr(Attribute.AttributeEnum.MOVE_SPEED));
	}

	[Fact]
	public void AWaveWonThroughMissionManagerAddsItsRewardToTheGold()
	{
		StartWave(2);
		FirstEnemy();
		PlayerInfo player = DataCache.CurrentPlayerInfo;
		int wave = player.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
		int gold = player.Gold, collected = 0, combos = 0;
		for (int i = 0; i < 1800 && player.Gold == gold; i++)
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

	// The revive popup's No has no link: a tap on it is the gamepad's A there, which the popup (UIRevive) reads. It gives
	// up: the wave ends failed and its results show.
	[Fact]
	public void TappingTheRevivePopupsNoEndsTheWaveFailed()
	{
		StartWave(2);
		FallAfterAFight();
		Assert.True(Scenes.Press("Button_No"));
		Host.RunSeconds(3);
		Assert.Contains("WaveEndText: Wave 2 Failed", Scenes.Screen());
		Assert.Equal(2, DataCache.CurrentPlayerInfo.GetWaveLevel((int)Global.CharIndex.Gunner));
	}

	// Revived for gems (its OK, tapped likewise), the hero plays on with its skills: the fall had disabled them.
	[Fact]
	public void AHeroRevivedForGemsUsesItsSkillsAgain()
	{
		DataCache.CurrentPlayerInfo.AddEquippedSkill(Global.CharIndex.Gunner, "Skill_MINE");
		DataCache.CurrentPlayerInfo.Silicon = 50;
		StartWave(2);
		FallAfterAFight();
		Assert.True(Scenes.Press("Button_OK"));
		Host.RunSeconds(1);
		Assert.Equal(48, DataCache.CurrentPlayerInfo.Silicon);		// the first revive below wave 10: the cheapest price
		int mines = Object.FindObjectsOfType(typeof(MineAi)).Length;
		Assert.True(Scenes.Press("Skill_MINE"));
		Host.RunFrames(5);
		Assert.Equal(mines + 1, Object.FindObjectsOfType(typeof(MineAi)).Length);
	}

	/// <summary>The hero fights, falls, and the revive popup shows with its buttons paired.</summary>
	internal static void FallAfterAFight()
	{
		Actor enemy = FirstEnemy();
		float hp = enemy.Hitpoint;
		for (int i = 0; i < 600 && enemy.Hitpoint == hp; i++)	// the hero fights first
			Host.RunFrame();
		Actor hero = GameObject.FindGameObjectWithTag(Global.CHARACTER_TAG).GetComponent<Actor>();
		for (int i = 0; i < 90 && !hero.IsDead(); i++)
		{
			hero.OnApplyDamage(100000);
			Host.RunFrame();
		}
		Host.RunSeconds(1);
	}

	// The wave's spawner sends its kinds, as many as the wave table says, at the wave's level: wave 3, eight Domos and
	// three Alien Gunners.
	[Fact]
	public void AWaveSendsItsKindsAsManyAsItsTableSaysAtItsLevel()
	{
		StartWave(3);
		Spawner spawner = (Spawner)Object.FindObjectOfType(typeof(Spawner));
		HashSet<Actor> sent = new HashSet<Actor>();
		for (int i = 0; i < 900 && spawner.State < Spawner.SpawnerState.Finished; i++)
		{
			Host.RunFrame();
			sent.UnionWith(LevelInfo.Active.m_currentEnemyActors);
		}
		Assert.Equal(8, sent.Count(a => a.name == "Domo(Clone)"));
		Assert.Equal(3, sent.Count(a => a.name == "Alien_Gun(Clone)"));
		Assert.All(sent, a => Assert.Equal(3, a.m_level));
	}

	// A boss stands in wave 6 (a Giant, the Domo Boss): while it stands LevelInfo plays the boss music.
	[Fact]
	public void ABossWavesBossBringsTheBossMusic()
	{
		StartWave(6);
		Enemy boss = null;
		for (int i = 0; i < 900 && boss == null; i++)
		{
			Host.RunFrame();
			boss = LevelInfo.Active.m_currentEnemyObjects.Select(e => e.GetComponent<Enemy>()).FirstOrDefault(e => e.m_isBoss);
		}
		Assert.IsType<Giant>(boss);
		Assert.True(LevelInfo.Active.HasBoss);
		AudioSource music = ((AudioManager)Object.FindObjectOfType(typeof(AudioManager))).GetComponent<AudioSource>();
		Assert.Equal(LevelInfo.Active.m_bossMusic, music.clip);
	}

	// Past MAX_LEVEL the waves replay with the advanced versions, their level raised (Spawner): wave 36 is wave 1's
	// Domos, advanced.
	[Fact]
	public void AWavePastTheLastSendsTheAdvancedVersions()
	{
		StartWave(Global.MAX_LEVEL + 1);
		Actor enemy = FirstEnemy();
		Enemy script = enemy.GetComponent<Enemy>();
		Assert.True(script.m_isAdv);
		Assert.Equal("Domo_Adv(Clone)", enemy.name);
		Assert.Equal(1 + script.m_advancedAddLevel, enemy.m_level);
	}
}
