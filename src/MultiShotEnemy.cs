/*
 * An enemy that fires in bursts: PostAttack uses the short m_shotInterval cooldown between shots
 * and the actor's normal cooldown after m_shotTime shots.
 */
using UnityEngine;

public class MultiShotEnemy : Enemy
{
	public int m_bulletNumber = 3;
	public float m_bulletAngle = 90;
	public int m_shotTime = 2;
	public float m_shotInterval = 0.5f;
	
	private int m_shotIndex = 0;

	public override void Start ()
	{
		base.Start ();
		
		m_attackType = BaseCharacterAi.AttackType.MultiShot;
	}
	
	public override void PostAttack ()
	{
		m_shotIndex++;
		
		if (m_shotIndex >= m_shotTime)
		{
			m_shotIndex = 0;
			m_Actor.SetAttackCoolDown();
		}
		else 
		{
			m_Actor.SetAttackCoolDown(m_shotInterval);
		}
	}
}
