/*
 * Fires a volley of pooled explosive bullets at random points around the target. Start fills a
 * 15-slot pool from m_userPrefab and finds the muzzle. In Attack, UpdateAttack alternates between
 * launching one bullet and waiting m_missileInterval, up to m_bulletNumber per attack, while
 * m_attackTime bounds the whole state. Crouch leads straight to Attack. After Exhausted, a target
 * still in range restarts the Accumulate, LockDirection and Attack cycle; otherwise the launcher
 * gets up. In network games each offset is drawn from a seed built from m_NetworkRandomSeed, and
 * the owner re-rolls and syncs that seed at most every SynRandomSeedTime seconds.
 */
using UnityEngine;

public class MissileLauncher : Launcher
{
	public int m_bulletNumber = 5;
	
	private string m_strProjectilePath = "bone_body/Dummy001";
	private string m_strProjectilePrefix = "/projectile";

	public float m_missileRiseTime = 2;
	public float m_missileSuspendTime = 3;
	public float m_attackTime = 5;
	public float m_missileInterval = 0.5f;
	/// <summary>
	/// Multiplied by a bullet's explode radius to give the scatter radius.
	/// </summary>
	public float m_bulletDistance = 1.5f;
	private int m_bulletIndex = 0;
	
	private Transform m_projectileTrans = null;
	private float m_missileTimer;
	/// <summary>
	/// True while waiting out m_missileInterval after a launch.
	/// </summary>
	private bool m_isLaunching;
	
	public GameObject m_fireEffectPrefab;
	private GameObject[] m_BulletPool;
    private int m_BulletCacheIndex;
	private float SynRandomSeedTimer = 0;
	private float SynRandomSeedTime = 2;
	
	public override void Start()
	{
		base.Start();
		
		// Without m_userPrefab the slots stay null and GetBullet returns null.
		m_BulletPool = new GameObject[15];
		if (m_userPrefab)
		{
			for(int i = 0; i < m_BulletPool.Length; ++i)
			{
				m_BulletPool[i] = (GameObject)Instantiate(m_userPrefab);
				m_BulletPool[i].SetActiveRecursively(false);
			}
			m_BulletCacheIndex = 0;
		}
		
		m_projectileTrans = Global.GetTransform(transform, m_strProjectilePath + m_strProjectilePrefix);
	}

	public override void StartAttack()
	{
		m_attackTimer = m_attackTime;
		m_bulletIndex = 0;
		
		m_missileTimer = 0;
		// The first update of an attack launches a bullet immediately.
		m_isLaunching = false;
	}

