using UnityEngine;

/// <summary>
/// Effect attached under a hit object that delivers a hit to its parent. The setters store the
/// user, the damage and the flags. StarExplode sends the hurt effect, attacker and damage messages
/// to the parent, optionally spawns an explosion prefab, then destroys itself.
/// </summary>
public class ValkyrieEffect : MonoBehaviour {

    #region Field

    private GameObject m_skillUser;
    private float m_damage;
    private bool m_isPlayHurt;

    private bool m_selfDestroy;
    public GameObject m_exploderEffcetPerfab;

    #endregion

    void Update()
    {
        if(m_selfDestroy)
        {
            // In self-destroy mode it explodes on the first frame the Valkyrie animation is no
            // longer playing.
            if(animation.IsPlaying(Global.Animation_Valkyrie) == false)
            {
                StarExplode();
            }
        }
    }

    public void StarExplode()
    {
        if(m_isPlayHurt)
        {
            // Requires a parent; the hurt effect is placed at the parent's collider center, or at
            // its pivot when it has no collider.
            if(transform.parent.collider)
            {
                transform.parent.gameObject.SendMessage("PlayHurtEffect", transform.parent.collider.bounds.center);
            }
            else
            {
                transform.parent.gameObject.SendMessage("PlayHurtEffect", transform.parent.position);
            }
            
        }

        if(m_skillUser)
        {
            transform.parent.gameObject.SendMessage("SetAttacker", m_skillUser);
        }

        // Zero or negative damage sends no damage message.
        if(m_damage > 0)
        {
            transform.parent.gameObject.SendMessage("OnApplyDamage", m_damage);
            
        }
        
        if (!m_selfDestroy && m_exploderEffcetPerfab)
        {
            GameObject.Instantiate(m_exploderEffcetPerfab, transform.position, transform.rotation);
        }

        GameObject.Destroy(gameObject);

    }

    public void SetPlayHurt(bool isplay)
    {
        m_isPlayHurt = isplay;
    }

    public void SetUser(GameObject go)
    {
         m_skillUser = go;
    }

    public void SetDamage(float dmg)
    {
        m_damage = dmg;
    }

    public void SetSelfDestroy(bool des)
    {
        m_selfDestroy = des;
    }
}
