// The prefabs the scripts load (by Resources path or through a prefab field) and then use through a game
// script of their own: each carries the script the code expects there, with the script's defaults, and
// blank placeholders in its editor fields; a field linking to a prefab whose script isn't known (another
// enemy, a passive skill, a buff) stays unset, as the script declares it. Every other prefab stays a blank
// placeholder.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Prefabs
{
	/// <summary>Registers the prefabs by Resources path. The equipment, skill and component names are those of
	/// DataCache's name lists, so this runs with the first scene, once the game's data is loaded.</summary>
	public static void Register()
	{
		if (registered)
			return;
		registered = true;
		// The character templates LevelInfo instantiates: the actor with its AI, path follower and collider. The
		// Exploder's AI is the Gunner's: the plain one that attacks the selected target.
		Character("Character_Template/WarriorBehaviour", Global.CharIndex.Warrior, typeof(Warrior));
		Character("Character_Template/DoctorBehaviour", Global.CharIndex.Medic, typeof(Medic));
		Character("Character_Template/GirlBehaviour", Global.CharIndex.Gunner, typeof(Gunner));
		Character("Character_Template/ExplodeBehaviour", Global.CharIndex.Explode, typeof(Gunner));
		for (int c = 0; c < (int)Global.CharIndex.CharNum; c++)
		{
			Global.CharIndex owner = (Global.CharIndex)c;
			string root = "Character_Equipment/", name = Global.CharString[c];
			foreach (string weapon in DataCache.m_stringWeapon[c])
				Weapon(root + "Weapon/" + name + "/" + weapon, owner, weapon);
			for (int part = 0; part < 3; part++)
				foreach (string armor in DataCache.m_stringArmor[c, part])
					Armor(root + "Armor/" + name + "/" + global::Armor.categoryStr[part] + "/" + armor, owner, (Armor.Category)part, armor);
			for (int t = 0; t < DataCache.m_stringSkill[c].Count; t++)
				Skill("Skill/" + DataCache.m_stringSkill[c][t], (Skill.SKILL_TYPE)t);
			for (int t = 0; t < DataCache.m_stringComponent[c].Count; t++)
			{
				EquipComponent.ComponentType type = (EquipComponent.ComponentType)t;
				Host.RegisterPrefab("Component/" + DataCache.m_stringComponent[c][t], go =>
				{
					EquipComponent component = Add<EquipComponent>(go);
					component.m_componentType = type;
					component.affectBuff = null;
					// its name and two description rows of Txt/TextDatabase, by type
					component.m_nameTextId = 570 + (int)type;
					component.m_describeId_1 = 578 + (int)type;
					component.m_describeId_2 = 586 + (int)type;
				});
			}
		}
		// The enemies' weapons, by their attack type (Enemy.CreateWeapon): no owner's data, so OtherPlayer.
		Type[] enemyWeapons = { typeof(MachineGun), typeof(Sword), typeof(RayWeapon), typeof(RayWeapon), typeof(MeleeHoldWeapon), typeof(MineLayer), typeof(MultiShotGun) };
		string[] enemyWeaponNames = { "ranged", "melee", "continous_buff", "continous_attack", "melee_hold", "minelayer", "ranged_multi" };
		for (int i = 0; i < enemyWeapons.Length; i++)
		{
			Type script = enemyWeapons[i];
			Host.RegisterPrefab("Character_Equipment/Weapon/enemy/enemy_null_" + enemyWeaponNames[i], go =>
			{
				global::Weapon weapon = Add<global::Weapon>(go, script);
				weapon.m_OwnerType = Global.CharIndex.OtherPlayer;
				weapon.m_weaponSkill = weapon.buffPrefab = null;
			});
		}
		foreach (string trinket in DataCache.m_stringTrinket)
			Host.RegisterPrefab("Character_Equipment/Trinket/" + trinket, go => Add<Trinket>(go).m_passiveSkill = null);
		foreach (string power in MissionLevel.PowerBuff)
			Host.RegisterPrefab("Buff/" + power, go => PowerBuff(go, power));
	}
	static bool registered;

	/// <summary>A co-op power-up (MissionLevel.PowerBuff, CharacterAi.AddPowerBuff): its name gives its kind and its
	/// percent ("AttackUp_15"); its type is "PowerBuff" and the kind, the texts CharacterAi shows, and it lasts until
	/// the power falls (CharacterAi.DelPowerBuff).</summary>
	static void PowerBuff(GameObject go, string name)
	{
		string[] parts = name.Split('_');
		float percent = parts.Length > 1 ? int.Parse(parts[1]) / 100f : 0;
		Buff buff;
		if (parts[0] == "DoubleCombo")
			buff = Add<Buff>(go, typeof(DoubleComboBuff));
		else if (parts[0].EndsWith("Immunity"))
		{
			ImmunityBuff immunity = Add<ImmunityBuff>(go);
			immunity.m_immuneCare = parts[0] == "SlowImmunity" ? Buff.BuffCareEnum.CANNOT_SLOW : Buff.BuffCareEnum.CANNOT_POISON;
			buff = immunity;
		}
		else
		{
			AttributeBuff attribute = Add<AttributeBuff>(go);
			if (parts[0] == "SpeedUp")
				attribute.m_MoveSpeedPercentFix = percent;
			else if (parts[0] == "AttackUp")
				attribute.m_AttackPercentFix = percent;
			else
				attribute.m_ReduceDamagePercentFix = percent;
			buff = attribute;
		}
		buff.m_buffType = "PowerBuff" + parts[0];
		buff.m_buffTime = float.PositiveInfinity;
	}

	/// <summary>A weapon by its kind, the last part of its name: the rifle and the laser machine guns (the
	/// Gunner's code treats its weapon as a Gun), the shotgun, the rocket gun firing exploding bullets. Its
	/// slot (A/B) and owner as its name says.</summary>
	static void Weapon(string path, Global.CharIndex owner, string name)
	{
		string kind = name.Substring(name.LastIndexOf('_') + 1);
		Host.RegisterPrefab(path, go =>
		{
			global::Weapon weapon;
			switch (kind)
			{
				case "Shotgun": weapon = Gun<Shotgun>(go, global::Gun.Type.Shotgun); break;
				case "Rocket":
					weapon = Gun<ExplodeGun>(go, global::Gun.Type.ExplodeGun);
					((ExplodeGun)weapon).m_userPrefab = Field("ExplodeGun.m_userPrefab", bullet => Add<ExplodeBullet>(bullet));
					break;
				default: weapon = Gun<MachineGun>(go, global::Gun.Type.Machinegun); break;
			}
			weapon.m_weaponSkill = weapon.buffPrefab = null;	// no passive skill, no buff of its own
			weapon.m_OwnerType = owner;
			weapon.m_weaponType = name.Contains("_B_") ? Global.WeaponType.Weapon_2 : Global.WeaponType.Weapon_1;
			Values(weapon, name);
		});
	}

	/// <summary>The equipment's price, unlock wave, name, description and value, and its order: its row in EquipmentValues.</summary>
	static void Values(Equipment equipment, string name)
	{
		string item = name.Substring(name.IndexOf('_') + 1);
		int[] values = EquipmentValues.Items[item];
		equipment.m_softCurrency = values[0];
		equipment.m_unlockLevel = values[1];
		equipment.m_nameTextId = values[2];
		equipment.m_describeId = values[3];
		if (equipment is Armor)
			equipment.m_hp = values[4];
		else
			equipment.m_attackPower = values[4];
		equipment.m_Order = EquipmentValues.Items.Keys.ToList().IndexOf(item);
	}

	static T Gun<T>(GameObject go, global::Gun.Type type) where T : global::Gun
	{
		T gun = Add<T>(go);
		gun.m_type = type;
		gun.m_userPrefab = BulletPrefab("Gun.m_userPrefab");
		return gun;
	}

	/// <summary>A bullet prefab (a gun's, an enemy's, a turret's): the Bullet script its shooter's pool takes
	/// back when the bullet hides. It leaves no aura (a link to a buff that isn't known).</summary>
	static GameObject BulletPrefab(string field)
	{
		return BulletPrefab<Bullet>(field);
	}

	static GameObject BulletPrefab<T>(string field) where T : Bullet
	{
		return Field(field, go => Add<T>(go).m_auraPrefab = null);
	}

	/// <summary>An outfit part: its owner, part and style ("Owner_style_part") as its name says.</summary>
	static void Armor(string path, Global.CharIndex owner, Armor.Category part, string name)
	{
		Host.RegisterPrefab(path, go =>
		{
			Armor armor = Add<Armor>(go);
			armor.m_class = owner;
			armor.m_category = part;
			armor.m_style = name.Split('_')[1];
			Values(armor, name);
		});
	}

	/// <summary>A skill by its type (the types the skill scripts handle): the Valkyrie; the self buffs
	/// (SelfBuffSkill: fast reload, energy orbs, adrenaline, deflection shield, time freeze); the placed mine and
	/// black hole (PlaceSkill, placing a MineAi or a Robot); the passive ones (PassiveSkill: strengthen, vacuum).</summary>
	static void Skill(string path, Skill.SKILL_TYPE type)
	{
		Type script;
		switch (type)
		{
			case global::Skill.SKILL_TYPE.VALKYRIE: script = typeof(Valkyrie); break;
			case global::Skill.SKILL_TYPE.MINE:
			case global::Skill.SKILL_TYPE.BLACK_HOLE: script = typeof(PlaceSkill); break;
			case global::Skill.SKILL_TYPE.STRENGTHEN:
			case global::Skill.SKILL_TYPE.VACUUM: script = typeof(PassiveSkill); break;
			default: script = typeof(SelfBuffSkill); break;
		}
		Host.RegisterPrefab(path, go =>
		{
			Skill skill = Add<Skill>(go, script);
			skill.m_skillType = type;
			skill.m_isPassiveSkill = skill is PassiveSkill;
			skill.UI_NAME = go.name;	// its button in the battle's skill panel (UIGameManager.m_SkillCollect) has its name
			SkillValues(skill, type);
			skill.m_nameTextId = 143 + (int)type;	// its name and description rows of Txt/TextDatabase
			skill.m_describeId = 153 + (int)type;
			if (skill is PlaceSkill)
				((PlaceSkill)skill).m_SomethingPerfab = Field("PlaceSkill.m_SomethingPerfab/" + type, thing =>
					Add<Component>(thing, type == global::Skill.SKILL_TYPE.MINE ? typeof(MineAi) : typeof(Robot)));
		});
	}

	/// <summary>A skill's editor values the battle reads: its cooldown (seconds, by SKILL_TYPE; the passive ones
	/// have none), and the self buffs' buff prefab with the buff script SelfBuffSkill sets up for that type.</summary>
	static void SkillValues(Skill skill, Skill.SKILL_TYPE type)
	{
		skill.m_coolDownTime = SkillCoolDowns[(int)type];
		Type buff;
		switch (type)
		{
			case global::Skill.SKILL_TYPE.ENERGYORB: buff = typeof(FakeGunBuff); break;
			case global::Skill.SKILL_TYPE.ADRENALINE: buff = typeof(AttributeABSBuff); break;
			case global::Skill.SKILL_TYPE.DEFLECTION_SHIELD: buff = typeof(AbsorbDamageBuff); break;
			default: buff = typeof(AttributeBuff); break;	// fast reload, time freeze
		}
		if (skill is SelfBuffSkill)
			((SelfBuffSkill)skill).m_buffPrefab = Field("SelfBuffSkill.m_buffPrefab/" + type, go => Add<Buff>(go, buff));
	}
	static readonly float[] SkillCoolDowns = { 30, 30, 20, 15, 30, 30, 30, 30, 0, 0 };

	static void Character(string path, Global.CharIndex type, Type ai)
	{
		Host.RegisterPrefab(path, go =>
		{
			Actor actor = Add<Actor>(go);
			actor.m_characterType = type;
			actor.m_attackInterval = 0;	// the weapon's interval (WeaponDatabase's AtkInterval) is the character's
			// The default equipment, worn on a new save: the first of each kind in DataCache's lists (weapon B the
			// first of slot B).
			List<string> weapons = DataCache.m_stringWeapon[(int)type];
			actor.m_equipWeapon_A_Default = Actor.GetEquipPerfabObject(weapons[0], Actor.EquipEnum.Weapon, type);
			actor.m_equipWeapon_B_Default = Actor.GetEquipPerfabObject(weapons.Find(w => w.Contains("_B_")), Actor.EquipEnum.Weapon, type);
			actor.m_equipHatDefault = Actor.GetEquipPerfabObject(DataCache.m_stringArmor[(int)type, 0][0], Actor.EquipEnum.Hat, type);
			actor.m_equipUpperDefault = Actor.GetEquipPerfabObject(DataCache.m_stringArmor[(int)type, 1][0], Actor.EquipEnum.Upper, type);
			actor.m_equipPantsDefault = Actor.GetEquipPerfabObject(DataCache.m_stringArmor[(int)type, 2][0], Actor.EquipEnum.Pants, type);
			actor.m_equipTrinketDefault = Actor.GetEquipPerfabObject(DataCache.m_stringTrinket[0], Actor.EquipEnum.Trinket, type);
			Model(actor);
			Add<Component>(go, ai);
			Actors(go, Global.CHARACTER_TAG, Global.Char_Layer);
		});
	}

	/// <summary>The actor's models (blank placeholders: their bones answer any path) carry the Animation that the
	/// actor's animations play on (AnimationManager).</summary>
	static void Model(Actor actor)
	{
		actor.m_meshPrefab.AddComponent<Animation>();
		actor.m_meshTorso.AddComponent<Animation>();
	}

	/// <summary>What every actor carries beside its scripts: the path follower and its seeker, the capsule,
	/// the network view and its interpolation (LevelInfo, Actor); tagged and layered as the scripts test them.</summary>
	static void Actors(GameObject go, string tag, string layer)
	{
		go.tag = tag;
		go.layer = LayerMask.NameToLayer(layer);
		go.AddComponent<Seeker>();
		Add<AIFollow>(go);
		go.AddComponent<CapsuleCollider>();
		go.AddComponent<NetworkView>();
		go.AddComponent<NetworkInterpolatedTransform>();
	}

	/// <summary>FacilitiesManager.FacilitiesPerfab, indexed by FACILITIES_TYPE: the facility scripts the shop
	/// and the waves read (FacilitiesBase; the guns FacilitiesShoot, the shock beam FacilitiesRay).</summary>
	public static void Facilities(FacilitiesManager manager)
	{
		Type[] scripts = { typeof(FacilitiesBase), typeof(FacilitiesShoot), typeof(FacilitiesShoot), typeof(FacilitiesRay) };
		for (int i = 0; i < scripts.Length && i < manager.FacilitiesPerfab.Length; i++)
		{
			int type = i;
			manager.FacilitiesPerfab[i] = Field("FacilitiesManager.FacilitiesPerfab/" + i, go =>
			{
				FacilitiesBase facility = Add<FacilitiesBase>(go, scripts[type]);
				facility.m_type = (FacilitiesManager.FACILITIES_TYPE)type;
				if (facility is FacilitiesShoot || facility is FacilitiesRay)
					Turret(facility);
				facility.NameTextId = 163 + type;	// its name and description rows of Txt/TextDatabase
				facility.DescribeTextId = 167 + type;
			});
		}
	}

	/// <summary>A turret fires from its child "Projectile" (FacilitiesShoot, FacilitiesRay); a gun turret's bullet.</summary>
	static void Turret(FacilitiesBase turret)
	{
		Child(turret.gameObject, "Projectile");
		if (turret is FacilitiesShoot)
			((FacilitiesShoot)turret).m_bulletPerfab = BulletPrefab("FacilitiesShoot.m_bulletPerfab");
	}

	/// <summary>What each wave sends (Wave_N's spawner, N up to Global.MAX_LEVEL; the later waves replay them with
	/// the advanced versions): the kinds and how many of each, at the wave's level. A kind is new in the wave where the
	/// loading screen introduces it (UILoading); the bosses come in waves 6, 13, 18, 25, 27, 30 and 33.</summary>
	static readonly string[] Waves = {
		"Domo 10", "Domo 10", "Domo 8, Alien_Gun 3", "Domo 10, Alien_Gun 4", "Domo 8, Alien_Gun 3, Plant_Paralysis 2",
		"Domo 8, Domo_Boss 1", "Domo 10, Alien_Gun 4, Plant_Paralysis 3", "Domo 8, Domo_Poison 4, Alien_Gun 3",
		"Domo 8, Domo_Poison 3, Giant_Slam 1", "Domo 10, Alien_Gun 5, Plant_Paralysis 3, Giant_Slam 1",
		"Domo 8, Alien_Gun 4, LaserLauncher 1", "Domo 8, Domo_Poison 4, Buff_Slow 2",
		"Alien_Gun 6, Plant_Paralysis 4, Giant_Slam 2, Domo_Boss 1", "Domo 10, Giant_Rush 1, Buff_Slow 2",
		"Alien_Gun 8, Domo_Poison 5, LaserLauncher 1, Giant_Rush 1", "Domo 12, Plant_Paralysis 4, Giant_Slam 2, Buff_Slow 3",
		"Domo 10, BadRobot 5", "Alien_Gun 8, BadRobot 4, LaserLauncherBoss 1", "Domo 10, BadRobot_splasher 3, Giant_Rush 2",
		"Domo 10, Plant_Poison 4, BadRobot 4", "Alien_Gun 10, BadRobot_splasher 3, Plant_Poison 4, LaserLauncher 2",
		"Domo 10, Alien_Cannon 4", "Alien_Gun 8, Alien_Cannon 4, Giant_Slam 2, Buff_Slow 3", "Domo 10, Alien_Cannon 3, Buff_Seal 3",
		"Domo_Poison 8, BadRobot 6, Buff_Seal 2, Alien_Boss 1", "Domo 10, Alien_Random 5", "Alien_Random 6, Plant_Poison 4, Plant_Boss 1",
		"Alien_Gun 10, BadRobot_splasher 4, Giant_Rush 2, Buff_Seal 3", "Domo 12, Giant_Spin 2",
		"Alien_Cannon 6, Giant_Spin 2, LaserLauncher 2, Giant_Boss 1", "Domo 12, Alien_Random 6, Plant_Paralysis 5, Buff_Slow 4",
		"Domo 12, Buff_Vampire 3", "Alien_Gun 10, Buff_Vampire 3, BadRobot 6, BlackHoleLauncher 1",
		"Domo 14, Alien_Cannon 6, Giant_Spin 3, Buff_Seal 3", "Domo 12, Alien_Random 6, MissileLauncher 2",
	};

	/// <summary>A spawner sends the wave's kinds: as many of each as the table says, or one of each (an endless group, whose
	/// numbers EndlessLevel multiplies by its wave), at the wave's level unless a level is given.</summary>
	public static void Enemies(Spawner spawner, int wave, bool oneEach = false, int level = 0)
	{
		string[][] row = Waves[wave - 1].Split(", ").Select(kind => kind.Split(' ')).ToArray();
		spawner.m_enemyPrefabs = row.Select(kind => EnemyPrefab(kind[0], false)).ToArray();
		spawner.m_enemyNumber = row.Select(kind => oneEach ? 1 : int.Parse(kind[1])).ToArray();
		spawner.m_usePrefabLevel = false;
		spawner.m_enemyLevel = row.Select(kind => level > 0 ? level : wave).ToArray();
		spawner.m_spawnerConditionForLoop = null;	// a link to another spawner: none
	}

	/// <summary>An enemy kind's prefab ("Enemy/KIND"), or its advanced version ("Enemy/KIND_Adv", the same kind, which the
	/// spawners send past MAX_LEVEL and in endless's second round): the actor with its model, tagged and layered as an
	/// enemy, and the kind's script with its editor values.</summary>
	static GameObject EnemyPrefab(string kind, bool advanced)
	{
		return Field("Enemy/" + kind + (advanced ? "_Adv" : ""), go =>
		{
			Actor actor = Add<Actor>(go);
			Enemy enemy = EnemyScript(go, kind);
			enemy.m_advancedVersion = advanced ? null : EnemyPrefab(kind, true);
			// A blank model whose bones answer any path, with the Animation its clips play on; a launcher's has none: its
			// script waits for its crouch, accumulate and get-up clips to end, which AnimationManager loops, so it lacks them.
			actor.m_meshPrefab = (GameObject)Resources.Load("Enemy/Model/" + kind);
			if (!(enemy is Launcher))
				actor.m_meshPrefab.GetComponent<Animation>();
			enemy.m_dieEffect = enemy.m_dieEffectNvidia = Effect("Enemy.m_dieEffect");
			Actors(go, Global.ENEMY_TAG, Global.Enemy_Layer);
		});
	}

	/// <summary>A kind's script, its actor's type (the kind's row in the kill statistics, and the bone its weapon hangs
	/// on, Actor.GetWeaponTransfrom), its attack type (the weapon Enemy.CreateWeapon gives it), bullets, effects,
	/// children and values.</summary>
	static Enemy EnemyScript(GameObject go, string kind)
	{
		const Global.CharIndex domo = Global.CharIndex.CharNum;
		switch (kind)
		{
			// the plain one: slow and short of reach, so that the first wave's hero beats some before they shoot
			case "Domo": return Sturdy(Reach(Shooter<Enemy>(go, domo, BaseCharacterAi.AttackType.OneShot), 2.5f, 1), 30);
			case "Domo_Poison": return Shooter<Enemy>(go, Global.CharIndex.Domo_Poison, BaseCharacterAi.AttackType.LayMine, Poison());
			case "Domo_Boss": return Boss(Shooter<Giant>(go, domo, BaseCharacterAi.AttackType.OneShot));
			case "Alien_Gun": return Shooter<Enemy>(go, Global.CharIndex.Alien_Gun, BaseCharacterAi.AttackType.OneShot);
			case "Alien_Random": return Shooter<RandomShotEnemy>(go, Global.CharIndex.Alien_Gun, BaseCharacterAi.AttackType.OneShot);
			case "Alien_Cannon": return Shooter<MultiShotEnemy>(go, Global.CharIndex.Alien_Cannon, BaseCharacterAi.AttackType.MultiShot);
			case "Alien_Boss":
				ParallelShotEnemy alien = Boss(Shooter<ParallelShotEnemy>(go, Global.CharIndex.Alien_Cannon, BaseCharacterAi.AttackType.OneShot));
				alien.m_missile = BulletPrefab<ExplodeBullet>("ParallelShotEnemy.m_missile");
				return alien;
			case "BadRobot":
				Enemy robot = Reach(Script<Enemy>(go, Global.CharIndex.BadRobot, BaseCharacterAi.AttackType.Melee), 1.5f);
				robot.m_isSelfExplode = true;	// it explodes on the target it reaches
				return robot;
			case "BadRobot_splasher": return Shooter<Splasher>(go, Global.CharIndex.BadRobot, BaseCharacterAi.AttackType.OneShot);
			case "Plant_Paralysis": return Plant(go, WeaponBuff<DizzyBuff>("Paralysis", 1));
			case "Plant_Poison": return Plant(go, Poison());
			case "Plant_Boss": return Boss(Plant(go, WeaponBuff<DizzyBuff>("Paralysis", 1)));
			case "Buff_Slow":
				AttributeBuff slow = WeaponBuff<AttributeBuff>("Slow", 2);
				slow.m_MoveSpeedPercentFix = -0.5f;
				return Flash(go, Global.CharIndex.Buff_Defence, FlashEnemy.FlashType.Flash_Seal, slow);
			case "Buff_Seal": return Flash(go, Global.CharIndex.Buff_Seal, FlashEnemy.FlashType.Flash_Seal, null);
			case "Buff_Vampire": return Flash(go, Global.CharIndex.Buff_Attack, FlashEnemy.FlashType.Flash_Life_Suck, null);
			case "Giant_Slam": return Reach(Giant<GiantSlam>(go, BaseCharacterAi.AttackType.Melee_Hold), 3);
			case "Giant_Rush": return Giant<GiantSpin>(go, BaseCharacterAi.AttackType.Melee_Hold, GiantSpin.Type.Charge_Slam);
			case "Giant_Spin": return Giant<GiantSpin>(go, BaseCharacterAi.AttackType.Melee_Hold, GiantSpin.Type.Spin);
			case "Giant_Boss":
				GiantSpin boss = Boss(Giant<GiantSpin>(go, BaseCharacterAi.AttackType.Melee_Hold, GiantSpin.Type.Spin_Charge_Slam));
				boss.m_bulletPrefab = BulletPrefab<Bullet>("GiantSpin.m_bulletPrefab");
				return boss;
			case "LaserLauncher": return Launcher<LaserLauncher>(go, Global.CharIndex.LaserLauncher, "child/bone_body/projectile");
			case "LaserLauncherBoss":
				DoubleLaserLauncher twin = Boss(Launcher<DoubleLaserLauncher>(go, Global.CharIndex.LaserLauncherBoss,
					"child/Dummy001/Dummy005/projectile3", "child/Dummy001/Dummy009/projectile2",
					"child/Dummy001/Shell1", "child/Dummy001/Shell2", "child/Dummy001/Shell3", "child/Dummy001/Shell4"));
				twin.m_bulletPrefab = BulletPrefab<Bullet>("DoubleLaserLauncher.m_bulletPrefab");
				return twin;
			case "BlackHoleLauncher":
				FourfoldLaserLauncher four = Boss(Launcher<FourfoldLaserLauncher>(go, Global.CharIndex.BlackHoleLauncher,
					"child/Dummy001/Dummy009/projectile2", "child/Dummy001/Dummy002/projectile1", "child/Dummy001/Dummy007/projectile4",
					"child/Dummy001/Dummy005/projectile3", "child/Dummy001/projectile"));
				four.m_bulletPrefab = BulletPrefab<ExplodeBullet>("FourfoldLaserLauncher.m_bulletPrefab");
				four.m_bulletPrefabRocket = BulletPrefab<Bullet>("FourfoldLaserLauncher.m_bulletPrefabRocket");
				four.m_bulletPrefabBomb = BulletPrefab<ExplodeBullet>("FourfoldLaserLauncher.m_bulletPrefabBomb");
				four.m_bulletPrefabBomb.GetComponent<Bullet>().m_speed = 6;	// thrown in an arc that lands around it
				four.m_fireEffectPrefab = Effect("FourfoldLaserLauncher.m_fireEffectPrefab");
				return four;
			case "MissileLauncher":
				MissileLauncher missile = Launcher<MissileLauncher>(go, Global.CharIndex.RocketLauncherBoss);
				missile.m_userPrefab = BulletPrefab<ExplodeBullet>("MissileLauncher.m_userPrefab");
				missile.m_fireEffectPrefab = Effect("MissileLauncher.m_fireEffectPrefab");
				return missile;
		}
		throw new ArgumentException("no enemy kind " + kind);
	}

	/// <summary>How near the enemy comes to attack (its actor's attack radius), and how fast it moves.</summary>
	static T Reach<T>(T enemy, float radius, float speed = 4) where T : Enemy
	{
		Actor actor = enemy.GetComponent<Actor>();
		actor.m_attackRadius = radius;
		actor.m_moveSpeed = speed;
		return enemy;
	}

	/// <summary>The enemy's base hit points (Enemy's curve gives its hit points at its level).</summary>
	static T Sturdy<T>(T enemy, float baseHp) where T : Enemy
	{
		enemy.m_baseHp = baseHp;
		return enemy;
	}

	/// <summary>The kind's script on its actor, with no buff on its weapon.</summary>
	static T Script<T>(GameObject go, Global.CharIndex type, BaseCharacterAi.AttackType attack) where T : Enemy
	{
		go.GetComponent<Actor>().m_characterType = type;
		T enemy = Add<T>(go);
		enemy.m_attackType = attack;
		enemy.m_buffPrefabViaWeapon = null;
		return enemy;
	}

	/// <summary>An enemy firing bullets (its m_userPrefab, which its gun or its own pool fires), the weapon's buff on them.</summary>
	static T Shooter<T>(GameObject go, Global.CharIndex type, BaseCharacterAi.AttackType attack, Buff buff = null) where T : Enemy
	{
		T enemy = Script<T>(go, type, attack);
		enemy.m_userPrefab = BulletPrefab("Enemy.m_userPrefab");
		enemy.m_buffPrefabViaWeapon = buff ? buff.gameObject : null;
		return enemy;
	}

	/// <summary>A boss: LevelInfo plays the boss music while one stands; its values weigh more (Enemy's curves).</summary>
	static T Boss<T>(T enemy) where T : Enemy
	{
		enemy.m_isBoss = true;
		enemy.m_baseHp = 40;
		enemy.m_bossBonus = 3;
		return enemy;
	}

	/// <summary>A plant (Plant, a multi-shot enemy): its spores leave an aura with the weapon's buff where it hides.</summary>
	static Plant Plant(GameObject go, Buff buff)
	{
		Plant plant = Shooter<Plant>(go, Global.CharIndex.Plant_Paralysis, BaseCharacterAi.AttackType.MultiShot, buff);
		Bullet spore = BulletPrefab<Bullet>("Plant.m_userPrefab/" + buff.name).GetComponent<Bullet>();
		spore.m_auraPrefab = Field("Bullet.m_auraPrefab/" + buff.name, aura => Add<Aura>(aura).m_buffPrefab = buff.gameObject);
		plant.m_userPrefab = spore.gameObject;
		return plant;
	}

	/// <summary>A flashing carrier (FlashEnemy): its ray (a continuous weapon) carries its buff, or drains the target's life.</summary>
	static FlashEnemy Flash(GameObject go, Global.CharIndex type, FlashEnemy.FlashType flash, Buff buff)
	{
		bool drain = flash == FlashEnemy.FlashType.Flash_Life_Suck;
		FlashEnemy enemy = Script<FlashEnemy>(go, type, drain ? BaseCharacterAi.AttackType.Continous_Attack : BaseCharacterAi.AttackType.Continous_Buff);
		enemy.m_flashType = flash;
		enemy.m_buffPrefabViaWeapon = buff ? buff.gameObject : null;
		enemy.m_userPrefab = Field("FlashEnemy.m_userPrefab", ray => Add<LeechRay>(ray));
		return enemy;
	}

	/// <summary>A giant: its shield shows where its face takes a blow, its slam's effect (its m_userPrefab) where it lands.</summary>
	static T Giant<T>(GameObject go, BaseCharacterAi.AttackType attack, GiantSpin.Type spin = GiantSpin.Type.Spin) where T : Giant
	{
		T giant = Script<T>(go, typeof(T) == typeof(GiantSlam) ? Global.CharIndex.Giant_Slam : Global.CharIndex.Giant_Spin, attack);
		giant.m_defenceShield = Effect("Giant.m_defenceShield");
		giant.m_userPrefab = Effect("Giant.m_userPrefab");
		if (giant is GiantSpin)
			((GiantSpin)(Giant)giant).m_giantType = spin;
		return giant;
	}

	/// <summary>A launcher: its laser "child/Laser" and the points it fires from (its FindChild paths), its shield.</summary>
	static T Launcher<T>(GameObject go, Global.CharIndex type, params string[] points) where T : Launcher
	{
		T launcher = Script<T>(go, type, BaseCharacterAi.AttackType.OneShot);
		foreach (string path in points.Concat(new[] { "child/Laser" }))
		{
			Transform parent = go.transform;
			foreach (string part in path.Split('/'))
				parent = parent.Find(part) ?? Child(parent.gameObject, part).transform;
		}
		launcher.m_defenceShield = Effect("Launcher.m_defenceShield");
		return launcher;
	}

	/// <summary>A buff an enemy's weapon carries, lasting seconds.</summary>
	static T WeaponBuff<T>(string name, float seconds) where T : Buff
	{
		return Field("Enemy.m_buffPrefabViaWeapon/" + name, go => Add<T>(go).m_buffTime = seconds).GetComponent<T>();
	}

	static Buff Poison()
	{
		ChangeAttrIntervalPoisonBuff poison = WeaponBuff<ChangeAttrIntervalPoisonBuff>("Poison", 3);
		poison.m_damageHpValue = 5;
		return poison;
	}

	/// <summary>An effect that shows a moment and goes (EffectAutoDestruct).</summary>
	static GameObject Effect(string field)
	{
		return Field(field, go => Add<EffectAutoDestruct>(go));
	}

	/// <summary>LevelInfo.m_tutorialManager, the tutorial a save's wave 1 runs: its TutorialManager, whose dialogs
	/// show their text in a child "String".</summary>
	public static GameObject Tutorial()
	{
		return Field("LevelInfo.m_tutorialManager", go =>
		{
			TutorialManager tutorial = Add<TutorialManager>(go);
			tutorial.m_dialog = Dialog("TutorialManager.m_dialog");
			tutorial.m_dialogLow = Dialog("TutorialManager.m_dialogLow");
			tutorial.m_dialogDismiss = Dialog("TutorialManager.m_dialogDismiss");
		});
	}

	static GameObject Dialog(string field)
	{
		return Field(field, go => Add<SpriteText>(Child(go, "String")));
	}

	/// <summary>A prefab held by a script's field: registered under the field's name and loaded as the
	/// scripts load theirs.</summary>
	public static GameObject Field(string key, Action<GameObject> setup)
	{
		if (!fields.Contains(key))
			Host.RegisterPrefab(key, setup);
		fields.Add(key);
		return (GameObject)Resources.Load(key);
	}
	static readonly HashSet<string> fields = new HashSet<string>();

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	public static T Add<T>(GameObject go, Type type = null) where T : Component
	{
		T c = (T)go.AddComponent(type ?? typeof(T));
		if (c is global::Gun)
			Child(Child(go, "child"), "Projectile");	// where the guns fire from (MachineGun, ExplodeGun)
		Scenes.Setup(c);
		return c;
	}
}