	public override void UpdateAttack()
	{
		if (!m_isLaunching)
		{
			if (m_bulletIndex < m_bulletNumber)
			{
				Transform projectile = GetCurrentProjectile();

				if (projectile && m_userPrefab)
				{
					float speed = 1.0f;
					// Speeds up both animations to fit one interval. Example: 0.4 + 0.6 = 1.0 s
					// against 0.5 s gives speed 2; shorter animations keep speed 1.
					float animationLen = AnimationManager.GetLength(transform, Global.Animation_Attack_Prepare) 
						+ AnimationManager.GetLength(transform, Global.Animation_Attack);
					if (animationLen > m_missileInterval)
					{
						speed = animationLen/m_missileInterval;
					}
					
					AnimationManager.PlayAnimation(transform, Global.Animation_Attack_Prepare, speed);
					AnimationManager.PlayAnimation(transform, Global.Animation_Attack, true, speed);
					
					if (m_fireEffectPrefab)
					{
						Instantiate(m_fireEffectPrefab, projectile.position, Quaternion.identity);
					}
					
					GameObject bullet = GetBullet();
					// The shot still counts toward m_bulletIndex if no bullet or target is
					// available.
					if (bullet && m_target)
					{
						bullet.transform.position = projectile.position;
						bullet.transform.rotation = Quaternion.identity;

						ExplodeBullet explodeBullet = bullet.GetComponent<ExplodeBullet>();
						if (explodeBullet)
						{
							// x is uniform in [-r, r], and z is bounded by sqrt(r² - x²) so the
							// point lies in a disc. Example: explode radius 2 times 1.5 gives r =
							// 3; x = 1.8 bounds z to ±2.4.
							float bulletRange = explodeBullet.m_explodeRadius * m_bulletDistance;
							if (Global.IsNetWork)
							{
								// Each bullet index and each axis gets its own seed.
								Random.seed = m_NetworkRandomSeed + m_bulletIndex*60;
							}
							float x = UnityEngine.Random.Range(-bulletRange, bulletRange);
							float z = Mathf.Sqrt(bulletRange * bulletRange - x * x);
							
							if (Global.IsNetWork)
							{
								Random.seed = m_NetworkRandomSeed - m_bulletIndex*30;
							}
							z = UnityEngine.Random.Range(-z, z);
							
							Vector3 newTargetPoint = m_target.transform.position;
							newTargetPoint.x += x;
							newTargetPoint.z += z;
							
							explodeBullet.SetPosition(newTargetPoint, m_target.layer, m_missileRiseTime, m_missileSuspendTime);
							explodeBullet.SetOwner(gameObject);
							explodeBullet.SetDamage(m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_POW));
							explodeBullet.m_weaponSendBuff = m_buffPrefabViaWeapon;
							
							// Activated only after it is fully configured.
							bullet.SetActiveRecursively(true);
						}
					}

					m_isLaunching = true;
					m_missileTimer = m_missileInterval;
					m_bulletIndex++;
				}
			}
		}
		else
		{
			m_missileTimer -= Time.deltaTime;
			if (m_missileTimer <= 0)
			{
				m_missileTimer = 0;
				m_isLaunching = false;

				// The owner may re-roll the shared seed after each wait.
				if (Global.IsNetWork && networkView && networkView.isMine)
				{
					OnSetAttackCoolDown();
				}
			}
		}
	}

	private Transform GetCurrentProjectile()
	{
		return m_projectileTrans;
	}

	public override void UpdateEndAttack()
	{
		m_exhaustedTimer -= Time.deltaTime;
		if (m_exhaustedTimer <= 0)
		{
			m_exhaustedTimer = 0;
			
			float attackRadius = m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_RADIUS);
			if (m_target)
			{
				if ((m_target.transform.position - m_Actor.LastPos).sqrMagnitude
					<= attackRadius* attackRadius)
				{
					LaserState = State.Accumulate;
				}
				else
				{
					LaserState = State.GetUp;
				}
			}
			else
			{
				LaserState = State.GetUp;
			}
		}
	}

	public override void UpdateCrouch()
	{
		if (!AnimationManager.IsPlaying(transform, Animation_Crouch))
		{
			LaserState = State.Attack;
		}
	}
	
	public override void UpdateAccumulate()
	{
	}
	
	/// <summary>
	/// Scans at most one full lap of the pool from the cache index and returns the first inactive
	/// bullet, or null if all 15 are active. The index moves past each slot checked, so the next
	/// search starts after the last one returned.
	/// </summary>
	public GameObject GetBullet()
    {
        for (int i = 0; i < m_BulletPool.Length;++i)
        {
            GameObject go = m_BulletPool[m_BulletCacheIndex];
            m_BulletCacheIndex = (m_BulletCacheIndex + 1) % m_BulletPool.Length;
            if (go && go.active == false)
            {
                return go;
            }
        }
        return null;
    }

	public override void Destroy()
	{
		// Only inactive pooled bullets are destroyed here; active ones are left.
		if (m_BulletPool != null)
		{
			for(int i = 0; i < m_BulletPool.Length; ++i)
			{
				if (m_BulletPool[i] && !m_BulletPool[i].active)
				{
					Destroy(m_BulletPool[i]);
				}
			}
		}
		
		Destroy(gameObject);
	}
	
	public override void AiOtherUpdate()
	{
		base.AiOtherUpdate();
		
		if (Global.IsNetWork && networkView.isMine)
		{
			SynRandomSeedTimer += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Only the owner, and only once more than SynRandomSeedTime seconds have built up, picks a new
	/// seed in 0 to 9999 and broadcasts it.
	/// </summary>
	public void OnSetAttackCoolDown()
	{
		if (Global.IsNetWork && networkView.isMine && SynRandomSeedTimer > SynRandomSeedTime)
		{
			SynRandomSeedTimer = 0;
			m_NetworkRandomSeed = Random.Range(0, 10000);
			CallSynActorRandomSeed(m_NetworkRandomSeed);
		}
	}
}
