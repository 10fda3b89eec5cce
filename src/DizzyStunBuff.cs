/*
 * Stun variant of the dizzy buff that keeps its effect above the accepter's head.
 */
using UnityEngine;

public class DizzyStunBuff : DizzyBuff
{
    /// <summary>
    /// Repeats the base expiry logic instead of calling it, then places the effect 0.5 units above
    /// the head transform. Without a head transform, the effect stays where it was.
    /// </summary>
    public override void BuffUpdate()
    {
        m_buffLeftTime -= Time.deltaTime;
        if (m_buffTime != float.PositiveInfinity && m_buffLeftTime <= 0)
        {
            m_buffLeftTime = 0;

            m_buffOver = true;

            BuffFadeOver();

            Destroy();
        }

        if (m_effectObject && m_accepter)
        {
            Actor tt = m_accepter.GetComponent<Actor>();
            if (tt)
            {
                Transform headTrans = tt.GetHeadTransfrom();
                if (headTrans)
                {
                    Vector3 v3 = headTrans.position;
                    m_effectObject.transform.position = v3 + new Vector3(0, 0.5f, 0);
                }
            }
        }
    }
}
