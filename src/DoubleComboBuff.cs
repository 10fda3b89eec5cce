/*
 * Marks the double-combo state: BuffCare answers true only for DOUBLE_COMBO and writes nothing
 * into param.
 */
using UnityEngine;

public class DoubleComboBuff : Buff
{
    public override bool BuffCare(BuffCareEnum care, ref GameObject go, ref float[] param)
    {
        if (param == null)
        {
            param = new float[Global.CARE_PARAM_NUM];
        }
        if (care == BuffCareEnum.DOUBLE_COMBO)
        {
            return true;
        }
        return false;
    }
}
