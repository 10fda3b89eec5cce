using UnityEngine;

/// <summary>
/// Answers one care, CANNOT_SLOW or CANNOT_POISON, while it lasts: AttributeBuff then ignores slowing and
/// ChangeAttrBuff poison (the co-op power-ups SlowImmunity and PoisonImmunity).
/// </summary>
public class ImmunityBuff : Buff
{
    public BuffCareEnum m_immuneCare = BuffCareEnum.CANNOT_SLOW;

    public override bool BuffCare(BuffCareEnum care, ref GameObject go, ref float[] param)
    {
        if (param == null)
        {
            param = new float[Global.CARE_PARAM_NUM];
        }
        return care == m_immuneCare;
    }
}
