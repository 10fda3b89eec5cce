using UnityEngine;
using Xunit;

// Battles as the Player builds them: the bullet pools, a turret at its marker, the skill panel's buttons, the end of an
// endless battle and of a mission.
public class BattleTests : GameTest
{
	static Actor Hero()
	{
		return LevelInfo.Active.m_currentCharObjects[0].GetComponent<Actor>();
	}

	[Fact]
	public void AnEnemysBulletsComeBackToItsPoolAfterTheyFly()
	{
		FightTests.StartWave(2);
		Gun gun = FightTests.FirstEnemy().GetEquipObject(Actor.EquipEnum.Weapon).GetComponent<Gun>();
		Host.RunFrame();
		for (int round = 0; round < 5; round++)	// 5 x 15 shots at the hero, from a pool of 15
		{
			for (int shot = 0; shot < 15; shot++)
			{
				gun.SetTarget(Hero().gameObject);
				gun.SendBullets();
			}
			Assert.Null(gun.GetBullet());	// all in flight
			Host.RunFrames(30);	// across the field, from the spawner to the hero
			Assert.NotNull(gun.GetBullet());	// back in the pool, hidden, once they hit
		}
	}

	[Fact]
	public void ATurretAtItsMarkerShootsTheEnemy()
	{
		int gunner = (int)Global.CharIndex.Gunner;
		DataCache.CurrentPlayerInfo.SetFacilitiesPosType(0, (int)FacilitiesManager.FACILITIES_TYPE.LASER_GUN, gunner);
		FightTests.StartWave(2);
		Actor enemy = FightTests.FirstEnemy();
		Hero().gameObject.SetActive(false);		// only the turret fights
		enemy.transform.position = Vector3.zero;	// where the characters stand, in the turret's reach
		FacilitiesShoot turret = (FacilitiesShoot)Object.FindObjectOfType(typeof(FacilitiesShoot));
		Assert.Equal(GameObject.Find("FacilitiesPos1").transform.position, turret.transform.position);
		float hp = enemy.Hitpoint;
		for (int i = 0; i < 150 && enemy.Hitpoint == hp; i++)
			Host.RunFrame();
		Assert.True(enemy.Hitpoint < hp);
		Assert.Equal(turret.gameObject, enemy.GetComponent<BaseCharacterAi>().Attacker);
	}

	[Fact]
	public void ASkillsButtonUsesItsSkillWhichThenCoolsDown()
	{
		DataCache.CurrentPlayerInfo.AddEquippedSkill(Global.CharIndex.Gunner, "Skill_MINE");
		DataCache.CurrentPlayerInfo.SetWaveLevel((int)Global.CharIndex.Gunner, 2);	// wave 1 keeps the skills for its tutorial
		Host.Start("Wave_2");
		FightTests.FirstEnemy();
		Skill mine = Hero().GetSkill(0);
		int mines = Object.FindObjectsOfType(typeof(MineAi)).Length;
		Assert.True(Scenes.Press("Skill_MINE"));
		Host.RunFrames(5);
		Assert.Equal(mines + 1, Object.FindObjectsOfType(typeof(MineAi)).Length);
		Assert.False(mine.IsCoolDown());
		int left = mine.GetLeftCoolDown();
		Assert.Contains("SkillText: " + left, Scenes.Screen());
		Assert.True(Scenes.Press("Skill_MINE"));	// cooling down: no second mine
		Assert.Equal(mines + 1, Object.FindObjectsOfType(typeof(MineAi)).Length);
		Host.RunSeconds(2);
		Assert.Equal(left - 2, mine.GetLeftCoolDown());
	}

