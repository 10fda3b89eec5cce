/*
 * Implements a chain ray weapon and several melee weapons on top of a shared Weapon base.
 * RayWeaponOld hits m_target, then fires child rays from that target to nearby objects, choosing
 * the lowest health ratio first. Meanwhile an energy value in 0..1 climbs during the attack
 * animation and raises damage, particle size or ray count, depending on m_type. Sword gives melee
 * weapons a cooldown-gated effect object. Blade adds area hits limited to a forward cone,
 * MeleeHoldWeapon swaps the cone for a radius check around the weapon bone, and Fist attaches a
 * second fist to the left forearm.
 */
using UnityEngine;
using System.Collections.Generic;

public class RayWeaponOld : Weapon
{
    /// <summary>
    /// EnergyUp scales damage and ray particle size with energy, QuantityUp adds child rays with
    /// energy, and NoStrengthen uses neither.
    /// </summary>
    public enum Type
    {
	
		NoStrengthen,
		EnergyUp,
		QuantityUp,
	}
    /// <summary>
    /// Sizes the child effect pool and bounds the child-ray loop, so no more than 10 child rays
    /// fire even when buffs or energy ask for more.
    /// </summary>
    private static int m_maxChildRayNum = 10;
	
	public Type m_type = Type.EnergyUp;
	
	public GameObject m_effectPrefab;
	protected GameObject m_effectObject;
	protected GameObject[] m_childEffectObject = new GameObject[m_maxChildRayNum];
	
	public int m_initChildRayNum;
	/// <summary>
	/// Counts the main target plus every child hit whose tag differs from the owner's, rebuilt on
	/// each UpdateAttack.
	/// </summary>
	[HideInInspector]
	public int m_ChainedEnemyTotalNumber;
    public float m_childRayMaxDistance = 3.5f;
    public float m_mainDamageProportion = 1.0f;	// 本体伤害比例
    public float m_childRayDamageProportion = 0.30f;	// 分成的子弹的伤害比率
	
	//---------------------------------------
	public float m_energy;
	public float m_energyIncreaseSpeed = 0.2f;
	public float m_energyDecreaseSpeed = 0.3f;
	public float m_minDamageProportion = 0.5f;
    public float m_maxDamageProportion = 5.0f;
	public float m_minAdditionalChildRayNum;
	public float m_maxAdditionalChildRayNum = 3;
	//---------------------------------------
	
	public override void Start ()
    {
		base.Start();
		
		// An enemy owner's m_userPrefab replaces the assigned effect prefab before any effect
		// objects are built.
		Enemy enemy = m_owner.GetComponent<Enemy>();
		if (enemy)
		{
			m_effectPrefab = enemy.m_userPrefab;
		}
		
		// Builds one main effect plus a full pool of child effects up front, all parented to the
		// weapon, so attacks only retarget and re-emit them.
		if (m_effectPrefab)
		{
			m_effectObject = (GameObject)Instantiate(m_effectPrefab);
			m_effectObject.transform.parent = transform;
			
			for (int index = 0; index < m_childEffectObject.Length; ++index)
            {
				m_childEffectObject[index] = (GameObject)Instantiate(m_effectPrefab);
				m_childEffectObject[index].transform.parent = transform;
			}
		}
	}
	
	public override void EquipmentUpdate()
	{
		base.EquipmentUpdate();
		
		Actor actor = m_owner.GetComponent<Actor>();
		if (actor)
        {
			// Outside the attack animation every ray is stopped and energy drains; during it the
			// attack is applied and energy builds.
			if (!AnimationManager.IsPlaying(m_owner.transform, Global.Animation_Attack))
            {
				StopEffect();

				m_energy -= (m_energyDecreaseSpeed * Time.deltaTime);
				if (m_energy < 0.0f)
                {
					m_energy = 0.0f;
				}
			}
            else
            {
				UpdateAttack();
				
				m_energy += (m_energyIncreaseSpeed * Time.deltaTime);
				if (m_energy > 1.0f)
                {
					m_energy = 1.0f;
				}
				
				if (m_type == Type.EnergyUp && m_effectObject)
                {
					InjectorRay injectorRay = m_effectObject.GetComponent<InjectorRay>();
					Particle[] particles = injectorRay.particles;
					for (int index = 0; index < particles.Length; ++index)
                    {
						// Scales from each particle's stored base size, so sizes do not compound
						// across frames; at full energy particles are twice their base size.
						particles[index].size = injectorRay.particleSize[index] * (1 + m_energy);
					}
				}
			}
		}
		
		FixEffectPos();
	}
	
