/*
 * Supplies fake gun data through BuffCare's FAKE_GUN query.
 */
using UnityEngine;

public class FakeGunBuff : Buff
{
    public static int PARAM_TAB = 100000;

    public int FakeGunNum = 4; //假枪的数量
    public int AttackPow;      //假枪的攻击力

    public override bool BuffCare(BuffCareEnum care, ref GameObject go, ref float[] param)
    {
        if (param == null)
        {
            param = new float[Global.CARE_PARAM_NUM];
        }

        if (care == BuffCareEnum.FAKE_GUN)
        {
            // The count goes in param[0] and the attack power in param[1], so the caller's array
            // needs at least two slots.
            param[0] = FakeGunNum;
            param[1] = AttackPow;

            return true;
        }

        return false;
    }
}
