/*
 * Base component for timed effects on actors, plus the static entry point that decides whether a
 * buff prefab may be applied. AddBuff checks sender and accepter, debuff, slow, poison and dizzy
 * immunities, the revive and weapon-component cases and a probability roll, then hands the prefab
 * to the accepter's Actor. Once a buff is created, InitBuff stores sender, accepter and timing and
 * lets subclasses spawn effects. Update drives BuffUpdate on each unpaused frame; BuffUpdate
 * counts down m_buffLeftTime and on expiry calls BuffFadeOver and then Destroy. Subclasses
 * override CalculationAttr to contribute stat changes and BuffCare to answer queries, writing any
 * values into param.
 */
using System;
using UnityEngine;

/// <summary>
/// Buff 对象接口
/// </summary>
public class Buff : MonoBehaviour
{
    /// <summary>
    /// Kinds of question a caller can put to BuffCare. Each buff answers true only for the kinds it
    /// handles and may write details into param or go.
    /// </summary>
    public enum BuffCareEnum
    {
        TARGET_SELECT,      //特殊选择目标
        DIZZY,              //眩晕或者冻住
        MOVE_SPEED,         //关心移动速度
        ATTACK_SPEED,       //关心攻击速度
        CANOT_DAMAGE,       //不受伤害
        CANOT_ADD_DEBUFF,   //不受debuff
        ABSORB_DAMAGE,      //吸收伤害
        FAKE_GUN,           //假枪
        TELEPORT,           //传送
        KNOCK_BACK,         //击退
        CHAIN_CURE,         //链式治疗
        LIFE_DRAIN_VIA_CHAIN_ATTACK,                         //吸血
        REDUCE_DAMAGE_PERCENT,            //伤害减免
        REDUCE_DAMAGE_ABS,                //伤害减免
        FIX_POS,                //固定位置
        DOUBLE_COMBO,           //双枪
        MOVE_SPEED_ABS,         //关心移动速度
        ATTACK_SPEED_ABS,       //关心攻击速度
        POISONED,   //中毒
        CANNOT_SLOW,       //不受减速
        CANNOT_POISON,       //不受中毒
    }

    public bool m_forceAddToSender = false;    //buff强制加在buff的发送者身上
    /// <summary>
    /// AddBuff runs its debuff, slow and poison immunity checks only for buffs with this flag set.
    /// </summary>
    public bool m_IsDebuff = false;      //debuff不叠加
    /// <summary>
    /// Chance in 0..1, rolled in AddBuff against Random.Range(0f, 1f). At the default of 1 the roll
    /// can never exceed it, so the buff always passes. The revive and weapon-component paths skip
    /// this roll.
    /// </summary>
    public float m_effectProbability = 1f;  //buff产生效果的概率
    public bool m_IsNeedToReplace = true;
    public GameObject m_effectPerfab;   //产生buff效果的粒子

    /// <summary>
    /// Lifetime in seconds. float.PositiveInfinity makes BuffUpdate never expire the buff.
    /// </summary>
    public float m_buffTime = 10.0f;     //buff持续的时间
    public string m_buffType = string.Empty;    //buff的类型

    /// <summary>
    /// Reset to m_buffTime in InitBuff and reduced on each unpaused frame.
    /// </summary>
    protected float m_buffLeftTime = 10.0f;         //buff剩余时间
    protected GameObject m_effectObject;      //角色特效
    protected GameObject m_sender;            //buff的发送者
    protected GameObject m_accepter;          //buff的接受者
    protected float m_sendTime;             //send时间
    protected bool m_buffOver = false;      //是否结束

    public GameObject GetSender()
    {
        return m_sender;
    }

    /// <summary>
    /// The base class contributes 0 to every attribute. Subclasses return the amount they add for
    /// the given attribute and base value.
    /// </summary>
    public virtual float CalculationAttr(float baseValue, Attribute.AttributeEnum attrEnum)
    {
        float tretVal = 0;
        switch (attrEnum)
        {
            case Attribute.AttributeEnum.MaxHP:
                break;
            case Attribute.AttributeEnum.DEFENCE:
                break;
            case Attribute.AttributeEnum.ATTACK_POW:
                break;
            case Attribute.AttributeEnum.MOVE_SPEED:
                break;
            case Attribute.AttributeEnum.ROTAT_SPEED:
                break;
            case Attribute.AttributeEnum.ATTACK_TAB:
                break;
            case Attribute.AttributeEnum.ATTACK_RADIUS:
                break;
            case Attribute.AttributeEnum.AC:
                break;
        }

        return tretVal;
    }

    //加载buff,将buff链表到sender上
    public virtual void InitBuff(GameObject sender, GameObject accepter)
    {
        // Must run before the first BuffUpdate. It restarts the countdown from m_buffTime and
        // records the sender and accepter, which the subclasses' effects and ticks depend on.
        m_buffLeftTime = m_buffTime;
        m_sender = sender;
        m_accepter = accepter;
        m_sendTime = Time.time;

        m_buffOver = false;

        InitBuffForChild(sender, accepter);
    }