	public override void SetAttackTime(float time)
    {
	}
	
	public override void UpdateAttack()
    {
		if (m_target)
        {
			int currentChildRayNum;
		    float childRayMaxDistance;
            float mainDamageProportion;	// 本体伤害比例
            float childRayDamageProportion;	// 分成的子弹的伤害比率
			
			// Starts from the inspector values, then lets a chain-cure buff on the owner override
			// them.
			BuffCare(out currentChildRayNum, out childRayMaxDistance, out mainDamageProportion, out childRayDamageProportion);

            if (m_type == Type.QuantityUp)
            {
				// Truncated toward zero: with min 0, max 3 and energy 0.5 this adds (int)1.5 = 1
				// extra ray, and at full energy it adds 3.
				currentChildRayNum += (int)(m_minAdditionalChildRayNum + m_energy * (m_maxAdditionalChildRayNum - m_minAdditionalChildRayNum));
			}
			
			List<GameObject> objectsFound;

			// The target's tag picks the candidate pool, so child rays only reach objects on the
			// same side as the main target.
			if (m_target.tag == Global.ENEMY_TAG)
            {
				objectsFound = LevelInfo.Active.m_currentEnemyObjects;
			}
            else
            {
        		objectsFound = LevelInfo.Active.m_currentCharObjects;
			}

            List<GameObject> adjacentObjects = new List<GameObject>();

            foreach (GameObject go in objectsFound)
		    {
                // Distance is measured from the main target, not from the owner, and the main
                // target itself is excluded.
                if ((Vector3.Distance(go.transform.position, m_target.transform.position) <= childRayMaxDistance) && (go != m_target))
                {
                    adjacentObjects.Add(go);
                }
			}
			
			// The main hit is emitted from the weapon, while each child ray below is emitted from
			// the main target, so all child rays fan out from one point instead of hopping.
			UpdateAttack(m_target, m_damage * mainDamageProportion, gameObject, m_effectObject);
            m_ChainedEnemyTotalNumber = 1;
			// child rays
            for (int index = 0; index < m_maxChildRayNum; ++index)
			{
				// Slots past the requested count, or left without a candidate, stop their effect
				// so rays from the previous attack do not linger.
				if (index < currentChildRayNum)
				{
					GameObject objAttcked = GetLowestHpObject(adjacentObjects);
					if (objAttcked)
					{
						UpdateAttack(objAttcked, m_damage*childRayDamageProportion, m_target, m_childEffectObject[index]);
						if(objAttcked.tag != m_owner.tag)
						{
						   m_ChainedEnemyTotalNumber++;	
						}
						// Removing the hit object ensures each object takes at most one child ray
						// per attack.
						adjacentObjects.Remove(objAttcked);
						objAttcked = null;
					}
					else
						StopEffect(m_childEffectObject[index]);
				}
				else
					StopEffect(m_childEffectObject[index]);
			}
		
			// Clearing the target means the next call does nothing until a new target is set.
			SetTarget(null);
		}
	}
	
    /// <summary>
    /// Starts from the first entry and replaces it only on a strictly lower Hitpoint/MaxHP ratio,
    /// so ties keep the earlier object; e.g. 50/200 (0.25) beats 30/100 (0.3). Entries lacking an
    /// Actor are never picked over the first. An empty list returns null.
    /// </summary>
    private GameObject GetLowestHpObject(List<GameObject> gos)
    {
        if (gos.Count > 0)
        {
            GameObject lowestObject = gos[0];
            foreach (GameObject go in gos)
            {
                if (go && lowestObject)
                {
                    Actor goActor = go.GetComponent<Actor>();
                    Actor lowestActor = lowestObject.GetComponent<Actor>();
                    if (goActor && lowestActor && (goActor.Hitpoint / goActor.GetActorAttr(Attribute.AttributeEnum.MaxHP) < lowestActor.Hitpoint / lowestActor.GetActorAttr(Attribute.AttributeEnum.MaxHP)))
                    {
                        lowestObject = go;
                    }
                }
            }
            return lowestObject;
        }
        return null;
    }
    
