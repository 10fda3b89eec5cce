/*
 * Stat buff that adds fixed amounts rather than percentages. CalculationAttr hands back the
 * configured flat value for the requested attribute and ignores the base value. BuffCare reports
 * the flat attack-interval, move-speed and damage-reduction values to callers that query them. A
 * field left at 0 contributes nothing: CalculationAttr returns 0 for it and BuffCare answers
 * false.
 */
using UnityEngine;

public class AttributeABSBuff : Buff
{
    //最大生命值修正
    public float m_MaxHpFix = 0f;
    //防御修正
    public float m_DefenceFix = 0f;
    //攻击力修正
    public float m_AttackFix = 0f;
    //移动速度修正
    public float m_MoveSpeedFix = 0f;
    //旋转速度修正
    public float m_RotateSpeedFix = 0f;
    //攻击间隔修正
    public float m_AttackIntervalFix = 0f;
    //攻击半径修正
    public float m_AttackRadiusFix = 0f;

    //小怪攻击距离半径修正
    public float m_AcFix = 0f;
    //小怪的警戒范围修正
    public float m_AlarmRadiusFix = 0f;
    /// <summary>
    /// Flat damage reduction. It has no attribute case in CalculationAttr and reaches callers only
    /// through BuffCare with REDUCE_DAMAGE_ABS.
    /// </summary>
    public float m_ReduceDamageFix = 0f;

    void Start()
    {
    }

    /// <summary>
    /// Returns the flat fix for the requested attribute and never uses baseValue, so with
    /// m_MoveSpeedFix 1.5 the result is 1.5 whether the base speed is 4 or 10. Attributes without a
    /// case here yield 0.
    /// </summary>
    public override float CalculationAttr(float baseValue, Attribute.AttributeEnum attrEnum)
    {
        float tretVal = 0;
        switch (attrEnum)
        {
            case Attribute.AttributeEnum.MaxHP:
                tretVal = m_MaxHpFix;
                break;
            case Attribute.AttributeEnum.DEFENCE:
                tretVal = m_DefenceFix;
                break;
            case Attribute.AttributeEnum.ATTACK_POW:
                tretVal = m_AttackFix;
                break;
            case Attribute.AttributeEnum.MOVE_SPEED:
                tretVal = m_MoveSpeedFix;
                break;
            case Attribute.AttributeEnum.ROTAT_SPEED:
                tretVal = m_RotateSpeedFix;
                break;
            case Attribute.AttributeEnum.ATTACK_TAB:
                tretVal = m_AttackIntervalFix;
                break;                
            case Attribute.AttributeEnum.ATTACK_RADIUS:
                tretVal = m_AttackRadiusFix;
                break;            
            case Attribute.AttributeEnum.AC:
                tretVal = m_AcFix;
                break;                
            case Attribute.AttributeEnum.ALARMRADIUS:
                tretVal = m_AlarmRadiusFix;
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
        // Callers may pass null. An array is then allocated so param[0] can be written, and the
        // ref hands the new array back to the caller.
        if(param == null)
        {
            param = new float[Global.CARE_PARAM_NUM];           
        }

        if (care == BuffCareEnum.ATTACK_SPEED_ABS)
        {
            // A zero fix means this buff does not affect the queried value, so the query falls
            // through to false and param[0] keeps whatever it held.
            if (m_AttackIntervalFix != 0)
            {
                param[0] = m_AttackIntervalFix;
                return true;
            }
        }
        else if (care == BuffCareEnum.MOVE_SPEED_ABS)
        {
            if (m_MoveSpeedFix != 0)
            {
                param[0] = m_MoveSpeedFix;
                return true;
            }
        }
        else if (care == BuffCareEnum.REDUCE_DAMAGE_ABS)
        {
            if (m_ReduceDamageFix != 0)
            {
                param[0] = m_ReduceDamageFix;
                return true;
            }
        }
        return false;
    }
}
