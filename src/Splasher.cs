/*
 * Enemy that locks onto a target, walks toward it and, while in attack range, fires rings of
 * bullets spread evenly around itself. The bullets come from a fixed pool of 15 reused objects,
 * and a larger ring fires when it is destroyed. AiUpdate first handles crowd-control buffs (being
 * pulled toward the attacker, or dizzy), then runs the two-state machine. In networked play the
 * ring's random rotation comes from a shared seed plus the attack round so peers agree. The owner
 * re-rolls and broadcasts that seed at most every two seconds.
 */
using System;
using UnityEngine;

public class Splasher : Enemy
{
    private GameObject[] m_BulletPool;
    private int m_BulletCacheIndex;
    private float m_shootTimer;
    private int m_attackRound;

	/// <summary>
	/// Distance inside which the splasher halts instead of closing in further.
	/// </summary>
	public float m_minAttackDistance = 1;
    public enum SplashState
    {
        LockTarget = 0,
        Move = 1,
    }

    private SplashState m_state;

    public int m_bulletNumber = 3;
    public int m_bulletNumberWhenDestroy = 6;

    /// <summary>
    /// Entering LockTarget starts the looped idle animation if it isn't already playing; entering
    /// Move releases any movement stop and restarts the shot timer.
    /// </summary>
    void ChangeState(SplashState state)
    {
        switch(state)
        {
            case SplashState.LockTarget:
				if(!AnimationManager.IsPlaying(transform,Global.Animation_Idle))
					AnimationManager.PlayAnimation(transform,Global.Animation_Idle,WrapMode.Loop);
                break;
            case SplashState.Move:
                m_Actor.SetActorStop(false);
                m_shootTimer = 0;
                break;
        }

        m_state = state;
    }

    override public void Start()
    {
        base.Start();

        ChangeState(SplashState.LockTarget);

        InitBulletPool();
    }

    private void InitBulletPool()
    {
        // Bullets are pre-instantiated and inactive; without m_userPrefab the pool stays as empty
        // slots and nothing is fired.
        m_BulletPool = new GameObject[15];

        if (m_userPrefab)
        {
            for (int i = 0; i < m_BulletPool.Length; i++)
            {
                m_BulletPool[i] = (GameObject)Instantiate(m_userPrefab);
                m_BulletPool[i].SetActiveRecursively(false);
            }

            m_BulletCacheIndex = 0;
        }
    }
	
	/// <summary>
	/// Seconds the owner must wait between seed re-rolls; the timer is advanced in AiOtherUpdate.
	/// </summary>
	private float SynRandomSeedTime = 2;
	private float SynRandomSeedTimer = 0f;
	
