/*
 * Marks its accepter as dizzied or frozen by answering the DIZZY query.
 */
using UnityEngine;

public class DizzyBuff : Buff
{
    /// <summary>
    /// When a player character sends a buff with this flag set, AddBuff treats it as a revive and
    /// skips the probability rolls.
    /// </summary>
    public bool m_forRevive = false;                     //是否是救人用的眩晕Buff

    public override bool BuffCare(BuffCareEnum care, ref GameObject go, ref float[] param)
    {
        if (param == null)
        {
            param = new float[Global.CARE_PARAM_NUM];
        }

        if (care == BuffCareEnum.DIZZY)
        {
            return true;
        }
        return false;
    }
}
