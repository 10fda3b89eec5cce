/*
 * Equipment that deals hits for its owner. Start loads the weapon's table stats for its level and
 * caches the owner's collider, Actor, Enemy and weapon mount, and each frame the weapon is
 * re-parented to that mount. An attack is queued by SetTarget, SetDamage and SetAttackTime.
 * FixedUpdate counts the timer down and calls UpdateAttack, which sends hurt, attacker and damage
 * messages, applies weapon, component and skill buffs, may knock the target back, and clears the
 * target.
 */
using UnityEngine;
using System.Collections.Generic;

public class Weapon : Equipment {
    //------------------------------Attribute--------------------------//
    #region internal attribute
	
	//武器技能
	public  GameObject          m_weaponSkill;

    public AudioClip            m_attackAudio;
                                        ///< 攻击声音
    public Global.WeaponType    m_weaponType;

    public Global.CharIndex     m_OwnerType;

	public  GameObject          buffPrefab;	//武器自带Buff
	
	/// <summary>
	/// Rebuilt on each SetTarget from the owner's SelfBuffWithHitBuffSkill skills whose buff is
	/// active; applied on every hit.
	/// </summary>
	public List<GameObject>      m_skillSendBuff     = new List<GameObject>();

    protected List<GameObject>   m_gameObjectsAttacked = new List<GameObject>();

    protected GameObject        m_target;
    protected float             m_damage;

    CapsuleCollider             m_ownerCc               = null;
    Actor                       m_ownerActor            = null;
    Enemy                       m_ownerEnemy            = null;
    
    
    public  Transform             m_weaponTrans;

    protected float             m_FireEffectTimer;
    protected float             m_FireEffectTime        = 0.1f;

    protected float             attackTimer             = 0;

    #endregion

    #region units internal functions

	public static float AddForceNum = 1000;
	
	// Use this for initialization
	public virtual void Start () {
        // Owners at OtherPlayer or above initialize with level 0, which skips the weapon table in
        // Event_WeaponInitAttr. In networked games a local character's weapon initializes only on
        // the copy whose networkView is mine, and that copy also reports its level to the Actor.
        if (m_OwnerType >= Global.CharIndex.OtherPlayer)
        {
            Event_WeaponInitAttr(0);
        }
        else
        {
            int weaponLevel = DataCache.CurrentPlayerInfo.GetWeaponLevel(m_OwnerType, m_weaponType);
            if(Global.IsNetWork)
            {
                m_ownerActor = m_owner.GetComponent<Actor>();
                if(m_ownerActor && m_ownerActor.gameObject.networkView.isMine)
                {
                    Event_WeaponInitAttr(weaponLevel);
                    m_ownerActor.SetCharacterEventWeaponLevel(weaponLevel);
                }
            }
            else
            {
                Event_WeaponInitAttr(weaponLevel);
            }
        }
	}

    public bool IsEnmeyWeapon()
    {
        if(m_ownerEnemy)
        {
            return true;
        }
        return false;
    }

    public Enemy GetEnemyScript()
    {
        return m_ownerEnemy;
    }
	
	// Update is called once per frame
	public override void EquipmentUpdate()
	{
        m_FireEffectTimer -= Time.deltaTime;
        FixWeaponPos();
	}
	
    public void Event_WeaponInitAttr(int weaponLevel)
    {
        if (m_OwnerType < Global.CharIndex.OtherPlayer)
        {
            WeaponData weaponData = DataTables.GetWeaponData(m_OwnerType, m_weaponType, weaponLevel);
            if (weaponData != null)
            {
                //在角色身上初始化武器自身配置信息；
                AttackPower = AttackPower + weaponData.m_atkPow;
                AttackInterval = weaponData.m_atkInterval;
            }
        }
		m_ownerCc			= m_owner.GetComponent<CapsuleCollider>();
        m_ownerActor        = m_owner.GetComponent<Actor>();
        m_ownerEnemy        = m_owner.GetComponent<Enemy>();
		// Expects m_owner to carry an Actor; m_ownerEnemy stays null for non-enemy owners, which
		// IsEnmeyWeapon relies on.
		m_weaponTrans		= m_ownerActor.GetWeaponTransfrom();
    }

	
    #endregion
    //--------------------------Interface funtion----------------------//
	
    #region Weapon public functions

    /// <summary>
    /// 设置目标
    /// </summary>
    /// <param name="target">目标</param>
    public virtual void SetTarget(GameObject attackTarget)
    {
        m_target = attackTarget;
		
		// Cleared and rebuilt each time, including by the SetTarget(null) after every attack, so
		// the skill buffs reflect the skills active at that moment.
		m_skillSendBuff.Clear();
		
		Actor actor = m_ownerActor;
		if (actor)
		{
			for (int index=0; index<actor.GetSkillNum(true); ++index)
			{
				Skill skill = actor.GetSkill(index);
				if (skill && skill is SelfBuffWithHitBuffSkill)
				{
					GameObject g = ((SelfBuffWithHitBuffSkill)skill).m_buffPrefabByHit;
					if (g && ((SelfBuffWithHitBuffSkill)skill).BuffExist)
					{
						m_skillSendBuff.Add(g);
					}
				}
			}
		}
    }
    /// <summary>
    /// 设置武器伤害值
    /// </summary>
    /// <param name="damage">伤害</param>
    public virtual void SetDamage(float damage)
    {
        m_damage = damage;
    }
    
