/*
 * Gun that fires one explosive bullet from each muzzle transform of the current shot line, giving
 * each its target, damage, owner and buffs, and for ExplodeBullet scripts the blast radius and
 * damage share. PlayEffect spawns a muzzle flash at each muzzle, throttled by the weapon's
 * fire-effect timer.
 */
using UnityEngine;

public class ExplodeGun : Gun {

    #region Field

    /// <summary>
    /// Shot line read by the next InitProjectilePosition call; each successful call advances it.
    /// </summary>
    int m_shotLineIndex;//发射线索引 start from 0

    //爆炸炮相关属性
    public float m_bulletExplodeRadius = 3.0f;
    public float m_bulletExplodeDamageProportion = 0.3f;

	private int m_multiShotNumber = 1;
    #endregion

    public override void Start ()
    {
	    base.Start();

	    m_type = Gun.Type.ExplodeGun;
        InitProjectilePosition();

        m_projectileEffect = new GameObject[m_multiShotNumber];
	}
    
    public override void InitProjectilePosition()
    {
        Transform firstProjectile = transform.Find("child/Projectile");
        if (firstProjectile == null) return;

        m_projectileTransform.Clear();

        int index = 0;
        Transform temprojectile;
        for (; ; )
        {
            temprojectile = transform.Find("child/Projectile" + (m_shotLineIndex == 0 ? "" : "" + m_shotLineIndex) + (index == 0 ? "" : "_" + index));
            if (temprojectile == null) break;
            m_projectileTransform.Add(temprojectile);
            ++index;
        }

        if (index > 0)
        {
            m_multiShotNumber = index;
            ++m_shotLineIndex;
        }
        else
        {
            m_shotLineIndex = 0;
            InitProjectilePosition();
        }
    }

    public override void SendBullets()
    {
        for (int i = 0; i < m_multiShotNumber; i++)
        {
            // Requires m_target to be set and to have a collider; each bullet is aimed at the
            // collider's bounds center.
            Vector3 dir = m_target.collider.bounds.center - m_projectileTransform[i].position;
            
            GameObject n_bullet = GetBullet();

            if (n_bullet)
            {
                n_bullet.transform.position = m_projectileTransform[i].position;
                n_bullet.transform.rotation = Quaternion.LookRotation(dir);
                Bullet n_script = n_bullet.GetComponent<Bullet>();

                if (n_script)
                {
                    n_script.SetTarget(m_target);
                    n_script.SetDamage(m_damage);
                    n_script.SetOwner(m_owner);
                    n_script.m_weaponSendBuff = buffPrefab;
                    n_script.m_weaponSendBuff2 = GetComponentBuffPrefab();

                    if (n_script is ExplodeBullet)
                    {
                        ((ExplodeBullet)n_script).m_explodeRadius = this.m_bulletExplodeRadius;
                        ((ExplodeBullet)n_script).m_explodeDamageProportion = m_bulletExplodeDamageProportion;
                    }
                    n_bullet.SetActiveRecursively(true);
                }
            }
        }
    }

    public override void PlayEffect(string animname, float speed)
    {
        // m_FireEffectTimer is counted down in Weapon.EquipmentUpdate, so flashes come at most
        // once per m_FireEffectTime (0.1 s by default).
        if (m_FireEffectTimer > 0) return;
        m_FireEffectTimer = m_FireEffectTime;

        GameObject effect = null;
        if (animname.Contains("skill"))
        {
            if (m_skillFireEffect)
            {
                effect = m_skillFireEffect;
            }
            else
            {
                effect = m_fireSelectEffect;
            }
        }
        else
        {
            effect = m_fireSelectEffect;
        }

        for (int i = 0; i < m_multiShotNumber; i++)
        {
            if (m_projectileEffect[i])
            {
                GameObject.Destroy(m_projectileEffect[i]);
            }

            // The muzzle is turned 180 degrees about Y only while the flash is spawned, so the
            // effect faces the opposite way to the muzzle; then it is turned back.
            m_projectileTransform[i].Rotate(0, 180, 0);
            if (effect)
            {
                m_projectileEffect[i] = (GameObject)GameObject.Instantiate(effect,
                                        m_projectileTransform[i].position,
                                        m_projectileTransform[i].rotation);
            }
            if (m_projectileEffect[i])
            {
                m_projectileEffect[i].transform.parent = transform;
            }
            m_projectileTransform[i].Rotate(0, -180, 0);
        }
    }
}
