/*
 * Timed mine. After Init arms it with a radius, fuse and damage, it counts down; on expiry it
 * damages every listed enemy whose collider bounds come within the radius, spawns the blast effect
 * and destroys itself. SetUser records who is reported as the attacker, and an unarmed mine never
 * explodes.
 */
using UnityEngine;

public class MineAi : MonoBehaviour
{
    public float m_CheckRadius;
    public float m_lifeTime;
    public int m_damage;
    public bool m_isInit;
    private GameObject m_user;
    public GameObject m_bombEffect;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (m_isInit)
        {
            m_lifeTime -= Time.deltaTime;
            if (m_lifeTime < 0.0f)
            {
                if (LevelInfo.Active)
                {
                    // The list is copied so that receivers changing the enemy list during the
                    // messages don't disturb the loop.
                    GameObject[] enemys = LevelInfo.Active.m_currentEnemyObjects.ToArray();
                    foreach (GameObject go in enemys)
                    {
                        if (IsInExplodeRadius(go))
                        {
                            if (go.collider)
                            {
                                go.SendMessage("PlayHurtEffect", go.collider.bounds.center, SendMessageOptions.DontRequireReceiver);
                            }
                            else
                            {
                                go.SendMessage("PlayHurtEffect", go.transform.position, SendMessageOptions.DontRequireReceiver);
                            }
                            // The attacker is sent before the damage, so a receiver handling
                            // OnApplyDamage already knows the user.
                            go.SendMessage("SetAttacker", m_user, SendMessageOptions.DontRequireReceiver);
                            go.SendMessage("OnApplyDamage", m_damage, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
                if (m_bombEffect)
                {
                    GameObject.Instantiate(m_bombEffect, this.transform.position, this.transform.rotation);
                }

                Object.Destroy(this.gameObject);

            }
        }
    }

    public void Init(float raiuds, float bombTime, int damage)
    {
     
        m_CheckRadius = raiuds;
        m_lifeTime = bombTime;
        m_damage = damage;

        m_isInit = true;
    }

    public void SetUser(GameObject user)
    {
        m_user = user;

    }

    /// <summary>
    /// Measures to the nearest point of the target's collider bounds, so a large enemy is hit once
    /// its edge is within range; targets without a collider never count.
    /// </summary>
    private bool IsInExplodeRadius(GameObject target)
    {
        if (target && target.collider)
        {
            Vector3 myCenter = this.gameObject.transform.position;
            Vector3 targetCenter = target.collider.ClosestPointOnBounds(myCenter);

            float dis = (targetCenter - myCenter).sqrMagnitude;
            if (dis <= m_CheckRadius * m_CheckRadius)
            {
                return true;
            }
        }
        return false;
    }
}
