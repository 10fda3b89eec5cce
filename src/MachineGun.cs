/*
 * Fires from one muzzle transform found at child/Projectile. SendBullets aims each pooled bullet
 * from the muzzle at the centre of the target's collider bounds. PlayEffect spawns a muzzle flash
 * at the muzzle as a child of the gun, replacing the previous one, and does nothing while
 * m_FireEffectTimer is positive.
 */
using UnityEngine;

public class MachineGun : Gun {
    Vector3 m_angles;

    public override void Start() {
        base.Start();
        m_type = Type.Machinegun;

        InitProjectilePosition();
        // One effect slot to match the single muzzle.
        m_projectileEffect = new GameObject[1];
    }

    public override void InitProjectilePosition() {
        Transform tf = transform.Find("child/Projectile");
        if (tf == null)
        {
            return;
        }

        // right now, we only have one projectile transform
        m_projectileTransform.Add(tf);
    }

    public override void SendBullets() {
        // The target needs a collider, and a muzzle must have been found by
        // InitProjectilePosition.
        Vector3 lookTarget = m_target.collider.bounds.center - m_projectileTransform[0].position;

		GameObject gob = GetBullet();
		
        if (gob) {
            gob.transform.position = m_projectileTransform[0].position;
            gob.transform.rotation = Quaternion.LookRotation(lookTarget);
            
            Bullet bullet = gob.GetComponent<Bullet>();
            if (bullet) {
                bullet.SetTarget(m_target);
                bullet.SetDamage(m_damage);
                bullet.SetOwner(m_owner);
                bullet.m_weaponSendBuff = buffPrefab;
                bullet.m_weaponSendBuff2 = GetComponentBuffPrefab();
                gob.SetActiveRecursively(true);
            }                                         
        }
        
    }

	public override void PlayEffect(string animname, float speed) {
        if (m_FireEffectTimer > 0)
            return;

        m_FireEffectTimer = m_FireEffectTime;

		// Removes the previous flash before spawning a new one.
		Destroy(m_projectileEffect[0]);

		//is used to fixed new character's gun's postion.
		m_projectileTransform[0].Rotate(0,180,0);
		
		// Skill animations prefer the skill effect and fall back to the normal one.
		if (animname.Contains("skill") ) {
            if (m_skillFireEffect != null)
            {
                m_projectileEffect[0] = (GameObject)GameObject.Instantiate(m_skillFireEffect,
                    m_projectileTransform[0].position, m_projectileTransform[0].rotation);
            }
            else if (m_fireSelectEffect != null)
            {
                m_projectileEffect[0] = (GameObject)GameObject.Instantiate(m_fireSelectEffect,
					m_projectileTransform[0].position, m_projectileTransform[0].rotation);
            }
		}
		else
		{
			if (m_fireSelectEffect != null)
			{
				m_projectileEffect[0] = (GameObject)GameObject.Instantiate(m_fireSelectEffect,
				                                                           m_projectileTransform[0].position, m_projectileTransform[0].rotation);
			}
			
	    }

		if (m_projectileEffect[0]) {
            // Parenting keeps the flash on the gun as it moves.
            m_projectileEffect[0].transform.parent = transform;
        }

		//fixed new character's gun's postion.
		m_projectileTransform[0].Rotate(0,-180,0);
	}

}
