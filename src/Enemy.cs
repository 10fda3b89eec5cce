/*
 * Drives one hostile character: it picks and re-picks a target player, moves toward it or attacks
 * through its weapon, scales its stats from level-based curves, and on death records kill
 * statistics, spawns blueprint, coin or gem drops and removes itself from the level's enemy lists.
 * Start sets the first target, and AiUpdate re-picks it every 30 frames and hands it to BaseAI,
 * which applies control buffs before calling UpdateAttack or SetPositionAndMove. In network play
 * only the instance owning the network view chooses targets, and LateUpdate sends each change to
 * the others by RPC. Drops are spawned on the server or offline game and mirrored to clients
 * through the RPC_Event methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using StriveEnums;

public class Enemy : BaseCharacterAi
{
	// Configuration option: Developer should assign these values, but can leave some of their default values;

	public float m_baseHp = 10.0f;						// Enemy's HP
	public float m_baseExp = 1.0f;						// Amount of experience rewarded after kill the enemy

	/// <summary>
	/// Weight factor used by the experience and HP curves below, alongside the base values.
	/// </summary>
	public float m_weight = 1.0f;						// Proportion

	public bool m_isBoss;

	public float m_baseAttack = 1.0f;					// Enemy's base attack
	public float m_baseDefence = 1.0f;
	/// <summary>
	/// Extra multiplier used only by the experience and drop curves.
	/// </summary>
	public float m_bossBonus = 1.0f;

	public float m_baseDrop = 1.0f;

	public float m_coinDropRate = 1.0f;
	public float m_coinDropPercentage = 1.0f;

	[HideInInspector]
	public bool m_isAdv = false;
	public GameObject m_advancedVersion = null;
	public int m_advancedAddLevel = 30;

	public int m_drop = 1;
	public int m_mpDrop = 0;
	public float m_mpDropRate = 0.1f;

	public bool m_useExpDevelopmentCurve = true;
	public bool m_useHpDevelopmentCurve = true;
	public bool m_useAttackDevelopmentCurve = true;
	public bool m_useDefenceDevelopmentCurve = true;
	public bool m_useDropDevelopmentCurve = true;

	public enum EnemyAIType
	{
		Melee_Attack_Near,
		Ranged_Random,
		Ranged_Attack_The_Weak,
		Ranged_Real_Random,
	}

	public EnemyAIType m_aiType;

	[HideInInspector]
	public GameObject m_target;
	private GameObject m_lastEnemyTarget = null;
	[HideInInspector]
	public int m_targetShotNum = 0;

	private Spawner m_spawner;

	public GameObject m_userPrefab;

	public GameObject m_buffPrefabViaWeapon;
	public GameObject m_hurtEffect;							// When injured, the HUD half-red effect.
	public GameObject m_dieEffect;							// The explosion effect when character die.

	public GameObject m_hurtEffectNvidia;							// When injured, the HUD half-red effect.
	public GameObject m_dieEffectNvidia;

	[HideInInspector]
	public GameObject m_hurtSelectEffect;
	[HideInInspector]
	public GameObject m_dieSelectEffect;

	public bool m_isSelfExplode = false;

	// Global configable value
	[HideInInspector]
	public int m_NetworkRandomSeed = 100;

	public Spawner EnemySpawner {
		get {
			return m_spawner;
		}
		set {
			m_spawner = value;
		}
	}

	/// <summary>
	/// Time of Start; 0 means the one-time out-of-bounds check in AiOtherUpdate has already run.
	/// </summary>
	private float m_startTime = 0;
	/// <summary>
	/// Real-time start of the current SelectGemPos search; it must be set just before each call,
	/// because the search gives up 0.5 s after this value.
	/// </summary>
	private float m_selectPosStartTime = 0.0f;

	public override void Start()
	{
		base.Start();
		// Path finding starts before the first target is chosen so the actor can move as soon as
		// BaseAI runs.
		m_Actor.StartFindPath();

		if (m_target == null) {
			m_target = InitTarget(null);
		}

		m_hurtSelectEffect = m_hurtEffect;
		m_dieSelectEffect = m_dieEffect;
		// A networked copy not owned by this machine raises the mesh-creation event at the actor's
		// last position.
		if (Global.IsNetWork && !networkView.isMine)
		{
			Global.Event_CreateEnmeyMesh(
				m_Actor,
				m_Actor.LastPos,
				transform.rotation);
		}

		// These assignments run last, so the select-effect fields hold the Nvidia prefabs, and Die
		// instantiates the die one.
		m_hurtSelectEffect = m_hurtEffectNvidia;
		m_dieSelectEffect = m_dieEffectNvidia;

		m_startTime = Time.time;
	}

	/// <summary>
	/// The entrance of Enemy.cs Updater;
	/// </summary>
	public override void AiUpdate()
	{
		// Targets are re-evaluated only on every 30th frame, while BaseAI runs each update with
		// whatever target is current.
		if (Time.frameCount % 30 == 0) {
			m_target = RefreshTarget();
		}
		BaseAI(m_target, Actor.INVALID_POS);
	}

	public override void AiOtherUpdate()
	{
		base.AiOtherUpdate();
		// Runs once, about 20 s after Start: an enemy whose position is then outside the level's
		// character bounds on x or z is killed, and m_startTime is cleared so the check is not
		// repeated.
		if (m_startTime != 0 && Time.time - m_startTime > 20.0f) {
			m_startTime = 0;
			if (LevelInfo.Active) {
				Vector3 pos = m_Actor.LastPos;
				if (pos.x < LevelInfo.Active.CharMinX || pos.x > LevelInfo.Active.CharMaxX ||
				    pos.z < LevelInfo.Active.CharMinZ || pos.z > LevelInfo.Active.CharMaxZ) {
					Die();
				}
			}
		}
	}

	protected override void CreateWeapon()
	{
		// Maps the attack type to a named weapon equip; the buff prefab is then attached to
		// whatever weapon the actor holds.
		if (m_attackType == AttackType.OneShot) {
			m_Actor.ChangeEquip("enemy_null_ranged", Actor.EquipEnum.Weapon, false);
		} else if (m_attackType == AttackType.Melee) {
			m_Actor.ChangeEquip("enemy_null_melee", Actor.EquipEnum.Weapon, false);
		} else if (m_attackType == AttackType.Melee_Hold) {
			m_Actor.ChangeEquip("enemy_null_melee_hold", Actor.EquipEnum.Weapon, false);
		} else if (m_attackType == AttackType.Continous_Buff) {
			m_Actor.ChangeEquip("enemy_null_continous_buff", Actor.EquipEnum.Weapon, false);
		} else if (m_attackType == AttackType.Continous_Attack) {
			m_Actor.ChangeEquip("enemy_null_continous_attack", Actor.EquipEnum.Weapon, false);
		} else if (m_attackType == AttackType.LayMine) {
			m_Actor.ChangeEquip("enemy_null_minelayer", Actor.EquipEnum.Weapon, false);
		}

		if (m_attackType == AttackType.MultiShot) {
			m_Actor.ChangeEquip("enemy_null_ranged_multi", Actor.EquipEnum.Weapon, false);
		}

		((Weapon)m_Actor.GetEquip(Actor.EquipEnum.Weapon)).buffPrefab = m_buffPrefabViaWeapon;
	}

	protected override void CreateTrinket()
	{
		// Do NOT do anything;
	}

	public override void CreateArmors()
	{
		// Do NOT do anything here.
	}
	
	/// <summary>
	/// Kill statistics are counted before base.Die, and the actor is destroyed only at the end,
	/// after drops, list removal and the die effect.
	/// </summary>
	public override void Die()
	{
		// Statistics data;
		CalculateEnemyKillNum();

		base.Die();

		// The collider becomes a trigger so the dying body no longer blocks other objects.
		collider.isTrigger = true;

		Vector3 lastPos = m_Actor.LastPos;
		// Drops need both the active pack and a spawner; an enemy without a spawner drops nothing.
		if (UserPack.Active && EnemySpawner)
		{
			bool bResetDropType = false;

			// Initialize blueprint drop here;
			if (m_Actor.m_isBlueprintActor)
			{
				// Each blueprint entry gets its own roll; the first roll at or under its rate
				// wins, the loop stops, and bResetDropType suppresses the coin and gem drops for
				// this kill.
				for (int i = 0; i < EnemySpawner.m_blueprint.Length; ++ i)
				{
					float rate = EnemySpawner.m_blueprintRate[i];
					float percentage = UnityEngine.Random.Range(0, 1.0f);
					if (percentage <= rate && rate > 0)
					{
						string equipName = EnemySpawner.m_blueprint[i];
						int equipNameId = EnemySpawner.m_blueprintNameId[i];
						// Spawned locally only if not already owned and the game is offline or
						// this is the server; the receiving RPC repeats the ownership check on
						// each client.
						if (!LevelInfo.HasBlueprint(equipName) && (!Global.IsNetWork || Network.isServer))
						{
							UserPack.Active.InitBlueprint(lastPos, equipName, equipNameId);
						}

						if (Global.IsNetWork && Network.isServer)
						{							
							CallEnemyDropBlueprint(
								lastPos,
								EnemySpawner.m_blueprint[i],
								EnemySpawner.m_blueprintNameId[i]);
						}

						bResetDropType = true;
						break;
					}
				}
			}

			if (!bResetDropType)
			{
				if (EndlessLevel.Active)
				{
					// Endless mode: the server or offline game spawns the coins locally, and the
					// server also sends them to the other players; a networked client spawns
					// nothing itself.
					int coinDrop = EndlessLevel.Active.GetBaseMoneyDrop(m_coinDropRate, m_coinDropPercentage);
					if (coinDrop > 0)
					{
						if (!Global.IsNetWork)
						{
							UserPack.Active.InitCoin(lastPos, coinDrop);
						}
						else if (Network.isServer)
						{
							UserPack.Active.InitCoin(lastPos, coinDrop);
							CallEnemyDropMoney(lastPos, coinDrop);
						}
					}

					// Each gem is placed on its own walkable spot, so the search timer is
					// restarted before every SelectGemPos call.
					int gemDrop = EndlessLevel.Active.GetGemDrop(m_isBoss, m_isAdv, m_Actor.m_level);
					if (gemDrop > 0)
					{
						for (int i = 0; i < gemDrop; ++ i)
						{
							m_selectPosStartTime = Time.realtimeSinceStartup;
							Vector3 pos = SelectGemPos(lastPos);

							if (!Global.IsNetWork)
							{
								UserPack.Active.InitGem(pos, 1);
							}
							else if (Network.isServer)
							{
								UserPack.Active.InitGem(pos, 1);
								CallEnemyDropGem(pos, 1);
							}
						}
					}
				}
				else
				{
					// Outside endless mode the spawner decides the coin amount, and there are no
					// gem drops.
					int coinDrop = EnemySpawner.GetEnemyCoinDrop();
					if (coinDrop > 0)
					{
						if (!Global.IsNetWork)
						{
							UserPack.Active.InitCoin(lastPos, coinDrop);
						}
						else if (Network.isServer)
						{
							UserPack.Active.InitCoin(lastPos, coinDrop);
							CallEnemyDropMoney(lastPos, coinDrop);
						}
					}
				}
			}
		}

		if (LevelInfo.Active)
		{
			LevelInfo.Active.m_currentEnemyObjects.Remove(gameObject);
			LevelInfo.Active.m_currentEnemyActors.Remove(m_Actor);
			LevelInfo.Active.Event_RefreshBoss();

			// Counts kills in a row while time freeze is active and resets the count on any kill
			// without it.
			if (LevelInfo.Active.ActiveTimeFreeze)
			{
				LevelInfo.Active.m_killNumberDuringTimeFreeze ++;
			}
			else 
			{
				LevelInfo.Active.m_killNumberDuringTimeFreeze = 0;
			}
		}

		// Create die effect;
		if (m_dieSelectEffect)
		{
			GameObject effectObject = (GameObject)GameObject.Instantiate(m_dieSelectEffect, lastPos, transform.rotation);
			Vector3 effectPos = lastPos;
			// The die effect is placed at the enemy's x and z but a fixed height of 0.1.
			effectPos.y = 0.1f;
			effectObject.transform.position = effectPos;
			EffectAutoDestruct effectAD = effectObject.GetComponent<EffectAutoDestruct>();
			if (effectObject.animation != null && effectAD == null)
			{
			}
		}

		// Destroy the object to modify LevelInfo.Active.m_currentCharActors
		m_Actor.DestroyActor();
	}

	/// <summary>
	/// Tries random points until A* reports a walkable node, returning the enemy's own position if
	/// none is found 0.5 s after m_selectPosStartTime. One index serves both axes, so the point
	/// lies 2 to 3 units away in one of two diagonal squares: for pos (10, 0, 10) either x and z in
	/// 7..8 or both in 12..13.
	/// </summary>
	public Vector3 SelectGemPos(Vector3 pos)
	{
		float xmin = 2.0f;
		float xmax = 3.0f;

		float[] xs = new float[2];
		float[] zs = new float[2];
		while (true)
		{
		xs[0] = UnityEngine.Random.Range(pos.x - xmax, pos.x - xmin);
		xs[1] = UnityEngine.Random.Range(pos.x + xmin, pos.x + xmax);
		zs[0] = UnityEngine.Random.Range(pos.z - xmax, pos.z - xmin);
		zs[1] = UnityEngine.Random.Range(pos.z + xmin, pos.z + xmax);
		int index = UnityEngine.Random.Range(0, 2);
		
		Vector3 newTarget = new Vector3(xs[index], pos.y, zs[index]);
		if(AstarPath.IsPosNodeWalkable(newTarget))
		{
			return newTarget;
		}

		if ((Time.realtimeSinceStartup - m_selectPosStartTime) >= 0.5f)
		{
			return pos;
		}
		}
	}
	
	/// <summary>
	/// The player's own kill record is updated only on the machine that owns the killer in network
	/// play, or always offline; the endless kill counters on the killer's CharacterAi are raised on
	/// the server and sent to the others, or raised locally offline.
	/// </summary>
	public void CalculateEnemyKillNum()
	{
		// Statistic data;
		// Local Sever compute them together, Net work only server compute;
		if (Global.IsNetWork)
		{
			if (Attacker && Attacker.networkView && Attacker.networkView.isMine)
			{
				DataCache.CurrentPlayerInfo.AddEnemyKillNum(
					UICharacterSelect.SelectCharacterType,
					m_Actor.m_characterType,
					1);	
			}
		}
		else
		{
			DataCache.CurrentPlayerInfo.AddEnemyKillNum(
				UICharacterSelect.SelectCharacterType,
				m_Actor.m_characterType,
				1);
		}

		if (Attacker)
		{
			if (Global.IsNetWork)
			{
				if (Network.isServer)
				{
					CharacterAi ai = (CharacterAi)Attacker.GetComponent<CharacterAi>();
					if (ai)
					{
						ai.Endless_EnemyKilledNumber ++;
						ai.networkView.RPC("RPC_EventCallEnemyKilledNumber", RPCMode.Others, ai.Endless_EnemyKilledNumber);

						if (m_isBoss)
						{
							ai.Endless_BossKilledNumber ++;
							ai.networkView.RPC("RPC_EventCallBossKilledNumber", RPCMode.Others, ai.Endless_BossKilledNumber);
						}
					}
				}
			}
			else
			{
				CharacterAi ai = (CharacterAi)Attacker.GetComponent<CharacterAi>();
				if (ai)
				{
					ai.Endless_EnemyKilledNumber ++;
					if (m_isBoss)
					{
						ai.Endless_BossKilledNumber ++;
					}
				}
			}
		}
	}

	/// <summary>
	/// This method is for Init if use melee or ranged_random type, 
	/// PS: hungter will use ranged_Real_Random type, NOT like merchant or dragon(all of them use Ranged_Random type), 
	/// </summary>
	/// <returns>
	/// The target.
	/// </returns>
	/// <param name='exception'>
	/// Exception.
	/// </param>
	protected virtual GameObject InitTarget(GameObject exception)
	{
		// A non-owning network copy keeps its current target and waits for the owner's RPC.
		if (!NetworkCheckEnemyNeedChangeTarget())	return m_target;

		GameObject target = m_target;

		// Works on a copy of the level's character list so removing the excluded object leaves the
		// level's list unchanged.
		List<GameObject> livingChars = new List<GameObject>(LevelInfo.Active.m_currentCharObjects); 
		// Exclude invalid character;
		if (livingChars.Contains(exception))
		{
			livingChars.Remove(exception);
		}
		
		GameObject[] livingCharsArray = livingChars.ToArray();

		switch (m_aiType)
		{
		case EnemyAIType.Melee_Attack_Near:
		case EnemyAIType.Ranged_Random:
		case EnemyAIType.Ranged_Real_Random:
			// Picks the nearest character by squared distance from the actor's last position; null
			// entries are skipped but index 0 is the starting candidate.
			if(livingCharsArray.Length > 0)
			{
				int shortestIndex = 0;
				for(int i = 0; i<livingCharsArray.Length; ++i)
				{
					if (livingCharsArray[i])
					{
						Vector3 toSelf = m_Actor.LastPos;
						if ((toSelf - livingCharsArray[i].transform.position).sqrMagnitude < 
						    (toSelf - livingCharsArray[shortestIndex].transform.position).sqrMagnitude)
						{
							shortestIndex = i;
						}
					}
				}
				target = livingCharsArray[shortestIndex];
			}
			break;
		// Picks the character with the lowest Hitpoint, starting from the first entry.
		case EnemyAIType.Ranged_Attack_The_Weak:
			if(livingCharsArray.Length > 0)
			{
				target = livingCharsArray[0];
				foreach(GameObject character in livingCharsArray)
				{
					if (character)
					{
						Actor comp = character.GetComponent(typeof(Actor)) as Actor;
						Actor comp2 = target.GetComponent(typeof(Actor)) as Actor;
						if(comp.Hitpoint < comp2.Hitpoint)
							target = character;
					}
				}
			}
			break;
		default:
			if(livingCharsArray.Length > 0)
			{
				target = livingCharsArray[0];
			}
			break;
		}

		return target;
	}

	/// <summary>
	/// Attention: Only need to judge from the server end. 
	/// For clients don't have the sense to refresh, they only passively receive messages from the server;
	/// </summary>
	/// <returns>
	/// The target.
	/// </returns>
	public virtual GameObject RefreshTarget()
	{
		// Only the owner or an offline game re-picks; without an active level the result is null,
		// and an invalid current target is first replaced through InitTarget.
		if (!NetworkCheckEnemyNeedChangeTarget())	return m_target;
		if (LevelInfo.Active == null)	return null;
		if(!Global.IsValidObject(m_target))
		{
			m_target = InitTarget(null);
		}

		GameObject target = m_target;
		GameObject[] arrayAllChars = LevelInfo.Active.m_currentCharObjects.ToArray();

		switch (m_aiType)
		{
		case EnemyAIType.Melee_Attack_Near:
			// Switches to a closer character. Positions are read from m_currentCharActors with the
			// same index as m_currentCharObjects, so the two lists must stay in the same order and
			// length.
			for(int i=0; i<arrayAllChars.Length; ++i)
			{
				GameObject obj = arrayAllChars[i];
				if (target && obj)
				{
					Vector3 toSelf = m_Actor.LastPos;
					if ((toSelf - LevelInfo.Active.m_currentCharActors[i].LastPos).sqrMagnitude < 
					    (toSelf - target.GetComponent<Actor>().LastPos).sqrMagnitude)
					{
						target = obj;
					}
				}
			}
			break;
		// Chooses at random among characters within the attack radius, only while the attack
		// cooldown is ready; otherwise the current target is kept.
		case EnemyAIType.Ranged_Random:
			List<GameObject> allChars = new List<GameObject>();
			for (int i = 0; i < arrayAllChars.Length; ++ i)
			{
				GameObject player = arrayAllChars[i];
				Vector3 currentCharPos = LevelInfo.Active.m_currentCharActors[i].LastPos;
				float sqrDis = (currentCharPos - m_Actor.LastPos).sqrMagnitude;
				float attackRadius = m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_RADIUS);
				if (sqrDis <= attackRadius * attackRadius)
				{
					allChars.Add(player);
				}
			}

			if (m_Actor.IsAttackCoolDown() && allChars.Count > 0)
			{
				int randomIndex = UnityEngine.Random.Range(0, allChars.Count);
				target = allChars[randomIndex];
			}
			break;
		case EnemyAIType.Ranged_Real_Random:
			// Keeps the target until its shot count reaches 0, then picks any character at random
			// and sets a new count; Random.Range with ints excludes the maximum, so the count is 3
			// or 4.
			if (m_targetShotNum == 0)
			{
				List<GameObject> realAllChars = new List<GameObject>();
				foreach (GameObject player in arrayAllChars)
				{
					realAllChars.Add(player);
				}

				if (m_Actor.IsAttackCoolDown() && realAllChars.Count > 0)
				{
					int randomIndex = UnityEngine.Random.Range(0, realAllChars.Count);
					target = realAllChars[randomIndex];

					m_targetShotNum = UnityEngine.Random.Range(3, 5);
				}
			}
			break;
		case EnemyAIType.Ranged_Attack_The_Weak:
			if(arrayAllChars.Length > 0)
			{
				target = arrayAllChars[0];
				foreach(GameObject character in arrayAllChars)
				{
					Actor comp = character.GetComponent(typeof(Actor)) as Actor;
					Actor comp2 = target.GetComponent(typeof(Actor)) as Actor;
					if(comp.Hitpoint < comp2.Hitpoint)
						target = character;
				}
			}
			break;
		default:
			// Fills in the first character only when there is no target at all.
			if(arrayAllChars.Length > 0 && m_target == null)
			{
				target = arrayAllChars[0];
			}
			break;
		}

		return target;
	}

	/// <summary>
	/// True offline, or in network play only when this instance owns its network view; every other
	/// network copy gets false.
	/// </summary>
	public bool NetworkCheckEnemyNeedChangeTarget()
	{
		if (Global.IsNetWork)
		{
			if (networkView && networkView.isMine)
				return true;
		}
		else
		{
			return true;
		}

		return false;
	}

	public void Event_SynEnmeyTarget(GameObject target)
	{
		m_target = target;
	}

	private void LateUpdate()
	{
		if (Global.IsNetWork)
		{
			// Sends the target's view ID only when it changed since the last frame and both sides
			// have network views; the last target is recorded every frame anyway so a change is
			// sent just once.
			if (m_lastEnemyTarget != m_target && networkView && networkView.isMine && m_target && m_target.networkView)
			{
				CallSetEnmeyTraget(m_target.networkView.viewID);
			}
			m_lastEnemyTarget = m_target;
		}
	}

	/// <summary>
	/// Update Character's use method with the Equip(); 
	/// Will call the individualized Equip function if use Enemy struct.
	/// </summary>
	/// <param name='selectTarget'>
	/// Select target.
	/// </param>
	/// <param name='selectPoint'>
	/// Select point.
	/// </param>
	public override void BaseAI(GameObject selectTarget, Vector3 selectPoint)
	{
		// if I'm dead, don't update! Dead state will be updated at Die();
		if (m_Actor.IsDead() || m_Actor.IsVanishing() || m_Actor.IsTeleporting()) return;

		// Update Buff
		GameObject buffCaster = null;
		// FIX_POS pulls the enemy toward the buff caster by at most buffParams[0] per axis, and
		// only on an axis whose offset is over 0.5. With an x offset of 3 and a parameter of 0.2,
		// x moves by +0.2; with 0.4 it does not move. The rest of the AI is skipped that frame.
		float[] buffParams = new float[Global.CARE_PARAM_NUM];
		if (m_Actor.BuffCare(Buff.BuffCareEnum.FIX_POS, ref buffCaster, ref buffParams))
		{
			if (buffCaster)
			{
				Vector3 currPos = buffCaster.transform.position - m_Actor.LastPos;
				float cPosX = 0, cPosZ = 0;
			 	
				if (Mathf.Abs(currPos.x) > 0.5f)
				{
					cPosX = currPos.x/Mathf.Abs(currPos.x);
				}

				if (Mathf.Abs(currPos.z) > 0.5f)
				{
					cPosZ = currPos.z/Mathf.Abs(currPos.z);
				}

				cPosX *= Mathf.Min(Mathf.Abs(currPos.x), Mathf.Abs(buffParams[0]));
				cPosZ *= Mathf.Min(Mathf.Abs(currPos.z), Mathf.Abs(buffParams[0]));

				transform.position += new Vector3(cPosX, 0, cPosZ);
			}

			return;
		}

		// A dizzy enemy only plays its dizzy behaviour this frame.
		if (m_Actor.BuffCare(Buff.BuffCareEnum.DIZZY, ref buffCaster, ref buffParams))
		{
			DoDizzy();
			return;
		}

		// A target-select buff overrides the chosen target with its caster while the caster is
		// still valid.
		if(m_Actor.BuffCare(Buff.BuffCareEnum.TARGET_SELECT, ref buffCaster, ref buffParams) && Global.IsValidObject(buffCaster))
		{
			selectTarget = buffCaster;
		}

		Weapon weapon = (Weapon)m_Actor.GetEquip(Actor.EquipEnum.Weapon);

		// seltarget is killEnemy, should reset as null;
		if (!Global.IsValidObject(selectTarget))
		{
			selectTarget = null;
		}
		m_selectTarget = selectTarget;

		if (!weapon)
			return;
		else
		{
			if (selectTarget)
			{
				LastTarget = selectTarget;
				// Out of range the enemy moves, except a melee attacker whose attack or attack-end
				// animation is still playing, which holds its place until the swing finishes.
				if (m_Actor.IsInAttackRadius(selectTarget))
				{
					// the distance is a suitable distance to attack
					UpdateAttack(weapon, selectTarget);
				}
				else if (!((m_attackType == AttackType.Melee || m_attackType == AttackType.Melee_Hold) && 
				           (AnimationManager.IsPlaying(transform, m_currentAttackAnim) || 
				 			AnimationManager.IsPlaying(transform, m_currentAttackEndAnim))))
				{
					SetPositionAndMove(selectTarget);
				}
			}
			else
			{
				// With no target the enemy stops where it stands.
				m_Actor.TargetMovePosition = m_Actor.LastPos;
				m_Actor.SetActorStop(true);
			}
		}
	}

	/// <summary>
	/// Update the control animation for Character
	/// </summary>
	/// <param name='weapon'>
	/// The use Weapon.
	/// </param>
	/// <param name='target'>
	/// Moving direction
	/// </param>
	public override void UpdateAttack(Weapon weapon, GameObject target)
	{
		if(weapon == null)
		{
			return;
		}
		
		if(target == null)
			return ;
		
		m_Actor.SetActorStop(true);
		// The attack starts only once the actor's facing value toward the target is above 0.95.
		float face = m_Actor.MoveToward(target);
		
		if(face > 0.95f)
		{            
			switch (m_attackType)
			{
				// Attack once when interval reach;
			case AttackType.OneShot:
			case AttackType.Melee:
			case AttackType.LayMine:
			case AttackType.MultiShot:
				if(m_Actor.IsAttackCoolDown())
				{
					string moveAnim = Global.Animation_Attack;
					string standAnim = Global.Animation_Attack_End;
					
					m_currentAttackAnim = moveAnim;
					m_currentAttackEndAnim = standAnim;

					// attack speed factor multiply with animation
					float attackSpeedFactor = 1.0f;
					GameObject buffCaster = null;
					float[] buffParams = new float[Global.CARE_PARAM_NUM];
					if(m_Actor.BuffCare(Buff.BuffCareEnum.ATTACK_SPEED, ref buffCaster, ref buffParams))
					{
						attackSpeedFactor = buffParams[0];
					}

					float tmpAttackTab = m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_TAB);
					float originalTotalAttackTime = tmpAttackTab;
					originalTotalAttackTime = AnimationManager.GetLength(transform, moveAnim) + 
						AnimationManager.GetLength(transform, standAnim);
					// When the attack and attack-end animations, at the buffed speed, are longer
					// than ATTACK_TAB, the speed factor is raised so they fit. Animations of 1.0
					// and 0.5 s with ATTACK_TAB 1.0 and factor 1 give a factor of 1.5, so both
					// finish in 1 s and the hit time below becomes 1.0 / 1.5 = 0.67 s.
					if(originalTotalAttackTime / attackSpeedFactor > tmpAttackTab)
					{
						if (tmpAttackTab != 0)
						{
							float tab = originalTotalAttackTime / tmpAttackTab;
							attackSpeedFactor = tab;
						}
					}
					
					AnimationManager.PlayAnimation(transform, moveAnim, attackSpeedFactor);
					AnimationManager.PlayAnimation(transform, standAnim, true, attackSpeedFactor);
					AnimationManager.PlayAnimation(transform, Global.Animation_Idle, 
					                               true, WrapMode.Loop, attackSpeedFactor);

					// Each attack uses up one of the shots that keep a Ranged_Real_Random target.
					m_targetShotNum = m_targetShotNum <= 0 ? 0 : m_targetShotNum - 1;

					// Prepare buffObject for shot needed for server;
					weapon.SetTarget(target);

					// When attack animation finished, do effect.
					weapon.SetDamage(m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_POW));
					// Target, damage and attacked objects are set on the weapon before the effect
					// plays, since the hit lands when the attack animation time elapses.
					weapon.PrepareObjectsAttacked(target);
					weapon.PlayEffect(moveAnim, attackSpeedFactor);
					weapon.SetAttackTime(AnimationManager.GetLength(transform, moveAnim)/attackSpeedFactor);
					
					PostAttack();
					
					m_Actor.PlaySound(m_Actor.m_attackAudio);
					m_Actor.ActorState = Actor.State.Attack;
				}
				break;
			}
		}
	}

	public override float GetBasicMaxExp(int level)
	{
		if (m_useExpDevelopmentCurve)
		{
			// With the curve on, bonus 1, base exp 1, weight 1 and level 10 give 2 + 5 = 7 before
			// rounding; results under 1 become 1. With it off, the actor's own exp value is used.
			float dropExp = Global.Round(m_bossBonus * m_baseExp * level * 0.2f + m_weight * m_baseExp * level * 0.5f);
			if (dropExp < 1)
				return 1;
			return dropExp;
		}
		else if (m_Actor)
		{
			return m_Actor.m_exp;
		}
		return 0;
	}
	
	public override float GetBasicMaxHp(int level)
	{
		if (m_useHpDevelopmentCurve)
		{
			// Level is also a divisor here, so the curve expects a level of at least 1. Weight 1,
			// base HP 10 and level 10 give (20 + 4) * 10 = 240, doubled to 480 when the level has
			// two characters.
			float calMaxHp = Global.Round((m_weight * m_baseHp * level * 0.2f + 4.0f * m_baseHp / level) * level);
			if(LevelInfo.Active && LevelInfo.Active.m_charNum == 2){
				calMaxHp *= 2;	
			}
			if (calMaxHp < 1)
				return 1;
			return calMaxHp;
		}
		else if (m_Actor) 
		{
			return m_Actor.m_hp;
		}
			
		return 0;
	}

	public override float GetBasicAttack(int level)
	{
		if (m_useAttackDevelopmentCurve)
		{
			// Base attack 1 at level 10 gives 8.33 + 5.56 + 0.45, about 14.34 before rounding, and
			// never less than 1.
			float calAttack = Global.Round(1.0f * level * level * m_baseAttack / 12.0f + level * m_baseAttack * 5.0f / 9.0f 
			+ m_baseAttack * 5.0f / (level + m_baseAttack));
			if (calAttack < 1.0f)
				return 1;
			return calAttack;
		}
		else if (m_Actor) {
			return m_Actor.m_attackPower;
		}
		return 0;
	}
	
	public override float GetBasicDefence(int level)
	{
		if (m_useDefenceDevelopmentCurve)
		{
			// Base defence 1 at level 10 gives 13.33 before rounding; negative results become 0,
			// and -1 is returned only without the curve and without an actor.
			float calDefence = Global.Round(m_baseDefence * level * 4.0f / 3.0f);
			if (calDefence < 0.0f) 
				return 0.0f;
			return calDefence;
		}
		else if (m_Actor) {
			return m_Actor.m_defence;
		}
		 
		return -1;
	}
	
	/// <summary>
	/// Get the DropNumber of the enemy, it is equal to GameObject count;
	/// </summary>
	/// <returns>
	/// The drop.
	/// </returns>
	public virtual int GetDrop(int level)
	{
		if (m_useDropDevelopmentCurve)
		{
			// Base drop 1, bonus 1 and level 9 give 1 + 1.29 = 2.29, which is rounded and then
			// cast to int.
			int enemyDrop = (int)Global.Round(m_baseDrop * m_bossBonus * level / 9.0f + level * m_baseDrop / 7.0f);
			if (enemyDrop < 0)
				return 0;
			return enemyDrop;
		}		

		if (m_Actor) {
			return m_drop;
		}
		return 0;
	}

	
	public void CallSetEnmeyTraget(NetworkViewID viewId)
	{
		if (networkView)
		{
			networkView.RPC("RPC_EventCallSetEnmeyTraget", RPCMode.Others, viewId);
		}
	}
	
	[RPC]
	protected void RPC_EventCallSetEnmeyTraget(NetworkViewID viewId)
	{
		// Finds the character whose network view ID matches; if none matches, the current target
		// is left as it is.
		if (LevelInfo.Active)
		{
			GameObject newTarget = null;
			for (int i = 0; i < LevelInfo.Active.m_currentCharObjects.Count; ++i)
			{
				GameObject obj = LevelInfo.Active.m_currentCharObjects[i];
				if (obj && obj.networkView && obj.networkView.viewID == viewId)
				{
					newTarget = obj;
					break;
				}
			}

			if (newTarget)
			{
				Enemy enemy = GetComponent<Enemy>();
				if (enemy)
				{
					enemy.Event_SynEnmeyTarget(newTarget);
				}
			}
		}
	}

	public void CallEnemyDropGem(Vector3 pos, int num)
	{
		if (networkView)
		{
			networkView.RPC ("RPC_EventEnmeyDropGem", RPCMode.Others,
			                 new object[]{pos, num});
		}
	}
	
	[RPC]
	protected void RPC_EventEnmeyDropGem(Vector3 pos, int num)
	{
		if (UserPack.Active)
		{
			UserPack.Active.InitGem(pos, num);
		}
	}

	public void CallEnemyDropMoney(Vector3 pos, int num)
	{
		if (networkView)
		{
			networkView.RPC ("RPC_EventEnmeyDropMoney", RPCMode.Others,
			                 new object[]{pos, num});
		}
	}
	
	[RPC]
	protected void RPC_EventEnmeyDropMoney(Vector3 pos, int num)
	{
		if (UserPack.Active)
		{
			UserPack.Active.InitCoin(pos, num);
		}
	}
	
	public void CallEnmeyInitLevel(int level)
	{
		if (networkView)
		{
			// Necessary message, make sure transfered in 100%
			networkView.RPC("RPC_EventEnmeyInitLevel", RPCMode.OthersBuffered, level);
		}
	}
	
	[RPC]
	protected void RPC_EventEnmeyInitLevel(int enmeyLevel)
	{
		// Rebuilds the actor's attributes for the level sent by the owner.
		m_Actor.Event_InitActorAttr(enmeyLevel, 0);
	}

	public void CallSynActorRandomSeed(int seed)
	{
		if (networkView)
		{
			networkView.RPC("RPC_EventCallSynActorNetworkRandomSeed", RPCMode.Others, seed);
		}
	}

	[RPC]
	protected void RPC_EventCallSynActorNetworkRandomSeed(int seed)
	{
		m_NetworkRandomSeed = seed;
	}

	public void CallEnemyDropBlueprint(Vector3 pos, string equipName, int nameId)
	{
		if (networkView)
		{
			networkView.RPC ("RPC_EventEnmeyDropBlueprint", RPCMode.Others,
			                 new object[]{pos, equipName, nameId});
		}
	}
	
	[RPC]
	protected void RPC_EventEnmeyDropBlueprint(Vector3 pos, string equipName, int nameId)
	{
		// Each receiving client skips the blueprint if its level already has it.
		if (UserPack.Active && !LevelInfo.HasBlueprint(equipName))
		{
			UserPack.Active.InitBlueprint(pos, equipName, nameId);
		}
	}
}
