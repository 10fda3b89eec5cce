/*
 * Stat buff whose modifiers are fractions of the base value. CalculationAttr returns baseValue
 * times the matching fix, which is the amount to add or subtract. BuffCare exposes attack-interval
 * and move-speed changes as multipliers and damage reduction as a raw fraction. Move-speed
 * reductions are dropped when the accepter's Actor reports CANNOT_SLOW. Destroy lets the visual
 * effect fade out instead of removing it at once, except for two named effects.
 */
using UnityEngine;

public class AttributeBuff : Buff
{

    public float m_MaxHpPercentFix = 0.0f;      //最大生命值修正
    public float m_DefencePercentFix = 0.0f;    //防御修正
    public float m_AttackPercentFix = 0.0f;     //攻击力修正
    public float m_MoveSpeedPercentFix = 0.0f;  //移动速度修正
    public float m_RotateSpeedPercentFix = 0.0f;//旋转速度修正
    public float m_AttackIntervalPercentFix = 0.0f;     //攻击间隔修正
    public float m_AttackRadiusPercentFix = 0.0f;   //攻击半径修正
    public float m_AcPercentFix = 0.0f;         //小怪攻击距离半径修正
    public float m_AlarmRadiusPercentFix = 0.0f;    //小怪的警戒范围修正
    /// <summary>
    /// Reported only through BuffCare with REDUCE_DAMAGE_PERCENT; CalculationAttr has no case for
    /// it.
    /// </summary>
    public float m_ReduceDamagePercentFix = 0.0f;   //受伤减免

    /// <summary>
    /// Ends the buff. It stops every particle emitter under the effect so no new particles spawn,
    /// and gives the effect an EffectAutoDestruct with m_maxLastTime 2 so it is removed later. Then
    /// it destroys the buff object itself.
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

            // Unity appends "(Clone)" to instantiated objects, so the suffix is stripped before
            // the name is compared. These two effects are destroyed right away instead of fading.
            string name = m_effectObject.name.Replace("(Clone)", string.Empty);

            if (name == "AttackSpeedUp" || name == "AttackUp")
            {
                Destroy(m_effectObject);
            }
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Returns the change, not the new value. baseValue 200 with m_AttackPercentFix 0.25 gives 50,
    /// and a fix of -0.3 on a move speed of 5 gives -1.5.
    /// </summary>
    public override float CalculationAttr(float baseValue, Attribute.AttributeEnum attrEnum)
    {
        float tretVal = 0;
        switch (attrEnum)
        {
            case Attribute.AttributeEnum.MaxHP:
                tretVal = baseValue * m_MaxHpPercentFix;
                break;
            case Attribute.AttributeEnum.DEFENCE:
                tretVal = baseValue * m_DefencePercentFix;
                break;
            case Attribute.AttributeEnum.ATTACK_POW:
                tretVal = baseValue * m_AttackPercentFix;
                break;
            case Attribute.AttributeEnum.MOVE_SPEED:
                // A slow is ignored when the accepter's Actor answers CANNOT_SLOW: a negative fix
                // returns 0, while a positive fix still applies.
                GameObject go = null;
                float[] param = new float[Global.CARE_PARAM_NUM];
                if(m_accepter)
                {
                    Actor actor = m_accepter.GetComponent<Actor>();
                    if(actor)
                    {
                        if (actor.BuffCare(BuffCareEnum.CANNOT_SLOW, ref go, ref param))
                        {
                            if (m_MoveSpeedPercentFix < 0)
                            {
                                return tretVal;
                            }
                        }  
                    }
                }
                tretVal = baseValue * m_MoveSpeedPercentFix;
                break;
            case Attribute.AttributeEnum.ROTAT_SPEED:
                tretVal = baseValue * m_RotateSpeedPercentFix;
                break;                
            case Attribute.AttributeEnum.ATTACK_TAB:
                tretVal = baseValue * m_AttackIntervalPercentFix;
                break;                
            case Attribute.AttributeEnum.ATTACK_RADIUS:
                tretVal = baseValue * m_AttackRadiusPercentFix;
                break;                
            case Attribute.AttributeEnum.AC:
                tretVal = baseValue * m_AcPercentFix;
                break;
            case Attribute.AttributeEnum.ALARMRADIUS:
                tretVal = baseValue * m_AlarmRadiusPercentFix;
                break;
        }

        return tretVal;
    }

    /// <summary>
    /// 特殊关心 每种buff可以关心自己需要的特殊属性
    /// </summary>
    /// <param name="care">关心属性类型</param>
    /// <param name="go">返回值如果是游戏物体</param>
    /// <param name="param">返回值如果是参数列表</param>
    /// <returns>是否关心</returns>
    public override bool BuffCare(BuffCareEnum care, ref GameObject go, ref float[] param)
    {
        // Allocates when the caller passes null, so param[0] can be written and returned through
        // the ref.
        if (param == null)
        {
            param = new float[Global.CARE_PARAM_NUM];
        }

        if (care == BuffCareEnum.ATTACK_SPEED)
        {
            if (m_AttackIntervalPercentFix != 0)
            {
                // Returned as a multiplier: a fix of -0.2 gives 0.8, and a fix of 0.5 gives 1.5.
                param[0] = 1 + m_AttackIntervalPercentFix;
                return true;
            }
        }
        else if (care == BuffCareEnum.MOVE_SPEED)
        {
            if (m_MoveSpeedPercentFix != 0)
            {
                param[0] = 1 + m_MoveSpeedPercentFix;
                return true;
            }
        }
        else if (care == BuffCareEnum.REDUCE_DAMAGE_PERCENT)
        {
            if (m_ReduceDamagePercentFix != 0)
            {
                param[0] = m_ReduceDamagePercentFix;
                return true;
            }
        }
        return false;
    }
}
