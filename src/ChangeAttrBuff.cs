/*
 * Extends the percentage stat buff with periodic healing and damage. InitBuffForChild arms a
 * countdown of one interval. BuffUpdate decrements it after the base expiry check and calls
 * OnEffect each time it drops below zero. OnEffect heals the accepter first and then damages it
 * unless the accepter reports CANNOT_POISON. BuffCare also reports the buff as poisoning.
 */
using UnityEngine;

public class ChangeAttrBuff : AttributeBuff
{
    public float m_cureHpPercentageValue = 0.0f;                //治疗目标生命上限百分比值
    public float m_cureHpValue = 0.0f;                          //治疗绝对值

    public float m_damageHpPercentageValue = 0.0f;              //伤害目标生命上限百分比值
    public float m_damageHpValue = 0.0f;                        //伤害绝对值

    public float m_ChangeInterval = 1.0f;       //改变时间的间隔
    private float m_curTime = 0;

    void Start()
    {
    }

    public override void InitBuffForChild(GameObject sender, GameObject accepter)
    {
        // The first tick comes one full interval after the buff starts, not immediately.
        m_curTime = m_ChangeInterval;

        base.InitBuffForChild(sender, accepter);

        if (m_effectObject)
        {
            EffectAutoDestruct destr = m_effectObject.GetComponent<EffectAutoDestruct>();
            ParticleEmitter emitter = m_effectObject.GetComponent<ParticleEmitter>();
            if (destr)
            {
                // Keeps the effect alive for the buff's duration plus the longest particle
                // lifetime, e.g. 10 + 1.5 = 11.5 seconds, so particles emitted near the end can
                // finish.
                destr.m_maxLastTime = m_buffTime;
                if (emitter)
                {
                    destr.m_maxLastTime += emitter.maxEnergy;
                }
            }
        }
    }

    public override void BuffUpdate()
    {
        base.BuffUpdate();

        // No tick happens on the frame where the base countdown expired the buff.
        if (GetBuffOver())
        {
            return;
        }

        m_curTime -= Time.deltaTime;

        if (m_curTime < 0)
        {
            OnEffect();

            // Resetting to the full interval drops whatever went below zero, so ticks land
            // slightly later than exact multiples of the interval.
            m_curTime = m_ChangeInterval;
        }
    }

    void OnEffect()
    {
        if (m_accepter)
        {
            Actor accepterActor = m_accepter.GetComponent<Actor>();
            if (accepterActor)
            {
                // Values at or below 0.00001 count as unset. A 0.05 share on 200 max HP heals 10
                // per tick.
                if (m_cureHpPercentageValue > 0.00001f)
                {
                    float accepterMaxHp = accepterActor.GetActorAttr(Attribute.AttributeEnum.MaxHP);

                    float tmpApply = accepterMaxHp * m_cureHpPercentageValue;

                    accepterActor.SendMessage("OnApplyHeal", tmpApply);
                }

                if (m_cureHpValue > 0.00001f)
                {
                    accepterActor.SendMessage("OnApplyHeal", m_cureHpValue);
                }


                // 抗诅咒，防止持续伤害
                GameObject go = null;
                float[] param = new float[Global.CARE_PARAM_NUM];
                // Poison immunity cancels only the damage half of the tick; the healing above has
                // already been sent.
                if (accepterActor.BuffCare(BuffCareEnum.CANNOT_POISON, ref go, ref param))
                {
                    return;
                }

                if (m_damageHpPercentageValue > 0.00001f)
                {
                    float accepterMaxHp = accepterActor.GetActorAttr(Attribute.AttributeEnum.MaxHP);

                    float tmpApply = accepterMaxHp * m_damageHpPercentageValue;

                    accepterActor.SendMessage("OnApplySilenceDamage", tmpApply);
                }
                if (m_damageHpValue > 0.00001f)
                {
                    accepterActor.SendMessage("OnApplySilenceDamage", m_damageHpValue);
                }
            }
        }
    }

    /// <summary>
    /// Stops emission, leaves the effect to an added EffectAutoDestruct with m_maxLastTime 2, then
    /// destroys the buff object. Unlike the parent class, no effect name is destroyed outright.
    /// </summary>
    public override void Destroy()
    {
        if (m_effectObject)
        {
            EffectAutoDestruct destr = m_effectObject.AddComponent<EffectAutoDestruct>();

            ParticleEmitter[] emitters = m_effectObject.GetComponentsInChildren<ParticleEmitter>();
            foreach (ParticleEmitter child in emitters)
            {
                if (child)
                {
                    child.emit = false;
                }
            }

            destr.m_maxLastTime = 2.0f;
        }
        Destroy(this.gameObject);
    }

    public override bool BuffCare(BuffCareEnum care, ref GameObject go, ref float[] param)
    {
        // Answers POISONED itself and passes every other query to the percentage stat buff.
        if (care == BuffCareEnum.POISONED)
        {
            return true;
        }

        return base.BuffCare(care, ref go, ref param);
    }
}
