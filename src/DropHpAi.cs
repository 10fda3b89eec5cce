/*
 * Moves its object straight toward Target at m_speed units per second. Once it would reach the
 * target within one frame, or the target is gone, it stops its child particle emitters and lets an
 * EffectAutoDestruct remove it 0.1 seconds later.
 */
using UnityEngine;

public class DropHpAi : MonoBehaviour {

    #region Field

    GameObject m_target = null;
    public float m_speed = 10f;

    #endregion

    public GameObject Target
    {
        set { m_target = value; }
        get { return m_target; }
    }

	// Update is called once per frame
	void Update () {
	    if(Target)
        {
            Vector3 vtargetMoveVec = Target.transform.position - transform.position;
            float fMoveDistance = m_speed * Time.deltaTime;
            // Squared lengths are compared, which avoids a square root; e.g. speed 10 at 0.02 s
            // per frame gives a 0.2 step, so arrival triggers once the target is within 0.2 units.
            if(vtargetMoveVec.sqrMagnitude > (fMoveDistance * fMoveDistance))
            {
                transform.Translate(vtargetMoveVec.normalized * fMoveDistance);
            }
            else
            {
                Destroy();
            }
        }
        else
        {
            Destroy();
        }
	}

    private void Destroy()
    {
        ParticleEmitter[] arrayEmitter = GetComponentsInChildren<ParticleEmitter>();
        foreach(ParticleEmitter emitter in arrayEmitter)
        {
            if(emitter)
            {
                emitter.emit = false;
            }
        }

        EffectAutoDestruct myDestruct = gameObject.AddComponent<EffectAutoDestruct>();
        if(myDestruct)
        {
            myDestruct.m_maxLastTime = 0.1f;
        }
    }
}
