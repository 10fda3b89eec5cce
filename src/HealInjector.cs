/*
 * Applies a ray weapon's hit: an opponent (different tag) takes damage scaled by
 * m_damageProportion, and an ally (same tag) is healed by the full amount. Example: 100 damage
 * with the default 0.3 deals 30 to an enemy or heals an ally for 100. The hit effect plays in both
 * cases. The weapon buff lands only when its debuff flag fits the relation. BuffCare starts the
 * chain-ray settings from the weapon's own values and lets an owner's ChainCureBuff override them.
 */
using UnityEngine;

public class HealInjector : RayWeaponOld
{
    public float m_damageProportion = 0.3f;
    public override void UpdateAttack(GameObject target, float damage, GameObject effectEmitter, GameObject effectObject)
    {
        if (target.tag != m_owner.tag)
        {
            if (target.collider)
            {
                // The hurt effect plays at the collider's bounds centre, or at the transform
                // position when there is no collider.
                target.SendMessage("PlayHurtEffect", target.collider.bounds.center);
            }
            else
            {
                target.SendMessage("PlayHurtEffect", target.transform.position);
            }


            // The attacker is set before damage is applied.
            target.SendMessage("SetAttacker", m_owner);
            target.SendMessage("OnApplyDamage", damage * m_damageProportion);

        }
        else if (target.tag == m_owner.tag)
        {

            target.SendMessage("OnApplyHeal", damage);

        }

        StartEffect(effectObject, effectEmitter, target);

        Actor actor = target.GetComponent<Actor>();

        if (actor && buffPrefab)
        {

            Buff bb = buffPrefab.GetComponent(typeof(Buff)) as Buff;
            // Beneficial buffs go only to allies and debuffs only to opponents; skill buffs follow
            // the same rule.
            bool isa = (m_owner.tag == target.tag && !bb.m_IsDebuff);
            bool iss = (m_owner.tag != target.tag && bb.m_IsDebuff);

            if (isa || iss)
            {
                Buff.AddBuffViaWeapon(buffPrefab, m_owner, target);
                foreach (GameObject ob in m_skillSendBuff)
                {
                    Buff.AddBuff(ob, m_owner, target);
                }
            }

        }
    }


    public override void BuffCare(out int currentChildRayNum, out float childRayMaxDistance, out float mainDamageProportion, out float childRayDamageProportion)
    {
        currentChildRayNum = m_initChildRayNum;
        childRayMaxDistance = m_childRayMaxDistance;
        mainDamageProportion = m_mainDamageProportion;
        childRayDamageProportion = m_childRayDamageProportion;

        bool affectAttack = true;
        bool affectCure = true;
        GameObject gpref = null;
        float[] val = new float[Global.CARE_PARAM_NUM];
        // When the CHAIN_CURE buff applies, val[0] gives the child ray count.
        Buff careBuff = m_owner.GetComponent<Actor>().BuffCare(Buff.BuffCareEnum.CHAIN_CURE, ref gpref, ref val);
        if (careBuff && careBuff is ChainCureBuff)
        {
            ChainCureBuff buff = (ChainCureBuff)careBuff;

            affectAttack = buff.m_affectAttack;
            affectCure = buff.m_affectCure;
            // The buff counts only if it covers the relation to the current target, attack for
            // opponents and cure for allies. Otherwise the defaults stay.
            if ((affectAttack && m_owner.tag != m_target.tag) || (affectCure && m_owner.tag == m_target.tag))
            {
                currentChildRayNum = (int)val[0];
                if (buff.m_needChangeChildRayDistance)
                {
                    childRayMaxDistance = buff.m_childRayDistance;
                }
                if (buff.m_needChangeDamage)
                {
                    mainDamageProportion = buff.m_mainDamageProportion;
                }
                if (buff.m_needChangeChildDamage)
                {
                    childRayDamageProportion = buff.m_childRayDamageProportion;
                }
            }
        }
    }
}
