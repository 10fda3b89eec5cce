/*
 * Periodic buff whose percentage damage scales from a stored attack power instead of the
 * accepter's max HP. Healing and flat amounts work as in its parent.
 */
using UnityEngine;

public class ChangeAttrIntervalPoisonBuff : ChangeAttrIntervalBuff
{

    public float m_actorAtkPow = 0.0f;

    public override void OnEffect()
    {
        if (m_accepter)
        {
            Actor accepterActor = m_accepter.GetComponent<Actor>();
            if (accepterActor)
            {
                if (m_cureHpPercentageValue > 0.00001f)
                {
                    float accepterMaxHp = accepterActor.GetActorAttr(Attribute.AttributeEnum.MaxHP);

                    float tmpApply = accepterMaxHp * m_cureHpPercentageValue;

                    accepterActor.SendMessage("OnApplyHeal", tmpApply);
                }

                // Requires an existing sender with an Actor, though only m_actorAtkPow is read.
                // For example, 80 attack power with a 0.25 share deals 20 per tick. With
                // m_actorAtkPow left at 0, the message still goes out carrying 0.
                if (m_damageHpPercentageValue > 0.00001f && m_sender)
                {
                    Actor senderActor = m_sender.GetComponent<Actor>();
                    if (senderActor)
                    {
                        float tmpApply = m_actorAtkPow * m_damageHpPercentageValue;

                        accepterActor.SendMessage("OnApplySilenceDamage", tmpApply);
                    }
                    
                }
                if (m_cureHpValue > 0.00001f)
                {
                    accepterActor.SendMessage("OnApplyHeal", m_cureHpValue);
                }
                if (m_damageHpValue > 0.00001f)
                {
                    accepterActor.SendMessage("OnApplySilenceDamage", m_damageHpValue);
                }
            }
        }
    }
}
