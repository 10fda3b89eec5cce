/*
 * Redirects the accepter's target selection to the buff's sender.
 */
using UnityEngine;

public class ChangeTargetBuff : Buff
{
    void Start()
    {
    }

    public override bool BuffCare(BuffCareEnum care, ref GameObject go, ref float[] param)
    {
        if (param == null)
        {
            param = new float[Global.CARE_PARAM_NUM];
        }

        // Answers TARGET_SELECT by putting the sender in go; any other query clears go to null.
        if (care == BuffCareEnum.TARGET_SELECT)
        {
            go = m_sender;

            return true;
        }
        else
        {
            go = null;
            return false;
        }
    }
}