	[Fact]
	public void AnEndlessBattleLostSavesItsScoreAndBestWaveWhichTheShopShows()
	{
		PlayerInfo player = DataCache.CurrentPlayerInfo;
		player.MapLocked = false;		// a save where the endless map was bought, past wave 1's tutorial
		player.SetWaveLevel((int)Global.CharIndex.Gunner, 2);
		UIShop.SingleDiffLeve = 1;
		Host.Start("Scene2_daytime");
		Actor boss = FightTests.FirstEnemy();	// a boss falls where no cell around is walkable: its gem lies where it fell
		GameObject bossObject = boss.gameObject;
		boss.GetComponent<Enemy>().m_isBoss = true;
		boss.LastPos = boss.transform.position = new Vector3(1000, 0, 1000);
		boss.OnApplyDamage(100000);
		Host.RunFrames(2);
		Assert.DoesNotContain(bossObject, LevelInfo.Active.m_currentEnemyObjects);
		EndlessLevel level = EndlessLevel.Active;
		for (int i = 0; i < 1200 && level.CurrentWave < 2; i++)
			Host.RunFrame();
		Actor hero = Hero();
		for (int i = 0; i < 90 && !hero.IsDead(); i++)
		{
			hero.OnApplyDamage(100000);
			Host.RunFrame();
		}
		ShopTests.Press("TapNo");	// no revive
		int score = level.CalculateScore(EndlessLevel.PlayerIndex.P1);
		Assert.True(score > 0);
		Assert.Equal(score, player.GetEndlessHighScoreSingle(1));
		Assert.Equal(1, player.GetEndlessHighestWaveSingle(1));
		Assert.Equal(0, player.GetEndlessHighScoreSingle(0));

		ShopTests.OpenShop();
		foreach (string button in new[] { "NextGroup", "NextGroup", "ArrowRight", "GoToSinglePlayUI" })
			ShopTests.Press(button);
		string screen = Scenes.Screen();
		Assert.Contains("Text_HighScore: High Score: " + score, screen);
		Assert.Contains("Text_BestWave: Best Wave: 1", screen);
	}

	[Fact]
	public void AMissionWonWithItsBlueprintPickedUpGrantsItAndTheMissionTablesReward()
	{
		PlayerInfo player = DataCache.CurrentPlayerInfo;
		player.SetWaveLevel((int)Global.CharIndex.Gunner, 20);
		UIShop.SELECT_MISSION_INDEX = 4;		// mission 5, whose blueprint is the first of BlueprintNameList
		string blueprint = Global.BlueprintNameList[Global.MissionData[4, 2]];
		Host.Start(Global.Scene3Array[4]);
		FightTests.FirstEnemy();
		int gold = player.Gold, collected = 0;
		for (int i = 0; i < 1200 && player.Gold == gold; i++)
		{
			// each enemy is beaten beside the hero, where its drops are picked up
			foreach (Actor enemy in LevelInfo.Active.m_currentEnemyActors.ToArray())
			{
				if ((enemy.LastPos - Hero().LastPos).magnitude > 1)
					enemy.transform.position = Hero().LastPos + new Vector3(0.5f, 0, 0);
				else
					enemy.OnApplyDamage(1e6f);
			}
			collected = LevelInfo.GetGainGlod();
			Host.RunFrame();
		}
		Assert.True(Global.isJustWin);
		Assert.Equal(blueprint, MissionLevel.Active.BulePrintName);	// picked up
		Assert.True(LevelInfo.HasBlueprint(blueprint));
		Assert.Equal(gold + collected + DataTables.GetMissionWaveData(5).m_GainMoney, player.Gold);
		Assert.Equal(LevelInfo.GetCurLevelMaxCombos(), MissionLevel.Active.m_comboNum[0]);
	}

	// A mission lost and restarted (its results' Button_Restart) stands on a new grid, which the lost battle's actors,
	// unloaded with their scene, close nowhere: the hero, stopped on its spot as the battle starts, moves off and frees it.
	[Fact]
	public void AMissionRestartedAfterALossLeavesNoCellClosedByTheLostBattlesActors()
	{
		DataCache.CurrentPlayerInfo.SetWaveLevel((int)Global.CharIndex.Gunner, 22);
		UIShop.SELECT_MISSION_INDEX = 5;
		Host.Start(Global.Scene3Array[5]);
		FightTests.FallAfterAFight();
		Assert.True(Scenes.Press("Button_No"));
		Host.RunSeconds(3);
		ShopTests.Press("Button_Restart");
		Actor hero = Hero();
		Vector3 spot = hero.LastPos;
		Assert.True(hero.IsActorMoveStop());
		hero.SetUserSelectPoint(spot + new Vector3(0, 0, -4));	// a move order
		Assert.True(AstarPath.IsPosNodeWalkable(spot));
	}
}