    public virtual void InitBuffForChild(GameObject sender, GameObject accepter)
    {
        // The effect is spawned at the accepter's position and rotation but is not parented.
        // BuffUpdate moves it to the accepter's position on each frame.
        if (m_effectPerfab && accepter)
        {
            GameObject buffEffect = (GameObject)Instantiate(m_effectPerfab, accepter.transform.position, accepter.transform.rotation);

            m_effectObject = buffEffect;
        }
    }

    public float GetSendTime()
    {
        return m_sendTime;
    }

    private void Update()
    {
        // While the game is paused no time is subtracted, so buffs and their periodic ticks
        // freeze.
        if (LevelInfo.GAME_PAUSE)
        {
            return;
        }
        BuffUpdate();
    }

    //buffupdate
    public virtual void BuffUpdate()
    {
        // Counts down by frame time, and the buff expires once the remainder reaches 0. For
        // example, with m_buffTime 10 it ends on the first frame after 10 seconds of unpaused
        // play.
        m_buffLeftTime -= Time.deltaTime;
        if (m_buffTime != float.PositiveInfinity && m_buffLeftTime <= 0)
        {
            m_buffLeftTime = 0;

            m_buffOver = true;

            BuffFadeOver();

            // Unity defers object destruction to the end of the frame, so the effect repositioning
            // below may still run on the expiring frame.
            Destroy();
        }

        if (m_effectObject && m_accepter)
        {
            m_effectObject.transform.position = m_accepter.transform.position;
        }
    }

    public bool GetBuffOver()
    {
        return m_buffOver;
    }

    public virtual void BuffFadeOver()
    {
    }

    /// <summary>
    /// Removes the effect immediately, together with the buff object. Several subclasses override
    /// this to let the effect fade out instead.
    /// </summary>
    public virtual void Destroy()
    {
        Destroy(m_effectObject);
        Destroy(this.gameObject);
    }

    //特殊关心 每个buff根据情况 特殊关心自己所需的属性
    //需要返回值为cast param列表
    //列表个数与param个数需要一致
    //具体内容各个buff自由指定
    //请看实例
    public virtual bool BuffCare(BuffCareEnum care, ref GameObject go, ref float[] param)
    {
        // Default answer for buffs with no special behaviour: not concerned, and param is left
        // untouched.
        return false;
    }

    /// <summary>
    /// Both convenience overloads apply the buff to the accepter without redirecting it to the
    /// sender.
    /// </summary>
    public static Buff AddBuffViaWeapon(GameObject buffPrefab, GameObject sender, GameObject accepter)
    {
        return AddBuff(buffPrefab, sender, accepter, false);
    }
    public static Buff AddBuff(GameObject buffPrefab, GameObject sender, GameObject accepter)
    {
        return AddBuff(buffPrefab, sender, accepter, false);
    }