	/*
	 * target: who to hit
	 * damage: how much damage
	 * effectEmitter: where the ray effect starts
	 * effectObject: the ray effect to play
	 */
	public virtual void UpdateAttack(GameObject target, float damage, GameObject effectEmitter, GameObject effectObject)
    {
		if (m_type == Type.EnergyUp)
        {
			// Applied per hit, so it scales both main and child damage: the multiplier runs from
			// 0.5 at zero energy to 5 at full, e.g. 2.75 at energy 0.5.
			damage *= (m_minDamageProportion + m_energy*(m_maxDamageProportion - m_minDamageProportion));
		}
		
		bool couldDamage = true;
		Actor targetActor = target.GetComponent<Actor>();
		FlashEnemy myFlashEnemy = m_owner.GetComponent<FlashEnemy>();
		// When the flash enemy cannot damage, messages are skipped but the ray effect and buffs
		// below still apply.
		if (myFlashEnemy)
        {
			if (myFlashEnemy.CannotDamage())
            {
				couldDamage = false;
			}
		}
		
		if (couldDamage)
        {
			if (target.collider)
            {
				target.SendMessage("PlayHurtEffect", target.collider.bounds.center);
			}
            else
            {
				target.SendMessage("PlayHurtEffect", target.transform.position);
			}
		
			// SendMessage runs synchronously, so the target records its attacker before the damage
			// message arrives.
			target.SendMessage("SetAttacker", m_owner);
			target.SendMessage("OnApplySilenceDamage", damage);
			if (myFlashEnemy && targetActor && !targetActor.isImmortal())
            {
				myFlashEnemy.RecordHistoryDamage(target, damage);
			}
        }
	
		StartEffect(effectObject, effectEmitter, target);
		
		// Buffs go only to targets carrying an Actor, whether or not damage was dealt.
		if (targetActor)
		{
			Buff.AddBuffViaWeapon(buffPrefab, m_owner, target);
			
			foreach (GameObject skillBuff in m_skillSendBuff)
            {
                Buff.AddBuff(skillBuff, m_owner, target);
            }
		}
	}

    /// <summary>
    /// Each output keeps its inspector default unless the owner's chain-cure buff affects attacks.
    /// In that case the ray count always comes from careParams[0], truncated, and every other value
    /// is replaced only when the buff's matching flag is set.
    /// </summary>
    public virtual void BuffCare(out int currentChildRayNum, out float childRayMaxDistance, out float mainDamageProportion, out float childRayDamageProportion)
    {
        currentChildRayNum = m_initChildRayNum;
        childRayMaxDistance = m_childRayMaxDistance;
        mainDamageProportion = m_mainDamageProportion;
        childRayDamageProportion = m_childRayDamageProportion;

        bool careResult = true;
        GameObject careEffect = null;
        float[] careParams = new float[Global.CARE_PARAM_NUM];
        Buff buff = m_owner.GetComponent<Actor>().BuffCare(Buff.BuffCareEnum.CHAIN_CURE, ref careEffect, ref careParams);
        if (buff && buff is ChainCureBuff)
        {
            ChainCureBuff chainCureBuff = (ChainCureBuff)buff;
            careResult = chainCureBuff.m_affectAttack;
            if (careResult)
            {
                currentChildRayNum = (int)careParams[0];
                if (chainCureBuff.m_needChangeChildRayDistance)
                {
                    childRayMaxDistance = chainCureBuff.m_childRayDistance;
                }
                if (chainCureBuff.m_needChangeDamage)
                {
                    mainDamageProportion = chainCureBuff.m_mainDamageProportion;
                }
                if (chainCureBuff.m_needChangeChildDamage)
                {
                    childRayDamageProportion = chainCureBuff.m_childRayDamageProportion;
                }
            }
        }
    }

	/// <summary>
	/// Points the ray from startObject to endObject before emitting; a null effect is ignored.
	/// </summary>
	public void StartEffect(GameObject effectObject, GameObject startObject, GameObject endObject)
    {
		if (effectObject)
        {
			InjectorRay injectorRay = effectObject.GetComponent(typeof(InjectorRay)) as InjectorRay;
			injectorRay.Target = endObject;
			injectorRay.Emitter = startObject;
			injectorRay.Emit();
		}
	}

	public void StopEffect(GameObject effect)
    {
		if (effect)
        {
			InjectorRay injectorRay = effect.GetComponent(typeof(InjectorRay)) as InjectorRay;
			injectorRay.StopEmit();
		}
	}
	
