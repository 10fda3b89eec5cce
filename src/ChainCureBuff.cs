/*
 * Chain-cure buff whose ray counts, distances and damage ratios are public fields for other code
 * to read. Its only behaviour here is answering the CHAIN_CURE query.
 */
using UnityEngine;

public class ChainCureBuff : Buff
{
    public bool m_needChangeChildRayDistance = false;
    public bool m_needChangeDamage = false;
    public bool m_needChangeChildDamage = false;

    public int m_rayWeaponChildRayNum = 2;                  //子射线的数量

    public float m_childRayDistance = 4f;                   //子射线的距离

    public float m_mainDamageProportion = 1.75f;            //主目标伤害倍率

    public float m_childRayDamageProportion = 1f;           //子目标伤害倍数

    public bool m_affectCure = true;                        //buff是否影响治疗量

    public bool m_affectAttack = true;                      //buff是否影响攻击量

    public override bool BuffCare(BuffCareEnum care, ref GameObject go, ref float[] param)
    {
        if (param == null)
        {
            param = new float[Global.CARE_PARAM_NUM];
        }
        // param[0] receives the child ray count for every query, even for queries answered false.
        param[0] = m_rayWeaponChildRayNum;

        if (care == BuffCareEnum.CHAIN_CURE)
        {
            return true;
        }
        return false;
    }
}
