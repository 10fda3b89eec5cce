/*
 * Lays mines: each bullet starts at the gun and is sent to the target's position and layer.
 */
using UnityEngine;

public class MineLayer : Gun {
	
	public override void Start() {
        base.Start();
        m_type = Type.MineLayer;

    }
	
	public override void SetAttackTime(float time)
	{
		// 动作中设置为0.0001f, 如果没有攻击，会再设置一次
		if (attackTimer > 0) {
			UpdateAttack();
		}
		attackTimer = time;
	}
	
	// 布雷
	public override void SendBullets()
	{
		GameObject gob = GetBullet();
		if (gob) {
			gob.transform.position = transform.position;
			gob.transform.rotation = transform.rotation;
			Bullet bullet = gob.GetComponent<Bullet> ();
			if (bullet) {
                bullet.SetPosition(m_target.transform.position, m_target.layer);
                bullet.SetDamage(m_damage);
                bullet.SetOwner(m_owner);
                bullet.m_weaponSendBuff = buffPrefab;
                bullet.m_weaponSendBuff2 = GetComponentBuffPrefab();
                gob.SetActiveRecursively(true);
			}
		}
	}
}
