/*
 * Invulnerability buff. When set up, it clears the accepter's debuffs and attaches its effect, and
 * afterwards it answers damage and debuff immunity queries.
 */
using UnityEngine;

public class GodBuff : Buff
{
    /// <summary>
    /// Replaces the base setup entirely. The effect spawns at the centre of the accepter's collider
    /// bounds and is parented to the accepter, so it moves with it.
    /// </summary>
    public override void InitBuffForChild(GameObject sender, GameObject accepter)
    {
        if (accepter)
        {
            Actor acterComponent = (Actor)accepter.GetComponent(typeof(Actor));

            if (acterComponent)
            {
                acterComponent.DelAllDeBuff();
            }

            if (m_effectPerfab)
            {
                GameObject buffEffect =
                    (GameObject)
                        Instantiate(m_effectPerfab, accepter.gameObject.collider.bounds.center,
                                    accepter.gameObject.transform.rotation);
                buffEffect.transform.parent = accepter.gameObject.transform;
                m_effectObject = buffEffect;
            }
        }
    }

    public override bool BuffCare(BuffCareEnum care, ref GameObject go, ref float[] param)
    {
        if (param == null)
        {
            param = new float[Global.CARE_PARAM_NUM];
        }

        if (care == BuffCareEnum.CANOT_DAMAGE)
        {
            // param[0] is set to 0 along with the CANOT_DAMAGE answer.
            param[0] = 0;
            return true;
        }
        if (care == BuffCareEnum.CANOT_ADD_DEBUFF)
        {
            // AddBuff refuses any debuff when the accepter's Actor reports this.
            return true;
        }
        return false;
    }
}
