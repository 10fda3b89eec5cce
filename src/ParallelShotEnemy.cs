/*
 * Drives an enemy that closes on its target and then fires a sweeping volley from pooled bullets.
 * AiUpdate runs a three-state machine: LockTarget finds a target, Move walks toward it and turns
 * in place inside attack radius, and Shoot stops the actor and sweeps its facing across
 * m_rotateAngle while firing at set intervals, then returns to LockTarget. State changes go
 * through the PSState setter so each state's entry setup runs. Bullets come from two fixed pools
 * filled in Start and reused round-robin, and SendBullet configures and activates one per shot.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParallelShotEnemy : Enemy {
	public GameObject m_missile;
	public float m_shootInteval = 0.5f;
	/// <summary>
	/// Total sweep in degrees, centred on the line to the target.
	/// </summary>
	public float m_rotateAngle = 90;
	public int m_shootTime = 3;
	
	private Transform m_spineTransLeft;
	private Transform m_spineTransRight;
	private List<Transform> m_projectileTransform = new List<Transform>();
	
	private float m_shootDuration;
	private int m_currentShootIndex;
	
	private Vector3 m_fromDirection;
	private Vector3 m_toDirection;
	private float m_rotateElapsedTime;
	
	private GameObject[] m_BulletPool;
	private int m_BulletCacheIndex;
	private GameObject[] m_BulletPoolRocket;
	private int m_BulletCacheIndexRocket;
	
	private State m_state;
	/// <summary>
	/// Assigning this runs ChangeState, so setting the same state again reruns its entry actions.
	/// </summary>
	public State PSState
	{
		get{ return m_state;}
		set{ ChangeState(value);}
	}
	
	private void ChangeState(State state)
	{
		switch(state)				
		{
		case State.LockTarget:
			if(!AnimationManager.IsPlaying(transform, Global.Animation_Idle)){	// Do not replay if idle.
			   AnimationManager.PlayAnimation(transform, Global.Animation_Idle,WrapMode.Loop);
			}
			break;
		case State.Move:
			m_Actor.SetActorStop(false);
			break;
		case State.Shoot:			
			m_Actor.SetAttackCoolDown();
			m_Actor.SetActorStop(true);
			// Start half the sweep to one side of the target and end it m_rotateAngle back the
			// other way; with 90 degrees the facing sweeps from 45 on one side of the target line
			// to 45 on the other.
			transform.LookAt(m_target.transform.position);
			transform.Rotate(Vector3.up, m_rotateAngle * 0.5f, Space.World);
			m_fromDirection = transform.forward;
			m_toDirection = Quaternion.Euler(new Vector3(0, -m_rotateAngle, 0))*transform.forward;
			m_rotateElapsedTime = 0;
			m_currentShootIndex = 0;
			break;
		}
		m_state = state;
	}
	
	public override void Start () {
		base.Start();
		PSState = State.LockTarget;
		
		InitBulletPool();
		
		Transform leftArm = Global.GetTransform(transform, "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Projectile");
		Transform rightArm = Global.GetTransform(transform, "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Projectile1");
		m_projectileTransform.Add(leftArm);
		m_projectileTransform.Add(rightArm);
		// Shots fall at 0, interval, 2*interval and so on, so an interval of 0.5 and 3 shots give
		// a 1.0 s sweep with shots at 0, 0.5 and 1.0.
		m_shootDuration = m_shootInteval * (m_shootTime - 1);
		
		if(m_missile)
		{
			m_spineTransLeft = Global.GetTransform(transform, "Bip001/Bip001 Pelvis/Bip001 Spine/Projectile3");
			m_spineTransRight = Global.GetTransform(transform, "Bip001/Bip001 Pelvis/Bip001 Spine/Projectile2");
		}
	}
	
	private void InitBulletPool()
	{
		//普通子弹
		m_BulletPool = new GameObject[15];
		if(m_userPrefab)
		{
			for( int i = 0; i < m_BulletPool.Length; i++)
			{
				m_BulletPool[i] = (GameObject)Instantiate(m_userPrefab);
				m_BulletPool[i].SetActiveRecursively(false);
			}
			
			m_BulletCacheIndex = 0;
		}
		
		//陨石
		if(m_missile)
		{
			m_BulletPoolRocket = new GameObject[10];
			for( int i = 0; i < m_BulletPoolRocket.Length; i++)
			{
				m_BulletPoolRocket[i] = (GameObject)Instantiate(m_missile);
				m_BulletPoolRocket[i].SetActiveRecursively(false);
			}
			
			m_BulletCacheIndexRocket = 0;
		}
	}
	
	/// <summary>
	/// Scans at most one lap of the matching pool from its cache index, advancing the index each
	/// step, and returns the first inactive instance. It returns null when every instance is active
	/// or the prefab matches neither pool, and SendBullet then drops that shot.
	/// </summary>
	private GameObject GetBullet(GameObject bulletPrefab)
	{
		if(bulletPrefab == m_userPrefab)
		{
			for( int i = 0; i < m_BulletPool.Length; i++)
			{
				GameObject temp = m_BulletPool[m_BulletCacheIndex];
				m_BulletCacheIndex = (m_BulletCacheIndex + 1) % (m_BulletPool.Length);
				if(temp && !temp.active)
					return temp;
			}
		}
		else if(bulletPrefab == m_missile)
		{
			for( int i = 0; i < m_BulletPoolRocket.Length; i++)
			{
				GameObject temp = m_BulletPoolRocket[m_BulletCacheIndexRocket];
				m_BulletCacheIndexRocket = (m_BulletCacheIndexRocket + 1) % (m_BulletPoolRocket.Length);
				if(temp && !temp.active)
					return temp;
			}
		}
		
		return null;
	}
	
	public override void AiUpdate() {
		if(m_Actor.IsDead() || m_Actor.IsVanishing() || m_Actor.IsTeleporting())
			return;
		
		GameObject careBuff = null;
		float[] param = new float[Global.CARE_PARAM_NUM];
		// A FIX_POS buff pulls the enemy toward the buff object and skips all other AI, even when
		// no buff object comes back. Per axis the step is the sign of the offset times
		// min(|offset|, |param[0]|), and zero within 0.5 units; an offset of (3, 0, 0.4) with
		// param[0] 0.2 moves (0.2, 0, 0).
		if(m_Actor.BuffCare(Buff.BuffCareEnum.FIX_POS, ref careBuff, ref param))
		{
			if(careBuff)
			{
				Vector3 delta = careBuff.transform.position - m_Actor.LastPos;
				float x = 0, z = 0;
				if(Mathf.Abs(delta.x) > 0.5f)
					x = delta.x / Mathf.Abs(delta.x);
				if(Mathf.Abs(delta.z) > 0.5f)
					z = delta.z / Mathf.Abs(delta.z);
				x *= Mathf.Min(Mathf.Abs(delta.x), Mathf.Abs(param[0]));
				z *= Mathf.Min(Mathf.Abs(delta.z), Mathf.Abs(param[0]));
				transform.position += new Vector3(x, 0f, z);
			}
			return;
		}
		
		if(m_Actor.BuffCare(Buff.BuffCareEnum.DIZZY, ref careBuff, ref param))	// dizzy
		{
			DoDizzy();
			return;
		}
		
		switch (PSState)
		{
		case State.LockTarget:
			if(Global.IsValidObject(m_target))
			{
				PSState = State.Move;
			}
			else
			{
				m_target = InitTarget(null);
			}
			break;
		case State.Move:
			// The target is re-picked only every tenth frame.
			if((Time.frameCount % 10) == 0)
			{
				m_target = RefreshTarget();
			}

			if(m_target)
			{
				Vector3 position = m_target.transform.position;
				m_Actor.TargetMovePosition = position;
				float alarm_radius = m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_RADIUS);
				if((position - m_Actor.LastPos).sqrMagnitude <= alarm_radius * alarm_radius)
				{
					if(m_Actor.IsAttackCoolDown())
					{
						PSState = State.Shoot;
					}
					else
					{
						if(!m_Actor.IsActorMoveStop())
						{
							m_Actor.SetActorStop(true);
						}
						Vector3 forward = transform.forward;
						Vector3 forward_real = position - m_Actor.LastPos;
						float Angle_offset = Vector3.Angle(forward, forward_real);
						// The Slerp fraction is turn speed times frame time over the remaining
						// angle, about ROTAT_SPEED degrees per second; 180, 0.02 s and 90 degrees
						// left give 0.04, roughly 3.6 degrees this frame.
						Vector3 move_forward = Vector3.Slerp(forward, forward_real,  m_Actor.GetActorAttr(Attribute.AttributeEnum.ROTAT_SPEED) * Time.deltaTime/Angle_offset);
						transform.rotation = Quaternion.LookRotation(move_forward);
					}
				}
				else if(m_Actor.IsActorMoveStop())
				{
					m_Actor.SetActorStop(false);
				}
			}
			break;
			
		case State.Shoot:
			float nextTimePoint = m_currentShootIndex * m_shootInteval;
			// Fires when the scheduled time index*interval falls within this frame's step, so at
			// most one shot fires per frame.
			if(m_rotateElapsedTime <= nextTimePoint && m_rotateElapsedTime + Time.deltaTime >= nextTimePoint)
			{
				
				if(m_missile && m_spineTransLeft && m_spineTransRight)
				{
					// Missiles alternate spine points: even shots from one, odd shots from the
					// other.
					if(m_currentShootIndex % 2 == 0)
						SendBullet(m_missile, m_spineTransLeft.position, transform.forward);
					else
						SendBullet(m_missile, m_spineTransRight.position, transform.forward);	
				}
				
				for(int i = 0; i < m_projectileTransform.Count; i++)
				{	
					SendBullet(m_userPrefab, m_projectileTransform[i].position, transform.forward);
				}
				AnimationManager.PlayAnimation(transform, Global.Animation_Attack);
				m_currentShootIndex++;
			}
			
			m_rotateElapsedTime += Time.deltaTime;
			Vector3  new_forward = Vector3.Slerp(m_fromDirection, m_toDirection, m_rotateElapsedTime/m_shootDuration);
			transform.rotation = Quaternion.LookRotation(new_forward);
			// At the end of the sweep the state returns to LockTarget, which moves straight on to
			// Move if the target is still valid.
			if(m_rotateElapsedTime >= m_shootDuration)
			{
				m_rotateElapsedTime = m_shootDuration;
				PSState = State.LockTarget;
			}
			break;
		}
		
	}
	
	private void SendBullet(GameObject bulletPrefab, Vector3 pos, Vector3 direction)
	{
		if(bulletPrefab)
		{
			// Activation comes after every setter, so the bullet has its target, damage, owner and
			// buff by the time it is active.
			GameObject bulletObj = GetBullet(bulletPrefab);
			if(bulletObj)
			{
				bulletObj.transform.position = pos;
				bulletObj.transform.rotation =  Quaternion.LookRotation(direction);
				Bullet bullet	= bulletObj.GetComponent<Bullet>();
				bullet.SetTarget(m_target);
				bullet.SetDirection(direction, m_target);
				bullet.SetDamage(m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_POW));
				bullet.SetOwner(gameObject);
				bullet.m_weaponSendBuff = m_buffPrefabViaWeapon;
				bulletObj.SetActiveRecursively(true);
			}
		}
	}
	
	protected override void CreateWeapon()
	{
	}
	
	public override void Destroy () {
		base.Destroy();
		DestroyBulletPool();
	}
	
	/// <summary>
	/// Only instances that are inactive now are destroyed; bullets in flight are left as they are.
	/// </summary>
	private void DestroyBulletPool()
	{
		if(m_BulletPool != null)
		{
			for( int i = 0; i < m_BulletPool.Length; i++)
			{
				if(m_BulletPool[i] && !m_BulletPool[i].active)
					Destroy(m_BulletPool[i]);
			}
		}
		
		if(m_BulletPoolRocket != null)
		{
			for( int i = 0; i < m_BulletPoolRocket.Length; i++)
			{
				if(!m_BulletPoolRocket[i].active)
					Destroy(m_BulletPoolRocket[i]);
			}
		}
	}
	
	public enum State
	{
		LockTarget,
		Move,
		Shoot,
		
	}
}