	/// <summary>
	/// Stops the main ray and the entire child pool, regardless of how many child rays were used.
	/// </summary>
	public void StopEffect()
    {
		StopEffect(m_effectObject);
		for (int index = 0; index < m_maxChildRayNum; ++index)
        {
			StopEffect(m_childEffectObject[index]);
		}
	}

	/// <summary>
	/// Each effect is stopped before it is destroyed.
	/// </summary>
	public void DestroyEffect()
    {
		if (m_effectObject)
        {
			InjectorRay injectorRay = m_effectObject.GetComponent(typeof(InjectorRay)) as InjectorRay;
			injectorRay.StopEmit();
			Destroy(m_effectObject);
		}
		
		for (int index = 0; index < m_maxChildRayNum; ++index)
        {
			if (m_childEffectObject[index])
            {
				InjectorRay injectorRay = m_childEffectObject[index].GetComponent(typeof(InjectorRay)) as InjectorRay;
				injectorRay.StopEmit();
				Destroy(m_childEffectObject[index]);
			}
		}
	}

	/// <summary>
	/// Only the main effect follows the weapon; child effect positions are left to their
	/// InjectorRay emitter and target.
	/// </summary>
	public void FixEffectPos()
    {
		if (m_effectObject)
        {
			m_effectObject.transform.position = transform.position;
		}
	}
	
	public override void Destroy()
    {
		DestroyEffect();
		Destroy(gameObject);
	}
}

public class Blade : Sword
{
    /// <summary>
    /// Full cone width in degrees, split evenly either side of the owner's forward direction.
    /// </summary>
    public float m_angle = 60;

	/// <summary>
	/// The effect is created once, parented to the owner, hidden and set to play once;
	/// Sword.PlayEffect reactivates it and EquipmentUpdate hides it when it finishes.
	/// </summary>
	public override void Start()
    {
		base.Start();
		
		if (m_effectPrefab)
        {
			m_effectObject = (GameObject)Instantiate(m_effectPrefab);
			if (m_effectObject)
            {
				m_effectObject.transform.parent = m_owner.transform;
				FixEffectPos(m_owner.transform.position, m_owner.transform.rotation);
				m_effectObject.SetActiveRecursively(false);
				
				Animation anim = m_effectObject.animation;
				if (anim)
                {
					anim.wrapMode = WrapMode.Once;
				}
			}
		}
	
		m_type = Type.Blade;
	}
	
	/// <summary>
	/// Hits the main target first, then every object gathered by PrepareObjectsAttacked that still
	/// passes Global.IsValidObject, and finally empties that list.
	/// </summary>
	public override void UpdateAttack()
    {
		if (m_target)
        {
			UpdateAttack(m_target, m_damage);
			SetTarget(null);
		}
		
		if (m_gameObjectsAttacked.Count > 0)
        {
			foreach (GameObject go in m_gameObjectsAttacked)
            {
				if (Global.IsValidObject(go))
                {
					UpdateAttack(go, m_damage);
				}
			}
			
			ClearObjAttacked();
		}
	}
	
	public override void PrepareObjectsAttacked(GameObject target)
    {
		if (m_owner.tag == Global.CHARACTER_TAG)
        {
			foreach (GameObject go in LevelInfo.Active.m_currentEnemyObjects)
            {
				PrepareObject(target, go);
			}
		}
        else if (m_owner.tag == Global.ENEMY_TAG)
        {
			// Iterates a ToArray copy of the character list rather than the live list.
			foreach (GameObject go in LevelInfo.Active.m_currentCharObjects.ToArray())
            {
				PrepareObject(target, go);
			}
		}
	}
	
