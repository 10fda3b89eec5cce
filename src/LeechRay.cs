/*
 * Loops a circle particle effect from the target to the hand. StartCircle places it at
 * m_targetTrans and starts emitting, and Update moves it to m_handTrans over m_circleAppearTime.
 * Update then stops emission for m_circleDisappearTime and calls StartCircle again. StopCircle
 * halts the loop and DestroyCircle removes the effect object.
 */
using UnityEngine;

public class LeechRay : MonoBehaviour {

    #region Field

    [HideInInspector]
    public Transform m_handTrans = null;
    [HideInInspector]
    public Transform m_targetTrans = null;

    public GameObject m_circleEffect = null;
    /// <summary>
    /// Created unparented in Start from m_circleEffect; every method does nothing while it is null.
    /// </summary>
    GameObject m_circleObject = null;

    public GameObject m_dropHpEffect = null;

    public float m_circleAppearTime = 0.5f;
    public float m_circleDisappearTime = 0.3f;
    ParticleEmitter m_circleEmitter = null;
    bool m_isAnimating = false;
    float m_circleTimer = 0;

    #endregion

	// Use this for initialization
	void Start () {
        if (m_circleEffect)
        {
            m_circleObject = (GameObject)GameObject.Instantiate(m_circleEffect);
            m_circleEmitter = m_circleObject.particleEmitter;
            if (m_circleEmitter)
            {
                m_circleEmitter.emit = false;
            }
            m_isAnimating = false;
            m_circleTimer = 0;
        }
	}
	
	// Update is called once per frame
	void Update () {
	    if(m_circleObject && m_isAnimating)
        {
            // 激活飞行
            if(m_circleTimer > m_circleDisappearTime)
            {
                m_circleTimer -= Time.deltaTime;
                if(m_circleTimer <= m_circleDisappearTime)
                {
                    if(m_circleEmitter)
                    {
                        m_circleEmitter.emit = false;
                    }
                }
                else
                {
                    // The lerp factor rises from 0 to 1 as the timer falls; with 0.5 and 0.3,
                    // timer 0.8 gives 0 and 0.55 gives 0.5.
                    Vector3 originalPos = m_targetTrans.position;
                    Vector3 tragetPos = m_handTrans.position;
                    m_circleObject.transform.position = Vector3.Lerp(originalPos, tragetPos, (m_circleAppearTime + m_circleDisappearTime - m_circleTimer) / m_circleAppearTime);
                }
            }// 开始飞行
            else if(m_circleTimer > 0 && m_circleTimer <= m_circleDisappearTime)
            {
                m_circleTimer -= Time.deltaTime;
                if(m_circleTimer <= 0)
                {
                    StartCircle();
                }
            }
        }
	}

    public void StartCircle()
    {
        // Both m_targetTrans and m_handTrans must be set before this is called, since Update reads
        // both while the circle flies.
        if(m_circleObject)
        {
            m_isAnimating = true;
            m_circleTimer = m_circleAppearTime + m_circleDisappearTime;
            m_circleObject.transform.position = m_targetTrans.position;
            if (m_circleEmitter)
            {
                m_circleEmitter.emit = true;
            }
        }
    }

    public void StopCircle()
    {
        if(m_circleObject)
        {
            m_isAnimating = false;
            if (m_circleEmitter)
            {
                m_circleEmitter.emit = false;
            }
        }
    }

    public void DestroyCircle()
    {
        if(m_circleObject)
        {
            if (m_circleEmitter)
            {
                // With an emitter, the live particles get two seconds to fade before
                // EffectAutoDestruct removes the object; without one it is destroyed at once.
                EffectAutoDestruct effect = m_circleObject.AddComponent<EffectAutoDestruct>();
                effect.m_maxLastTime = 2.0f;
                m_circleEmitter.emit = false;
            }
            else
            {
                GameObject.Destroy(m_circleObject);
            }
        }
    }
}
