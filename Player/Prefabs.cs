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
		return Field(field, go => Add<Bullet>(go).m_auraPrefab = null);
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

	/// <summary>The enemies a spawner sends. The waves' spawner data can't be had: the spawner sends one plain
	/// enemy (a Domo, the CharNum kind), with the Enemy script's defaults.</summary>
	public static void Enemies(Spawner spawner)
	{
		spawner.m_enemyPrefabs = new[] { Field("Spawner.m_enemyPrefabs/0", go =>
		{
			Actor actor = Add<Actor>(go);
			actor.m_characterType = Global.CharIndex.CharNum;
			Model(actor);
			Enemy enemy = Add<Enemy>(go);
			enemy.m_advancedVersion = enemy.m_buffPrefabViaWeapon = null;	// no advanced version, no buff
			enemy.m_userPrefab = BulletPrefab("Enemy.m_userPrefab");
			Actors(go, Global.ENEMY_TAG, Global.Enemy_Layer);
		}) };
		spawner.m_enemyNumber = new[] { 1 };
		spawner.m_spawnerConditionForLoop = null;	// a link to another spawner: none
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