    /// <summary>
    /// 攻击动作开始
    /// </summary>
    /// <param name="animname">攻击动画名</param>
    /// <param name="speed">动画播放速度</param>
    public virtual void PlayEffect(string animname, float speed)
    {

    }
    /// <summary>
    /// 设置攻击时间
    /// </summary>
    /// <param name="time">攻击时间</param>
    public virtual void SetAttackTime(float time)
    {
        // A pending attack is delivered at once before the new timer replaces it, so queuing a
        // second swing never drops the first.
        if (attackTimer > 0)
        {
            UpdateAttack();
        }

        attackTimer = time;
    }

    public virtual void ClearAttackTime()
    {
        attackTimer = 0;
    }

    public virtual void FixedUpdate()
    {
		if (attackTimer > 0)
		{
			// Fixed-step countdown; when it reaches zero the timer is clamped to 0 and the queued
			// attack fires exactly once.
			attackTimer -= Time.fixedDeltaTime;
			
			if (attackTimer <= 0)
			{
				attackTimer = 0;
				UpdateAttack();
			}
		}
    }

    /// <summary>
    /// 实施攻击
    /// </summary>
    public virtual void UpdateAttack()
    {
        // Nothing happens without a target; after the hit the target is cleared, which also
        // rebuilds the skill buff list.
        if (m_target)
        {
            UpdateAttack(m_target, m_damage);
            SetTarget(null);
        }
    }

    /// <summary>
    /// 实施攻击
    /// </summary>
    /// <param name="target">攻击目标</param>
    /// <param name="damage">攻击伤害</param>
    public virtual void UpdateAttack(GameObject target, float damage)
    {
        Vector3 myPos;
        CapsuleCollider cc = m_ownerCc;
		if (cc)
		{
			myPos = cc.bounds.center;
		}
		else
		{
			myPos = transform.position;
		}
        // The hit point is the spot on the target closest to the owner's capsule center, or to the
        // weapon when the owner has no capsule.
        Vector3 targetPos = Global.GetClosestPoint(myPos, target);
		
        target.SendMessage("PlayHurtEffect", targetPos);
		// SetAttacker is sent before OnApplyDamage, so the receiver has the attacker when the
		// damage arrives.
		target.SendMessage("SetAttacker", m_owner);
		target.SendMessage("OnApplyDamage", damage);
		
		Buff.AddBuffViaWeapon(buffPrefab, m_owner, target);
		Buff.AddBuffViaWeapon(GetComponentBuffPrefab(), m_owner, target);
		foreach (GameObject g in m_skillSendBuff)
		{
			Buff.AddBuff(g, m_owner, target);
		}

		Actor actor = m_ownerActor;
		GameObject care = null;
		float[] pSkillParam = new float[Global.CARE_PARAM_NUM];
		if (actor && actor.BuffCare(Buff.BuffCareEnum.KNOCK_BACK, ref care, ref pSkillParam))
		{
			if (target.rigidbody)
			{
				//击退
				Vector3 clubForward = (target.transform.position - m_owner.transform.position);
				// Y is zeroed so the push is horizontal, with force AddForceNum along the
				// owner-to-target direction.
				clubForward.y = 0;
				target.rigidbody.AddForce(clubForward.normalized * AddForceNum);
			}
		}
		
		Enemy enemy = m_ownerEnemy;
		
		if (enemy && enemy.m_isSelfExplode)
		{
			m_owner.SendMessage("Die");
		}
    }

    public void AddObjAttacked(GameObject go)
    {
        m_gameObjectsAttacked.Add(go);
    }

    public void ClearObjAttacked()
    {
        m_gameObjectsAttacked.Clear();
    }

    /// <summary>
    /// 攻击开始时，准备生成需要攻击的玩家列表
    /// </summary>
    /// <param name="target"></param>
    public virtual void PrepareObjectsAttacked(GameObject target)
    {
    }

	public virtual void FixWeaponPos()
	{
		// The mount is fetched again whenever it is still null and the owner's Actor is known.
		if ((null == m_weaponTrans) && m_ownerActor)
		{
			m_weaponTrans = m_ownerActor.GetWeaponTransfrom();
		}
		
		Transform parent = m_weaponTrans;
		if (parent && transform.parent != parent)
		{
			// Position and rotation are snapped before parenting so the weapon sits exactly on the
			// mount; this only runs when the parent differs.
			transform.position = parent.position;
			transform.rotation = parent.rotation;
			transform.parent = parent;
		}
	}

    #endregion
}