	override public void AiUpdate()
    {
        if (m_Actor.IsDead() || m_Actor.IsVanishing() || m_Actor.IsTeleporting())
        {
            return;
        }
		
		GameObject attacker = null;
        float[] paramArray = new float[Global.CARE_PARAM_NUM];
		#region "异常状态"
		if(m_Actor.BuffCare(Buff.BuffCareEnum.FIX_POS, ref attacker, ref paramArray))
		{
			if(attacker)
			{
				// FIX_POS pulls the splasher toward the attacker on each axis whose gap exceeds
				// 0.5, by at most the buff's first parameter. A gap of (3, 0.3) with parameter 1
				// moves it +1 in x and not at all in z.
				Vector3 deltaPos = attacker.transform.position - m_Actor.LastPos;
				float XSign = 0;
				float ZSign = 0;
				if(Mathf.Abs(deltaPos.x) > 0.5f)
				{
					XSign = deltaPos.x / Mathf.Abs(deltaPos.x);
				}
				if(Mathf.Abs(deltaPos.z) > 0.5f)
				{
					ZSign = deltaPos.z / Mathf.Abs(deltaPos.z);
				}
				
				XSign *= Mathf.Min(Mathf.Abs(deltaPos.x), Mathf.Abs(paramArray[0]));
				ZSign *= Mathf.Min(Mathf.Abs(deltaPos.z), Mathf.Abs(paramArray[0]));
				transform.position += new Vector3(XSign, 0, ZSign);
			}
			return;
		}
		else if(m_Actor.BuffCare(Buff.BuffCareEnum.DIZZY, ref attacker, ref paramArray))
		{
			DoDizzy();
			return;
		}
		#endregion
		
        switch(m_state)
        {
            case SplashState.LockTarget:
                if(Global.IsValidObject(m_target))
                {
                    ChangeState(SplashState.Move);
                }
                else
                {
                    m_target = InitTarget(null);
                }
                break;
            case SplashState.Move:
                // The target is refreshed every tenth frame.
                if(Time.frameCount % 10 ==0)
                {
                    m_target = RefreshTarget();
                }

                if(m_target)
                {
                    Vector3 pos = m_target.transform.position;
					
	                m_Actor.TargetMovePosition = pos;
					
                    float attackRadius = m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_RADIUS);
                    float minAttackDistance = m_minAttackDistance;

                    float dis = (pos - m_Actor.LastPos).sqrMagnitude;

                    if (dis <= attackRadius * attackRadius)
                    {
                        // Inside attack range the shot timer runs. Reaching ATTACK_TAB fires
                        // m_bulletNumber bullets and lets a stopped splasher move again if the
                        // target is beyond the minimum distance.
                        if(dis <= minAttackDistance * minAttackDistance)
                        {
                            m_Actor.SetActorStop(true);
                        }

                        m_shootTimer += Time.deltaTime;

                        if(m_shootTimer >= m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_TAB))
                        {
                            m_shootTimer = 0;
                            // The round counter is raised before SendBullets so it feeds the
                            // networked seed.
                            m_attackRound++;

                            SendBullets(m_bulletNumber);

                            if(m_Actor.IsActorMoveStop())
                            {
                                if(dis > minAttackDistance * minAttackDistance)
                                {
                                    m_Actor.SetActorStop(false);
                                }
                            }
							
							if(Global.IsNetWork && networkView)
							{
								if(networkView && networkView.isMine)
								{
									OnSetAttackCoolDown();
								}
							}
                        }

                    }
                    else
                    {
                        // Out of range it only stops when within the minimum distance, which needs
                        // that distance to exceed the attack radius.
                        if(dis <= minAttackDistance *minAttackDistance)
                        {
                            m_Actor.SetActorStop(true);
                        }
                        else if(m_Actor.IsActorMoveStop())
                        {
                            m_Actor.SetActorStop(false);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Round-robin search starting after the last handed-out slot. It checks each slot once and
    /// returns null when all 15 are in flight, in which case that bullet is skipped.
    /// </summary>
    private GameObject GetBullet()
    {
        for (int i = 0; i < m_BulletPool.Length; i++)
        {
            GameObject ret = m_BulletPool[m_BulletCacheIndex];
            m_BulletCacheIndex = (m_BulletCacheIndex + 1) % m_BulletPool.Length;

            if (ret && !ret.active)
            {
                return ret;
            }

        }

        return null;
    }

    private void SendBullet(GameObject bulletPrefab, Vector3 pos, Vector3 direction)
    {
        if (bulletPrefab)
        {
            GameObject go = GetBullet();
            if (go)
            {
                go.transform.position = pos;
                go.transform.rotation = Quaternion.LookRotation(direction) * Quaternion.Euler(270f, 0f, 0f);

                Bullet bullet = go.GetComponent<Bullet>();
                bullet.SetTarget(m_target);
                bullet.SetDirection(direction,m_target,false);
                bullet.SetDamage(m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_POW));
                bullet.SetOwner(gameObject);
                bullet.m_weaponSendBuff = m_buffPrefabViaWeapon;
                go.SetActiveRecursively(true);
            }
        }
    }
    private void SendBullets(int num)
    {
		if(Global.IsNetWork)
		{
			// Each round reseeds with the shared seed plus 50 per round, so every peer draws the
			// same offset.
			UnityEngine.Random.seed = m_NetworkRandomSeed + m_attackRound * 50;
		}
		
        // The offset falls within one spacing step. With 3 bullets the spacing is 120 degrees, and
        // an offset of 30 gives directions of 30, 150 and 270.
        float angle = UnityEngine.Random.Range(0, 360.0f / num);

        for (int i = 0; i < num; i++)
        {
            Vector3 startPosition = collider.bounds.center;
            Vector3 direction = GetDirection(i, num, angle); 

            SendBullet(m_userPrefab, startPosition, direction);
        }
    }

    /// <summary>
    /// The angle is measured in the splasher's local frame, with sine on x and cosine on z, so 0
    /// degrees is its forward.
    /// </summary>
    private Vector3 GetDirection(int idx, int num, float angle)
    {
        return transform.TransformDirection(new Vector3(Mathf.Sin((360.0f / num * idx + angle) * Mathf.Deg2Rad), 0, Mathf.Cos((360.0f / num * idx + angle) * Mathf.Deg2Rad)));
    }

    public override void Destroy()
    {
        // The death ring is fired before the base teardown. Then only pooled bullets that are
        // inactive are destroyed, while those in flight keep going.
        SendBullets(m_bulletNumberWhenDestroy);

        base.Destroy();

        DestroyBulletPool();
    }

    private void DestroyBulletPool()
    {
        if (m_BulletPool != null)
        {
            for (int i = 0; i < m_BulletPool.Length; i++)
            {
                if (m_BulletPool[i] && !m_BulletPool[i].active)
                {
                    Destroy(m_BulletPool[i]);
                }
            }
        }
    }
	
	override public void AiOtherUpdate()
    {
		base.AiOtherUpdate();
		if(Global.IsNetWork && networkView.isMine)
		{
			SynRandomSeedTimer += Time.deltaTime;
		}
    }
	
	
	/// <summary>
	/// Called after each owned shot. Once more than two seconds have accumulated, the owner picks a
	/// new seed from 0 to 9999 and sends it with CallSynActorRandomSeed.
	/// </summary>
	public void OnSetAttackCoolDown()
	{
		if(Global.IsNetWork && networkView.isMine)
		{
			if(SynRandomSeedTimer > SynRandomSeedTime)
			{
				SynRandomSeedTimer = 0.0f;
				m_NetworkRandomSeed = UnityEngine.Random.Range(0, 10000);
				CallSynActorRandomSeed(m_NetworkRandomSeed);
			}
		}
	}
}
