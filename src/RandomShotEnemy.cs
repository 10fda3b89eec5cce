/*
 * Fires each volley of m_bulletNumber shots in random directions, one per equal sector of an
 * m_bulletAngle fan, so no sector repeats until all have been used. PostAttack aims the gun
 * through SelectDirection and sets a short cooldown between shots and the full one after the last.
 * In network mode each random draw restarts from a shared seed, which the owner re-rolls at most
 * every 2 s and sends to peers.
 */
using UnityEngine;

public class RandomShotEnemy : Enemy {

	public int m_bulletNumber = 3;
	public float m_bulletAngle = 120;
	public float m_shotInterval = 0.2f;
	private int m_shotIndex;
	private bool[] m_hasShot;
	private float[] m_minAngle;
	private float[] m_maxAngle;
	private float SynRandomSeedTimer;
	private float SynRandomSeedTime = 2.0f;
	
	public override void Start () {
		base.Start();
		m_hasShot = new bool[m_bulletNumber];
		m_minAngle = new float[m_bulletNumber];
		m_maxAngle = new float[m_bulletNumber];
		for(int i = 0; i < m_bulletNumber; i++)
		{
			m_hasShot[i] = false;
			// Sector i spans -A/2 + i*A/n to -A/2 + (i+1)*A/n; 120 degrees and 3 shots give -60 to
			// -20, -20 to 20 and 20 to 60.
			m_minAngle[i] = -m_bulletAngle * 0.5f + i * m_bulletAngle / m_bulletNumber;
			m_maxAngle[i] = -m_bulletAngle * 0.5f + (i + 1) * m_bulletAngle / m_bulletNumber;
		}
	}
	
	private Vector3 SelectDirection()
	{
		CheckReset();
		int num = 0;
		int[] notShot = new int[m_bulletNumber];
		for(int i = 0; i < m_bulletNumber; i++)
		{
			if(!m_hasShot[i])
				notShot[num++] = i;
		}
		
		if(Global.IsNetWork)
		{
			Random.seed = m_NetworkRandomSeed;
		}
		int index = notShot[Random.Range(0, num)];
		if(!m_hasShot[index])
		{
			if(Global.IsNetWork)
			{
				Random.seed = m_NetworkRandomSeed;
			}
			float angle = Random.Range(m_minAngle[index], m_maxAngle[index]);
			// Rotating about the actor and back reads the turned forward direction without leaving
			// the transform changed.
			transform.RotateAround(m_Actor.LastPos, transform.up, angle);
			Vector3 newForward = transform.forward;
			transform.RotateAround(m_Actor.LastPos, transform.up, -angle);
			m_hasShot[index] = true;
			return newForward;
		}
		
		return transform.forward;
	}
	
	private void CheckReset()
	{
		bool can_reset = true;
		foreach(bool tag in m_hasShot)
		{
			if(!tag)
				can_reset = false;
		}
		if(can_reset)
		{
			for(int i = 0; i < m_bulletNumber; i++)
			{
				m_hasShot[i] = false;
			}
		}
	}
	
	public override void PostAttack()
	{
		Gun weapon = (Gun)m_Actor.GetEquip(Actor.EquipEnum.Weapon);
		weapon.SetDirection(SelectDirection());
		
		m_shotIndex++;
		if(m_shotIndex >= m_bulletNumber)
		{
			m_shotIndex = 0;
			m_Actor.SetAttackCoolDown();
		}
		else
		{
			m_Actor.SetAttackCoolDown(m_shotInterval);
		}
	}
	
	public override void AiOtherUpdate()
	{
		base.AiOtherUpdate();
		if(Global.IsNetWork && networkView.isMine)
		{	
			SynRandomSeedTimer += Time.deltaTime;
		}
	}
	public void OnSetAttackCoolDown()
	{
		if(Global.IsNetWork && networkView.isMine)
		{
			if(SynRandomSeedTimer > SynRandomSeedTime)
			{
				SynRandomSeedTimer = 0;
				m_NetworkRandomSeed = Random.Range(0,10000);
				CallSynActorRandomSeed(m_NetworkRandomSeed);
			}
		}	
	}
	
}