	/// <summary>
	/// Skips the main target, since UpdateAttack hits it separately, and any object outside the
	/// owner's attack radius.
	/// </summary>
	public virtual void PrepareObject(GameObject target, GameObject go)
    {
		Actor ownerActor = m_owner.GetComponent<Actor>();
		if (ownerActor == null)
        {
			return;
		}
		
		if (go == target)
        {
			return;
		}
		// is object in attack range
		if (!ownerActor.IsInAttackRadius(go))
		{
			return;
		}
		
		Vector3 posInGo;
		if (go.collider)
        {
			// The nearest point is taken toward the weapon's position, but the direction vector
			// below starts at the owner's position.
			posInGo = go.collider.ClosestPointOnBounds(transform.position);
		}
        else
        {
			posInGo = go.transform.position;
		}
		Vector3 vecGo = posInGo - m_owner.transform.position;
		float angle = Vector3.Angle(m_owner.transform.forward, vecGo);
		// Vector3.Angle is unsigned (0 to 180), so with m_angle 60 an object is added when its
		// nearest point lies within 30 degrees of the owner's forward direction.
		if (angle >= -m_angle*0.5f && angle <= m_angle*0.5f)
        {
			AddObjAttacked(go);
		}
	}
}

public class MeleeHoldWeapon : Blade
{
	public override void Start()
	{
		base.Start();
		// Blade.Start has already built an effect from the assigned prefab, so this swap only
		// affects effects spawned later by PlayEffect.
		Enemy enemy = m_owner.GetComponent<Enemy>();
		if (enemy)
		{
			m_effectPrefab = enemy.m_userPrefab;
		}
		m_type = Type.Blade;
	}
	
	/// <summary>
	/// Shares Sword's cooldown, but for enemy owners it replaces the effect object on every swing,
	/// placing it at the weapon bone or the owner with identity rotation. Other owners still reset
	/// the timer but get no effect.
	/// </summary>
	public override void PlayEffect(string animname, float speed)
	{
		if (m_FireEffectTimer > 0.0f)
        {
			return;
		}
		m_FireEffectTimer = m_FireEffectTime;
		
		Enemy enemy = m_owner.GetComponent<Enemy>();
		if (enemy)
		{
			if (m_effectObject)
			{
				DestroyImmediate(m_effectObject);
			}
		
			if (m_effectPrefab)
			{
				m_effectObject = (GameObject)Instantiate(m_effectPrefab);
				m_effectObject.transform.parent = m_owner.transform;
				
				Transform weapon = m_owner.GetComponent<Actor>().GetWeaponTransfrom();
				if (weapon == null)
				{
					weapon = m_owner.transform;
				}
				FixEffectPos(weapon.position, Quaternion.identity);
			}
		}
	}
	
	/// <summary>
	/// Only enemy owners tick the cooldown and reposition the weapon, and unlike Sword the effect
	/// is never hidden here.
	/// </summary>
	public override void EquipmentUpdate()
	{
		Enemy enemy = m_owner.GetComponent<Enemy>();
		if (enemy)
		{
			m_FireEffectTimer -= Time.deltaTime;
			FixWeaponPos();
		}
	}
	
	/// <summary>
	/// Unlike Blade, this skips neither the main target nor the facing check; an object qualifies
	/// when its nearest point lies within ATTACK_RADIUS of the weapon bone. Squared lengths are
	/// compared, e.g. radius 2 against a squared distance of 4.
	/// </summary>
	public override void PrepareObject(GameObject target, GameObject go)
	{
		Actor ownerActor = m_owner.GetComponent<Actor>();
		if (ownerActor == null)
        {
			return;
		}
		
		Transform weapon = ownerActor.GetWeaponTransfrom();
		if (weapon == null)
		{
			weapon = m_owner.transform;
		}
		
		// is object in attack range
		Vector3 compareVec;
		if (go.collider)
        {
			compareVec = go.collider.ClosestPointOnBounds(weapon.position);
		}
        else
        {
			compareVec = go.transform.position;
		}
		
		float attackRadius = ownerActor.GetActorAttr(Attribute.AttributeEnum.ATTACK_RADIUS);
		if ((compareVec - weapon.position).sqrMagnitude <= attackRadius*attackRadius)
		{
			AddObjAttacked(go);
		}
	}
}

public class Fist : Sword
{
	public GameObject m_viceFistPrefab;
	private GameObject m_viceFist;
	/// <summary>
	/// Forearm bone the second fist attaches to, found lazily in FixWeaponPos and then cached.
	/// </summary>
	private Transform m_viceFistTransform;
	
	public override void Start()
    {
		base.Start();
		
		if (m_effectPrefab)
        {
			m_effectObject = (GameObject)Instantiate(m_effectPrefab);
			if (m_effectObject)
            {
				m_effectObject.transform.parent = m_owner.transform;
				FixEffectPos(m_owner.transform.position, m_owner.transform.rotation);
				m_effectObject.SetActiveRecursively(false);
				
				Animation anim = m_effectObject.animation;
				if (anim)
                {
					anim.wrapMode = WrapMode.Once;
				}	
			}
		}
	
		m_type = Type.Fist;
		InitViceObject();
	}
	
