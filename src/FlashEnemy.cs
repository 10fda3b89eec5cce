/*
 * Runs an enemy that switches between a hidden phase and a visible attacking phase, and reappears
 * next to a chosen target. Start hides it at once and remembers a random character's position as a
 * fallback spot. On each AI tick, BaseAI first gives way to fixed-position and dizzy buffs. It
 * then counts down either the visible timer or the hidden timer. The visible timer hides the enemy
 * again on timeout or once enough HP is lost since appearing; the hidden timer leads to
 * TryToAppear. TryToAppear asks SelectATarget for a target by m_flashType and offsets a point with
 * FlashPosition. It calls Appear only if that point is walkable and free of characters and
 * enemies. For the life-suck type, RecordHistoryDamage adds up damage per victim and Die returns a
 * share of it as healing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 瞬移敌人，在一定血量下会进入隐身状态并选定目标位置和目标做一些事情
/// </summary>
public class FlashEnemy : Enemy
{
    public enum FlashType
    {
        Flash_Buff_Friendly = 0,	// 给自己队伍buff类敌人
        Flash_Heal,			// 给自己队伍回血类敌人
        Flash_Seal,			// 给角色封印类敌人
        Flash_Life_Suck,	// 给角色伤害吸血类敌人
    }

    /// <summary>
    /// Seconds the enemy stays visible; Appear copies it into m_appearTimer.
    /// </summary>
    public float m_appearTime = 13f;
    /// <summary>
    /// Seconds spent hidden before trying to appear; Disappear copies it into m_disappearTimer.
    /// </summary>
    public float m_disappearTime = 3f;

    /// <summary>
    /// Counts down while visible; zero means no visible countdown is running.
    /// </summary>
    private float m_appearTimer = 0f;

    /// <summary>
    /// Counts down while hidden. Once it reaches zero it is clamped there, so the &gt;= 0 test
    /// keeps passing and TryToAppear is retried on every tick while the actor is still vanishing.
    /// </summary>
    private float m_disappearTimer = 0f;

    /// <summary>
    /// Hitpoints recorded at Appear; the drop from this value is checked against the flee
    /// threshold.
    /// </summary>
    private float m_appearHp = 0f;

    /// <summary>
    /// Fraction of max HP that, once lost during one visible phase, hides the enemy early. With
    /// 1000 max HP, 0.5 means hiding after 500 HP are lost since Appear.
    /// </summary>
    public float m_fleeDamageProportion = 0.5f;

    /// <summary>
    /// Fallback centre for FlashPosition when no target is found; set only in Start.
    /// </summary>
    private Vector3 m_lastPosition = Vector3.zero;

    /// <summary>
    /// Chooses the target pool in SelectATarget, the seal-buff cleanup in Disappear, and the damage
    /// bookkeeping for life-suck.
    /// </summary>
    public FlashEnemy.FlashType m_flashType = FlashEnemy.FlashType.Flash_Seal;

    /// <summary>
    /// Total damage per victim, filled only for Flash_Life_Suck; no key is ever removed, so Die
    /// heals every victim recorded.
    /// </summary>
    private Dictionary<GameObject, float> m_damagedObjects = new Dictionary<GameObject, float>();

    /// <summary>
    /// Share of recorded damage given back in Die; 0.5 of 80 recorded damage heals 40.
    /// </summary>
    public float m_returnLifeProportion = 0.5f;

    public GameObject m_effectPrefab = null;

    public override void Start()
    {
        base.Start();

        // Hiding first loads m_disappearTimer, so the enemy first shows up through TryToAppear
        // after m_disappearTime seconds.
        Disappear();

        // 选择出现的时候的躲避位置
        if (LevelInfo.Active)
        {
            List<GameObject> validTargets = LevelInfo.Active.m_currentCharObjects;
            if (validTargets.Count > 0)
            {
                // The remembered character position becomes the fallback centre used when
                // SelectATarget returns nothing.
                m_lastPosition = LevelInfo.Active.m_currentCharActors[Random.Range(0, validTargets.Count)].LastPos;
            }
        }
    }

    #region AI and LoopUpdate

    public override void AiUpdate()
    {
        // Runs the shared AI with the current target and no selected point.
        BaseAI(m_target, Actor.INVALID_POS);
    }

    /// <summary>
    /// Whether the previous tick was spent dizzy; used to spot the tick on which dizziness ends.
    /// </summary>
    bool lastDizzy = false;
    /// <summary>
    /// The checks run in a fixed order: death, the fixed-position pull, dizziness, the visible
    /// countdown, the hidden countdown, then attacking. Every earlier branch that returns keeps the
    /// later ones from running that tick.
    /// </summary>
    public override void BaseAI(GameObject target, Vector3 selectPoint)
    {
        if (m_Actor.IsDead()) 
        {
            return;
        }

        #region 有“固定坐标buff的情况下”直接朝该位置移动
        // 如果在被“固定坐标”的buff控制,就都不能作任何主动行为了。缓速的时候也不该走后面的AI
        GameObject origin = null;
        // BuffCare fills ratio; below, ratio[0] caps the step on each axis.
        float[] ratio = new float[Global.CARE_PARAM_NUM];
        if (!m_Actor.IsVanishing() && m_Actor.BuffCare(Buff.BuffCareEnum.FIX_POS, ref origin, ref ratio)) // 隐身结束的瞬间，实则是固定坐标的瞬移，不是人为控制移动，因此在Vanishing状态下不会触发本控制
        {
            if (origin)
            {
                Vector3 deltaPos = origin.transform.position - m_Actor.LastPos;
                float stepLengthX = 0, stepLengthZ = 0;
                // Each axis moves by its sign times min(|delta|, |ratio[0]|), but only when it is
                // more than 0.5 away. Example: delta (3, 0, 0.4) with ratio[0] = 1 gives a step of
                // (1, 0, 0); z stays still because 0.4 is inside the 0.5 dead zone.
                if (Mathf.Abs(deltaPos.x) > 0.5f)
                {
                    stepLengthX = deltaPos.x / Mathf.Abs(deltaPos.x);
                }
                if (Mathf.Abs(deltaPos.z) > 0.5f)
                {
                    stepLengthZ = deltaPos.z / Mathf.Abs(deltaPos.z);
                }

                //这个框架是自行移动，目前没有寻路移动，这里的移动速度只有1，所以只使用局部坐标的左右前后移动
                stepLengthX *= Mathf.Min(new float[] { Mathf.Abs(deltaPos.x), Mathf.Abs(ratio[0]) });
                stepLengthZ *= Mathf.Min(new float[] { Mathf.Abs(deltaPos.z), Mathf.Abs(ratio[0]) });


                transform.position += new Vector3(stepLengthX, 0, stepLengthZ); 

                // 每帧自动播放idle动画
                if (!AnimationManager.IsPlaying(this.transform, Global.Animation_Idle))
                {
                    AnimationManager.PlayAnimation(this.transform, Global.Animation_Idle, WrapMode.Loop);
                }

                // A tiny visible timer means that, once the buff ends, the next countdown runs out
                // almost at once and the enemy hides.
                m_appearTimer = 0.01f;
            }
            return;
        }
        #endregion 

        #region 眩晕情况下直接跳出不执行后续逻辑
        if (m_Actor.BuffCare(Buff.BuffCareEnum.DIZZY, ref origin, ref ratio)) // AI敌人只是不执行AI逻辑，动画会继续保持混乱状态会
        {
            this.DoDizzy();
            lastDizzy = true;
            return;
        }

        if (lastDizzy)
        {
            m_needToReturnFromSkill = true; // 刚解除混乱状态需要从头开始攻击动画
            lastDizzy = false;
        }
        #endregion

        // Visible phase; the timer is only positive after Appear has loaded it.
        if (m_appearTimer > 0)
        {
            m_appearTimer -= Time.deltaTime;
            if (m_appearTimer <= 0)
            {
                m_appearTimer = 0;
                Disappear();
                return;
            }
            else if ((m_appearHp - m_Actor.Hitpoint) >= m_Actor.GetActorAttr(Attribute.AttributeEnum.MaxHP) * m_fleeDamageProportion)
            {
                // Early flight: with 1000 max HP, a ratio of 0.5 and 900 HP at Appear, this fires
                // once HP falls to 400 or less.
                Disappear();
                return ;
            }
        }

        // Hidden phase; returning every tick keeps the enemy from attacking while hidden.
        if (m_disappearTimer >= 0 && m_Actor.IsVanishing())
        {
            m_disappearTimer -= Time.deltaTime;
            if (m_disappearTimer <= 0)
            {
                m_disappearTimer = 0;
                TryToAppear();
            }
            return;
        }

        // Without a weapon nothing happens here, and the visible timer still ticks down.
        Weapon weapon = m_Actor.GetEquip(Actor.EquipEnum.Weapon) as Weapon;
        if (weapon)
        {
            if (Global.IsValidObject(target))
            {
                UpdateAttack(weapon, target);
            }
            else
            {
                // Losing the target ends the visible phase early.
                Disappear();
            }
        }
    }

    /// <summary>
    /// Stops movement and turns toward the target; the attack goes ahead only once MoveToward
    /// reports more than 0.95. The attack animations restart when coming from Idle or just after
    /// dizziness. Damage is set and PostAttack runs only when the attack cooldown allows.
    /// </summary>
    public override void UpdateAttack(Weapon weapon, GameObject target)
    {
        if (weapon == null) return;

        if (target == null) return;

        m_Actor.SetActorStop(true);
        float lookRatio = m_Actor.MoveToward(target);
        if (lookRatio > 0.95f)
        {
            float animationSpeed = 1;
            GameObject ss = null;
            float[] odds = new float[Global.CARE_PARAM_NUM];
            if (m_Actor.BuffCare(Buff.BuffCareEnum.ATTACK_SPEED, ref ss, ref odds))
            {
                // An attack-speed buff replaces the animation speed with its first parameter.
                animationSpeed = odds[0];
            }

            if (m_Actor.ActorState == Actor.State.Idle || m_needToReturnFromSkill)
            {
                m_needToReturnFromSkill = false;
                AnimationManager.PlayAnimation(this.transform, Global.Animation_Attack_Prepare, animationSpeed);
                AnimationManager.PlayAnimation(this.transform, Global.Animation_Attack, true, WrapMode.Loop, animationSpeed);
                weapon.SetTarget(target);
                m_Actor.PlaySound(m_Actor.m_attackAudio);
            }

            m_Actor.ActorState = Actor.State.Attack;
            if (m_Actor.IsAttackCoolDown())
            {
                weapon.SetTarget(target);
                weapon.SetDamage(m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_POW));
                PostAttack();
            }
        }
    }
    #endregion

    /// <summary>
    /// Hides the enemy, drops the target, stops any ray effect and reloads the hidden timer;
    /// seal-type enemies also remove the buffs they sent.
    /// </summary>
    public virtual void Disappear()
    {
        m_Actor.Vanish();
        m_target = null;
        Equipment equipment = m_Actor.GetEquip(Actor.EquipEnum.Weapon);
        if (equipment is RayWeapon)
            (equipment as RayWeapon).StopEffect();

        m_disappearTimer = m_disappearTime;
        if (m_flashType == FlashEnemy.FlashType.Flash_Seal)
        {
            DelMySendBuff();
        }
    }

    /// <summary>
    /// net time delete self send buff
    /// </summary>
    public void DelMySendBuff()
    {
        // Acts only in network games with an active level; it asks each non-null character actor,
        // taken from an array copy, to drop buffs sent by this enemy.
        if (Global.IsNetWork && LevelInfo.Active)
        {
            Actor[] ActorArray = LevelInfo.Active.m_currentCharActors.ToArray();
            if (ActorArray != null)
            {
                for (int i = 0; i < ActorArray.Length; i++)
                {
                    if (ActorArray[i] != null)
                    {
                        ActorArray[i].DelSomeBodySendBuff(this.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 目前出现只考虑一个目标
    /// </summary>
    public virtual void TryToAppear()
    {
        GameObject target = SelectATarget();
        if (target == null)
        {
            // Using this object as the target makes the placement centre m_lastPosition.
            target = this.gameObject;
        }
        Vector3 pos = m_lastPosition;
        if (target == this.gameObject)
        {
            pos = FlashPosition(m_lastPosition);
        }
        else
        {
            pos = FlashPosition(target.transform.position);
        }

        // Placement is tried once per call. An unwalkable or occupied point changes nothing, and
        // BaseAI tries again on a later tick with a fresh random point.
        bool isWalkable = AstarPath.IsPosNodeWalkable(pos);
        if (isWalkable)
        {
            CapsuleCollider col = gameObject.GetComponent<CapsuleCollider>();

            float scale = this.transform.localScale.x;
            // The endpoints are the centres of the capsule's end spheres, found by shifting the
            // scaled centre by half of (height - 2*radius). Height 2, radius 0.5 and scale 1 put
            // them 0.5 below and above the centre.
            Vector3 point1 = pos + col.center * scale + Vector3.down *(col.height * scale - col.radius * scale * 2) * 0.5f;
            Vector3 point2 = point1 + Vector3.up * (col.height * scale - col.radius * scale * 2);

            // Only characters and enemies block the spot; other layers are ignored.
            int layermask = 1 << LayerMask.NameToLayer(Global.CHARACTER_TAG) | 1 << LayerMask.NameToLayer(Global.ENEMY_TAG);
            bool collideWithOtherObject = Physics.CheckCapsule(point1, point2, col.radius * scale, layermask);
            if (!collideWithOtherObject)
            {
                Appear(target, pos);
            }
        }
    }

    /// <summary>
    /// Moves to the point, resets the state to Idle and starts a visible phase by recording HP for
    /// the flee check and loading m_appearTimer.
    /// </summary>
    public virtual void Appear(GameObject target, Vector3 pos)
    {
        m_target = target;
        transform.position = pos;

        // 刷新状态
        m_Actor.ActorState = Actor.State.Idle;

        m_appearHp = m_Actor.Hitpoint;
        m_appearTimer = m_appearTime;
    }

    // 因连续选择，比如说三国那样需要维持一定时间选择待选择目标可能不足的时候就只返回自己的位置
    public virtual GameObject SelectATarget()
    {
        // 网络逻辑矫正：这个地方有一个队友视角和敌人视角不一致的问题。因此网络时只采用主机分配的目标
        if (!NetworkCheckEnemyNeedChangeTarget())
        {
            // The current target is returned unchanged; TryToAppear treats null as no target.
            return m_target;
        }

        List<GameObject> validTargets = new List<GameObject>();
        switch (m_flashType)
        {
            // Buff type: a random valid enemy, or null when there is none.
            case FlashEnemy.FlashType.Flash_Buff_Friendly:
                foreach(GameObject go in LevelInfo.Active.m_currentEnemyObjects)
                {
                    if (Global.IsValidObject(go))
                    {
                        validTargets.Add(go);
                    }
                }

                if (validTargets.Count > 0)
                {
                    return validTargets[Random.Range(0, validTargets.Count)];
                }
                break;

            case FlashEnemy.FlashType.Flash_Heal:
                // 按照损失生命的比例来回复，如果比例一样则随机
                GameObject GoSelect = null;
                // Heal type: the living enemy with the largest lost-HP proportion. The strict
                // comparison keeps the first one found on ties, so list order decides among
                // equals.
                foreach (GameObject go in LevelInfo.Active.m_currentEnemyObjects)
                {
                    if (Global.IsLivingObject(go))
                    {
                        if (GoSelect == null || go.GetComponent<Actor>().LostHpProportion() > GoSelect.GetComponent<Actor>().LostHpProportion())
                        {
                            GoSelect = go;
                        }
                    }
                }
                return GoSelect;

            case FlashEnemy.FlashType.Flash_Seal:
            case FlashEnemy.FlashType.Flash_Life_Suck:
                // Seal and life-suck types: a random valid character, taken from an array copy of
                // the list.
                foreach (GameObject go in LevelInfo.Active.m_currentCharObjects.ToArray())
                {
                    if (Global.IsValidObject(go))
                    {
                        validTargets.Add(go);
                    }
                }

                if (validTargets.Count > 0)
                {
                    return validTargets[Random.Range(0, validTargets.Count)];
                }

                break;
        }

        return null;
    }

    public virtual Vector3 FlashPosition(Vector3 pos)
    {
        // Picks x and z each between 0.3 and 0.5 of the attack radius from pos, with both on the
        // same side. Index 0 gives (-x, -z) and index 1 gives (+x, +z). With a radius of 10 around
        // the origin, x and z both fall in [-5, -3] or both in [3, 5].
        float minAttackRadius = m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_RADIUS) * 0.3f;
        float maxAttackRadius = m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_RADIUS) * 0.5f;

        float[] x = new float[2];
        float[] z = new float[2];
        x[0] = Random.Range(pos.x - maxAttackRadius, pos.x - minAttackRadius);
        x[1] = Random.Range(pos.x + minAttackRadius, pos.x + maxAttackRadius);
        z[0] = Random.Range(pos.z - maxAttackRadius, pos.z - minAttackRadius);
        z[1] = Random.Range(pos.z + minAttackRadius, pos.z + maxAttackRadius);

        int index = Random.Range(0, 2);
        return new Vector3(x[index], pos.y, z[index]);
    }


    #region 吸血敌人参数逻辑
    /// <summary>
    /// 是否可以对目标造成伤害
    /// </summary>
    /// <returns></returns>
    public bool CannotDamage()
    {
        // True for every type except Flash_Life_Suck.
        return m_flashType != FlashEnemy.FlashType.Flash_Life_Suck ? true : false;
    }

    /// <summary>
    /// 记录对某目标造成的伤害
    /// </summary>
    /// <param name="target"></param>
    /// <param name="damage"></param>
    public void RecordHistoryDamage(GameObject target, float damage)
    {
        // Only life-suck enemies record damage; repeated hits on the same target add up.
        if (m_flashType == FlashEnemy.FlashType.Flash_Life_Suck)
        {
            if (!m_damagedObjects.ContainsKey(target))
            {
                m_damagedObjects.Add(target, damage);
            }
            else
            {
                m_damagedObjects[target] += damage;
            }
        }
    }

    public override void Die()
    {
        base.Die();

        // 是吸血类敌人则按照比例吸取下来的血量回给受害者
        if (m_flashType == FlashEnemy.FlashType.Flash_Life_Suck)
        {
            foreach (GameObject o in m_damagedObjects.Keys)
            {
                // Each victim gets m_returnLifeProportion of its total recorded damage through
                // SendMessage.
                o.SendMessage("OnApplyHeal", m_damagedObjects[o] * m_returnLifeProportion);
            }
        }

        // Any ray weapon gets LeechHpBack, whatever the flash type.
        Equipment equipment = m_Actor.GetEquip(Actor.EquipEnum.Weapon);
        if (equipment is RayWeapon)
            (equipment as RayWeapon).LeechHpBack();
    }
    #endregion
}