    /// <summary>
    /// 为服务端生成Buff，使用本函数得到的Buff只包含控制BUFF的脚本，用于计算， 不包含特效的资源
    /// </summary>
    public static Buff AddBuff(GameObject buffPrefab, GameObject sender, GameObject accepter, bool selfBuff)
    {
        // A missing prefab, sender, Buff component, accepter or accepter Actor each ends the
        // attempt with null. The checks below query the prefab's own Buff component, not an
        // instance.
        if (buffPrefab == null)
        {
            return null;
        }

        if (sender == null)
        {
            return null;
        }

        Buff buff = buffPrefab.GetComponent(typeof(Buff)) as Buff;

        if (buff == null)
        {
            return null;
        }

        if (selfBuff)
        {
            accepter = sender;
        }

        // Either selfBuff or the prefab's m_forceAddToSender sends the buff back to the sender, so
        // the accepter argument is then ignored.
        if (buff.m_forceAddToSender)
        {
            accepter = sender;
        }

        if (accepter == null)
        {
            return null;
        }

        Actor actor = accepter.GetComponent<Actor>();

        if (actor == null)
        {
            return null;
        }

        GameObject go = null;
        // One scratch array is shared by all the BuffCare queries below. Each answer may overwrite
        // it, and only the returned bools are used.
        float[] param = new float[Global.CARE_PARAM_NUM];
        if (buff.m_IsDebuff)
        {
            if (actor.BuffCare(BuffCareEnum.CANOT_ADD_DEBUFF, ref go, ref param))
            {
                return null;
            }

            bool slow = buff.BuffCare(BuffCareEnum.MOVE_SPEED, ref go, ref param);
            bool slowAbs = buff.BuffCare(BuffCareEnum.MOVE_SPEED_ABS, ref go, ref param);
            bool poisoned = buff.BuffCare(BuffCareEnum.POISONED, ref go, ref param);

            bool cannotSlow = actor.BuffCare(BuffCareEnum.CANNOT_SLOW, ref go, ref param);
            bool cannotPoison = actor.BuffCare(BuffCareEnum.CANNOT_POISON, ref go, ref param);
            // Both immunities refuse any slowing or poisoning debuff. With only slow immunity, a
            // slowing debuff is refused unless it also poisons, so a slow-and-poison buff still
            // goes on. With only poison immunity, a poisoning debuff is refused unless it also
            // slows.
            if (cannotSlow && cannotPoison)
            {
                if (slow || slowAbs || poisoned)
                {
                    return null;
                }
            }
            else if (cannotSlow)
            {
                if (slow || slowAbs)
                {
                    if (!poisoned)
                    {
                        return null;
                    }
                }
            }
            else if (cannotPoison)
            {
                if (poisoned)
                {
                    if (!slow && !slowAbs)
                    {
                        return null;
                    }
                }
            }
        }

        // Actors flagged as not dizzyable refuse any buff that answers DIZZY.
        if (!actor.m_canDizzy)
        {
            if (buff.BuffCare(BuffCareEnum.DIZZY, ref go, ref param))
            {
                return null;
            }
        }

        bool bBossCannotDizzy = false;                  //boss不可被控制
        // A revive dizzy sent by a player character is refused on bosses and on plants that cannot
        // be dizzied. Otherwise it skips every probability roll. Accepters without an Enemy
        // component skip the Enemy checks.
        if (sender.tag == Global.CHARACTER_TAG && (buff is DizzyBuff && ((DizzyBuff)buff).m_forRevive))
        {
            Enemy ene = ((Component)actor).GetComponent<Enemy>();

            if(ene)
            {
                if(ene.m_isBoss)
                {
                    return null;
                }
                else if(ene is Plant && !((Plant)ene).CanBeDizzy())
                {
                    return null;
                }
            }

            bBossCannotDizzy = true;
        }
        else
        {
            //特殊的眩晕武器
            float percent = 0;
            Actor weaSenderActor = sender.GetComponent<Actor>();
            // Each step yields null if the one before is missing, so a sender without an Actor,
            // weapon or weapon component falls through to the generic roll.
            var weaObj = weaSenderActor ? weaSenderActor.GetEquipObject(Actor.EquipEnum.Weapon) : null;
            Weapon weaComp = weaObj ? weaObj.GetComponent<Weapon>() : null;
            EquipComponent attackComp = weaComp ? weaComp.Comp : null;
            if (attackComp && sender.tag == Global.CHARACTER_TAG && buffPrefab == attackComp.affectBuff)
            {
                // The component level comes from the stored player info for the currently selected
                // character, and it selects the matching ComponentData row.
                int componentLV = DataCache.CurrentPlayerInfo.GetComponentLevel((int)attackComp.m_componentType, (int)UICharacterSelect.SelectCharacterType);
                ComponentData compData = DataTables.GetComponentData((int)attackComp.m_componentType, componentLV);
                if (compData != null)
                {
                    if (buff is DizzyBuff)
                    {
                        Enemy ene = ((Component)actor).GetComponent<Enemy>();
                        if (ene)
                        {
                            if(ene.m_isBoss)
                            {
                                return null;
                            }
                            else if (ene is Plant && !((Plant)ene).CanBeDizzy())
                            {
                                return null;
                            }
                        }

                        // The possibility is a percentage: 30 gives 0.3, and a roll of 0.45 then
                        // rejects the buff. The duration set below is written onto the prefab's
                        // component, so it stays on the prefab for later calls as well.
                        percent = compData.m_dizzyPossibility / 100f;
                        bBossCannotDizzy = true;

                        ((DizzyBuff)buff).m_buffTime = compData.m_dizzyTime;

                        float randomPercent = UnityEngine.Random.Range(0f, 1f);

                        if (randomPercent > percent)
                        {
                            return null;
                        }
                    }
                    else if (buff is ChangeAttrIntervalBuff)
                    {
                        // Configures the damage-over-time prefab from the component data; for
                        // example, m_damagePercent 5 becomes a 0.05 share of max HP per tick. The
                        // same percentage roll as in the dizzy case then decides whether the buff
                        // applies.
                        percent = compData.m_damagePossibility / 100f;
                        bBossCannotDizzy = true;

                        ((ChangeAttrIntervalBuff)buff).m_buffTime = compData.m_damageTime;
                        ((ChangeAttrIntervalBuff)buff).m_damageHpPercentageValue = compData.m_damagePercent / 100f;
                        ((ChangeAttrIntervalBuff)buff).m_ChangeInterval = compData.m_damageIntervel;

                        float randomPercent = UnityEngine.Random.Range(0f, 1f);

                        if (randomPercent > percent)
                        {
                            return null;
                        }
                    }
                }
            }
        }

        // Reached when neither special path ran its own roll, including when compData is missing
        // or the buff is neither special type.
        if (!bBossCannotDizzy)
        {
            float randomPercent = UnityEngine.Random.Range(0f, 1f);

            if (randomPercent > buff.m_effectProbability)
            {
                return null;
            }
        }

        // The accepter's Actor performs the actual creation, and its result is returned as is.
        Buff tBuff = actor.AddBuff(buffPrefab,sender,accepter);	// buffPrefab 主机客机都处理buff的逻辑

        return tBuff;
    }
}