	/// <summary>
	/// The second fist is a separate instance that is not parented under the weapon, so it is
	/// destroyed explicitly.
	/// </summary>
	public override void Destroy()
	{
		base.Destroy();
		Destroy(m_viceFist);
	}
	
	public override void FixWeaponPos()
    {
        Transform weapon = m_owner.GetComponent<Actor>().GetWeaponTransfrom();
		// Snaps and reparents the weapon only when it is not already under the weapon transform,
		// so later calls do nothing here.
		if (weapon != null && transform.parent != weapon)
        {
			transform.position = weapon.position;
			transform.rotation = weapon.rotation;
			transform.parent = weapon;
		}
		
		if (m_owner && m_viceFistTransform == null)
        {
            m_viceFistTransform = m_owner.transform.Find("bone/bone Pelvis/bone Spine/bone Spine1/bone Neck/bone L Clavicle/bone L UpperArm/bone L Forearm");
			if (m_viceFistTransform == null)
            {
				// Tries a second path with an extra "child" root; if neither exists, the lookup
				// repeats on the next call.
				m_viceFistTransform = m_owner.transform.Find("child/bone/bone Pelvis/bone Spine/bone Spine1/bone Neck/bone L Clavicle/bone L UpperArm/bone L Forearm");
			}
        }
		
		if (m_viceFist && m_viceFist.transform.parent != m_viceFistTransform)
            {
			m_viceFist.transform.position = m_viceFistTransform.position;
			m_viceFist.transform.rotation = m_viceFistTransform.rotation;
			// After copying the forearm pose, the fist is turned 180 degrees about its y and z
			// axes before being parented.
			m_viceFist.transform.Rotate(0.0f, 180.0f, 180.0f);
			m_viceFist.transform.parent = m_viceFistTransform;
		}
	}
	
	/// <summary>
	/// The second fist is spawned unparented and only placed once FixWeaponPos runs.
	/// </summary>
	public void InitViceObject()
    {
		if (m_viceFistPrefab)
        {
			m_viceFist = (GameObject)Instantiate(m_viceFistPrefab);
		}
	}
	
	public GameObject GetViceFist()
    {
		return m_viceFist;
	}
}

public class Sword : Weapon
{
    /// <summary>
    /// Fist is 0, Blade 1 and Sword 2; subclasses overwrite the default Sword in their Start.
    /// </summary>
    public enum Type
    {
        Fist = 0,
        Blade,
        Sword,
    }

	public GameObject m_effectPrefab;
	protected GameObject m_effectObject;
	public Type m_type = Type.Sword;

	public void FixEffectPos(Vector3 pos, Quaternion rot)
    {
		if (m_effectObject)
        {
            m_effectObject.transform.position = pos;
            m_effectObject.transform.rotation = rot;
		}
	}
	
	/// <summary>
	/// Fires at most once per m_FireEffectTime: it returns while the timer is positive and
	/// otherwise restarts it. The named clip plays at the given speed only if the effect's
	/// animation has that clip.
	/// </summary>
	public override void PlayEffect(string animname, float speed)
    {
		if (m_FireEffectTimer > 0.0f)
        {
			return;
		}
		m_FireEffectTimer = m_FireEffectTime;
		
		if (m_effectObject)
        {
			m_effectObject.SetActiveRecursively(true);
			Animation anim = m_effectObject.animation;
			if (anim[animname] != null)
            {
				anim.Play(animname);
                anim[animname].speed = speed;
            }
		}
	}
	
	public override void Destroy()
    {
		base.Destroy();
		if (m_effectObject)
        {
			Destroy(m_effectObject);
		}	
	}
	
	public override void EquipmentUpdate()
	{
		// The timer counts down on every call, so with m_FireEffectTime 0.5 a new effect can start
		// half a second after the previous one.
		m_FireEffectTimer -= Time.deltaTime;
		FixWeaponPos();
		
		// Hides the effect once its play-once animation ends, ready for the next PlayEffect.
		if (m_effectObject && !m_effectObject.animation.isPlaying)
        {
			m_effectObject.SetActiveRecursively(false);
		}
	}
}
