/*
 * Runs a turret attack with four beams at base yaws of 45, 135, -135 and -45 degrees, which either
 * spin with the turret or swing back and forth. Alongside the beams it fires pooled bullets one at
 * a time. StartAttack picks the beam pattern, spin axis or swing side, and bullet spread. In
 * network games it reseeds UnityEngine.Random before these draws from m_NetworkRandomSeed and the
 * attack round, so the results follow from the shared seed. UpdateAttack then moves the beams
 * every frame and fires the next bullet each time the launch interval runs out. Bullets come from
 * three fixed pools, one per prefab, scanned round-robin for an inactive object. The end, death
 * and destroy handlers hide or destroy the beams, effects and pools. The network owner
 * periodically issues a new seed.
 */
using UnityEngine;

public class FourfoldLaserLauncher : LaserLauncher
{
#region Ray（With explode）
    /// <summary>
    /// Rotate spins the whole turret; Swing keeps it still and sweeps the four beam angles.
    /// </summary>
    public enum LaserPattern
    {
        Rotate = 0,
        Swing,
    }
    /// <summary>
    /// Smallest gap between neighbouring beams during Swing. The sweep amplitude is (90 -
    /// m_minAngle)/2, so 30 gives ±30 degrees around each base angle, and the closest neighbours
    /// end up 30 degrees apart.
    /// </summary>
    public float m_minAngle = 30;
    public LaserPattern m_laserPattern = LaserPattern.Rotate;

    /// <summary>
    /// Axis for Rotate, up or down, chosen per attack; it decides the spin direction.
    /// </summary>
    private Vector3 m_axis = Vector3.zero;

    /// <summary>
    /// Swing side chosen per attack; it flips the sign of the sweep.
    /// </summary>
    bool m_isLeftSwing = false;

    /// <summary>
    /// Index into the per-beam arrays; DireNum is the beam count, 4.
    /// </summary>
    protected enum LaserDire
    {
        Front = 0,
        Right,
        Back,
        Left,
        DireNum,
    }

    /// <summary>
    /// Parallel per-beam arrays indexed by LaserDire.
    /// </summary>
    protected GameObject[] m_lasers = new GameObject[(int)LaserDire.DireNum];
    protected GameObject[] m_fireStartEffects = new GameObject[(int)LaserDire.DireNum];
    protected GameObject[] m_fireEndEffects = new GameObject[(int)LaserDire.DireNum];
    protected float[] m_laserDamageTimers = new float[(int)LaserDire.DireNum];
    protected float[] m_laserDamageOptimizes = new float[(int)LaserDire.DireNum];
    protected Transform[] m_projectileTransforms = new Transform[(int)LaserDire.DireNum];

    private int m_attackRound = 0;
    /// <summary>
    /// Base yaw of each beam in LaserDire order: Front 45, Right 135, Back -135, Left -45.
    /// </summary>
    private float[] m_laserAngles = new float[] { 45, 135, -135, -45 };

    /// <summary>
    /// Creates a hidden start effect and end effect for each beam from m_userPrefab, when it is
    /// set, then fills the bullet pools.
    /// </summary>
    public override void Start()
    {
        base.Start();
        if ( m_userPrefab != null)
        {
            for (int i = 0; i < (int)LaserDire.DireNum; ++i )
            {
                m_fireStartEffects[i] = (GameObject)Instantiate(m_userPrefab, m_Actor.LastPos, Quaternion.identity);
                m_fireStartEffects[i].SetActiveRecursively(false);
                m_fireEndEffects[i] = (GameObject)Instantiate(m_userPrefab, m_Actor.LastPos, Quaternion.identity);
                m_fireEndEffects[i].SetActiveRecursively(false);
            }
        }

        InitBulletPool();
    }

    /// <summary>
    /// Looks up the laser root and the four muzzle children by fixed hierarchy paths, hides the
    /// laser root, and looks up the bullet muzzle.
    /// </summary>
    protected override void FindTransforms()
    {
        TR_Laser = this.transform.FindChild("child/Laser");
        TR_Laser.gameObject.SetActiveRecursively(false);
        m_projectileTransforms[(int)LaserDire.Front] = this.transform.FindChild("child/Dummy001/Dummy009/projectile2");
        m_projectileTransforms[(int)LaserDire.Right] = this.transform.FindChild("child/Dummy001/Dummy002/projectile1");
        m_projectileTransforms[(int)LaserDire.Back] = this.transform.FindChild("child/Dummy001/Dummy007/projectile4");
        m_projectileTransforms[(int)LaserDire.Left] = this.transform.FindChild("child/Dummy001/Dummy005/projectile3");
        m_bulletSendTrans = this.transform.FindChild("child/Dummy001/projectile");
    }

    /// <summary>
    /// Starts one attack round: plays the attack animations, loads m_attackTimer, draws this
    /// round's random choices, creates the four beams and resets the launch state.
    /// </summary>
    public override void StartAttack()
    {
        // The round number offsets every network seed below, so successive attacks draw different
        // values.
        m_attackRound++;

        AnimationManager.PlayAnimation(this.transform, Global.Animation_Attack_Prepare);
        AnimationManager.PlayAnimation(this.transform, Global.Animation_Attack, true, WrapMode.Loop);

        m_attackTimer = m_attackRotateTime;
        m_laserDamageOptimize = 0;

        if (Global.IsNetWork)
        {
            // In network games the seed is the shared seed plus the round times a fixed
            // multiplier. With seed 500 in round 3, this draw uses 800.
            UnityEngine.Random.seed = m_NetworkRandomSeed + m_attackRound * 100;
        }
        // Rotate and Swing are equally likely.
        m_laserPattern = UnityEngine.Random.Range(0, 2) == 0 ? LaserPattern.Rotate : LaserPattern.Swing;

        if (Global.IsNetWork)
        {
            UnityEngine.Random.seed = m_NetworkRandomSeed + m_attackRound * 10;
        }
        // SplashBomb is forced here, so the branch below always runs.
        m_bulletPattern = BulletPattern.SplashBomb;

        if (m_bulletPattern == BulletPattern.SplashBomb)
        {
            if (Global.IsNetWork)
            {
                UnityEngine.Random.seed = m_NetworkRandomSeed + m_attackRound * 40;
            }
            // Shifts the whole bomb ring by up to one gap; with the default 6 bombs the start
            // angle is 0 to 60 degrees.
            m_bulltInitAngle = UnityEngine.Random.Range(0f, 360f / m_bulletNumber[(int)m_bulletPattern]);
        }

        for (int i = 0; i < (int)LaserDire.DireNum; ++i )
        {
            // Each beam is created at its base angle from its own muzzle.
            CreateNewLaser(ref m_lasers[i], ref m_fireStartEffects[i], ref m_fireEndEffects[i], m_laserAngles[i], m_projectileTransforms[i]);
        }

        switch (m_laserPattern)
        {
            case LaserPattern.Rotate:
                if (Global.IsNetWork)
                {
                    UnityEngine.Random.seed = m_NetworkRandomSeed + m_attackRound * 80;
                }
                m_axis = UnityEngine.Random.Range(0, 2) == 0 ? Vector3.up : Vector3.down;
                break;
            case LaserPattern.Swing:
                if (Global.IsNetWork)
                {
                    UnityEngine.Random.seed = m_NetworkRandomSeed + m_attackRound * 60;
                }
                m_isLeftSwing = UnityEngine.Random.Range(0, 2) == 0 ? true : false;
                // At 90 or more the amplitude (90 - m_minAngle)/2 is zero or negative; this only
                // logs and does not clamp.
                if (m_minAngle >= 90)
                {
                    Debug.Log("Wrong minimum angle when swiping. It should be less than 90 degree. m_minAngle: " + m_minAngle);
                }
                break;
        }

        // Resetting the launch state lets UpdateAttack fire the first bullet on its next frame.
        m_bulletIndex = 0;
        m_missileTimer = 0;
        m_isLaunching = false;
    }

    /// <summary>
    /// Each frame, moves the beams according to the chosen pattern, then runs the launch cycle.
    /// </summary>
    public override void UpdateAttack()
    {
        switch (m_laserPattern)
        {
            case LaserPattern.Rotate:
            {
                for (int i = 0; i < (int)LaserDire.DireNum; ++i )
                {
                    UpdateLaser(ref m_lasers[i], ref m_laserDamageTimers[i], ref m_laserDamageOptimizes[i], 
                                ref m_fireStartEffects[i], ref m_fireEndEffects[i], m_laserAngles[i], m_projectileTransforms[i]);
                }

                // Rotate: beams keep their base angles while the turret turns m_attackRotateSpeed
                // degrees per second about m_axis.
                this.transform.Rotate(m_axis, Time.deltaTime * m_attackRotateSpeed);
            }
            break;
            case LaserPattern.Swing:
            {
                // swingTime is the angle covered so far, and top counts completed quarter-sweeps.
                // The cases form a triangle wave: 0 to A, A to 0, 0 to -A, -A to 0. With A = 30,
                // swingTime 45 gives top 1 and angle 15, and swingTime 70 gives top 2 and angle
                // -10.
                float swingAngle = (90 - m_minAngle) / 2;
                float swingTime = m_attackRotateSpeed * (m_attackRotateTime - m_attackTimer);
                int top = (int)(swingTime / swingAngle);
                float angle;
                switch (top % 4)
                {
                    case 0:
                    default:
                        angle = swingTime - swingAngle * top;
                        break;
                    case 1:
                        angle = swingAngle - (swingTime - swingAngle * top);
                        break;
                    case 2:
                        angle = -(swingTime - swingAngle * top);
                        break;
                    case 3:
                        angle = -(swingAngle - (swingTime - swingAngle * top));
                        break;
                }

                float[] laserAngles = new float[(int)LaserDire.DireNum];
                if (m_isLeftSwing)
                {
                    // Front/Left and Right/Back mirror each other about the forward axis. This
                    // branch is the other one with the angle negated, so the sweep starts the
                    // opposite way.
                    laserAngles[(int)LaserDire.Front] = 45 - angle;
                    laserAngles[(int)LaserDire.Left] = angle - 45;
                    laserAngles[(int)LaserDire.Right] = 135 + angle;
                    laserAngles[(int)LaserDire.Back] = -angle - 135;
                }
                else
                {
                    laserAngles[(int)LaserDire.Front] = angle + 45;
                    laserAngles[(int)LaserDire.Left] = -angle - 45;
                    laserAngles[(int)LaserDire.Right] = 135 - angle;
                    laserAngles[(int)LaserDire.Back] = angle - 135;
                }

                for (int i = 0; i < (int)LaserDire.DireNum; ++i)
                {
                    UpdateLaser(ref m_lasers[i], ref m_laserDamageTimers[i], ref m_laserDamageOptimizes[i],
                                ref m_fireStartEffects[i], ref m_fireEndEffects[i], laserAngles[(int)i], m_projectileTransforms[i]);
                }
            }
            break;
        }

        // Launch cycle: when not waiting, fire one bullet if any remain this round, then wait
        // m_missileInterval for the pattern before firing the next.
        if (!m_isLaunching)
        {
            if (m_bulletIndex < m_bulletNumber[(int)m_bulletPattern])
            {
                // If TR_Laser or m_userPrefab is missing, nothing fires and m_bulletIndex stays
                // put, so the check repeats every frame. Bullets themselves start at
                // m_bulletSendTrans.
                Transform bulletSender = TR_Laser;
                if (bulletSender && m_userPrefab)
                {
                    if (m_fireEffectPrefab)
                    {
                        Instantiate(m_fireEffectPrefab, bulletSender.position, Quaternion.identity);
                    }

                    switch (m_bulletPattern)
                    {
                        case BulletPattern.RandomExplode:
                        {
                            // If the pool has no free object, this bullet is skipped but still
                            // counted below.
                            GameObject go = GetBullet(m_bulletPrefab);
                            if (go)
                            {
                                go.transform.position = m_bulletSendTrans.position;
                                go.transform.rotation = Quaternion.identity;
                                ExplodeBullet bullet = go.GetComponent<ExplodeBullet>();
                                if (bullet)
                                {
                                    float maxX = bullet.m_explodeRadius * m_bulletDistance;
                                    if (Global.IsNetWork)
                                    {
                                        UnityEngine.Random.seed = m_NetworkRandomSeed + (m_attackRound + m_bulletIndex) * 60;
                                    }
                                    // Picks an offset inside a disc of radius maxX around the
                                    // target: x first, then z within ±sqrt(maxX² - x²). An explode
                                    // radius of 2 and distance 1.5 give maxX 3, and x = 1.8 limits
                                    // z to ±2.4.
                                    float x = UnityEngine.Random.Range(-maxX, maxX);
                                    float maxY = Mathf.Sqrt(maxX * maxX - x * x);
                                    if (Global.IsNetWork)
                                    {
                                        UnityEngine.Random.seed = m_NetworkRandomSeed + (m_attackRound + m_bulletIndex) * 30;
                                    }
                                    float y = UnityEngine.Random.Range(-maxY, maxY);
                                    Vector3 TargetPosition = m_target.transform.position;
                                    TargetPosition.x += x;
                                    TargetPosition.z += y;
                                    bullet.SetPosition(TargetPosition, m_target.layer, m_missileRiseTime, m_missileSuspendTime);
                                    bullet.SetOwner(this.gameObject);
                                    bullet.SetDamage(m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_POW) * m_bulletDamageRatio);
                                    bullet.m_weaponSendBuff = m_buffPrefabViaWeapon;
                                    go.SetActiveRecursively(true);
                                }
                            }
                        }
                        break;
                        case BulletPattern.Redirect:
                        {
                            GameObject go = GetBullet(m_bulletPrefabRocket);
                            if (go)
                            {
                                go.transform.position = m_bulletSendTrans.position;
                                // Redirect: the rocket starts pointing straight up, with the
                                // target set on it.
                                go.transform.rotation = Quaternion.LookRotation(Vector3.up);
                                Bullet bullet = go.GetComponent<Bullet>();
                                if (bullet)
                                {
                                    bullet.SetTarget(m_target);
                                    bullet.SetDirection(Vector3.up, m_target, false);
                                    bullet.SetDamage(m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_POW) * m_bulletDamageRatio);
                                    bullet.SetOwner(this.gameObject);
                                    bullet.m_weaponSendBuff = m_buffPrefabViaWeapon;
                                    go.SetActiveRecursively(true);
                                }
                            }
                        }
                        break;
                        case BulletPattern.SplashBomb:
                        {
                            GameObject go = GetBullet(m_bulletPrefabBomb);
                            if (go)
                            {
                                go.transform.position = m_bulletSendTrans.position;
                                go.transform.rotation = Quaternion.identity;
                                ExplodeBullet bullet = go.GetComponent<ExplodeBullet>();
                                if (bullet)
                                {
                                    // Ring direction for this bomb, spaced 360/count degrees
                                    // apart. Setting y to the unit horizontal length before
                                    // normalizing tilts it 45 degrees up. The speed is then scaled
                                    // by 0.5 to 1.5, and (0, -15, 0) is passed as the last
                                    // argument.
                                    Vector3 initSpeed = GetDirection(m_bulletIndex, m_bulletNumber[(int)m_bulletPattern], m_bulltInitAngle);
                                    initSpeed.y = initSpeed.magnitude;
                                    if (Global.IsNetWork)
                                    {
                                        UnityEngine.Random.seed = m_NetworkRandomSeed + (m_attackRound + m_bulletIndex) * 20;
                                    }
                                    bullet.SetDirection(initSpeed.normalized * UnityEngine.Random.Range(0.5f, 1.5f), m_target, false, new Vector3(0, -15, 0));
                                    bullet.SetOwner(this.gameObject);
                                    bullet.SetDamage(m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_POW) * m_bulletDamageRatio);
                                    bullet.m_weaponSendBuff = m_buffPrefabViaWeapon;
                                    go.SetActiveRecursively(true);
                                }
                            }
                        }
                        break;
                    }

                    // Counts the shot and starts the wait; with the defaults, SplashBomb fires 6
                    // bombs 0.3 seconds apart.
                    m_isLaunching = true;
                    m_missileTimer = m_missileInterval[(int)m_bulletPattern];
                    m_bulletIndex++;
                }
            }
        }
        else
        {
            // Waiting: when the interval ends the next bullet may fire, and the network owner may
            // refresh the seed.
            m_missileTimer -= Time.deltaTime;
            if (m_missileTimer <= 0)
            {
                m_missileTimer = 0;
                m_isLaunching = false;

                if (Global.IsNetWork && networkView && networkView.isMine)
                {
                    // 网络逻辑
                    OnSetAttackCoolDown();
                }
            }
        }
    }

    /// <summary>
    /// Unit direction in the turret's local XZ plane for slot index out of number, turned into
    /// world space. Number 6, index 2 and initAngle 10 give 130 degrees, so (sin 130°, 0, cos 130°)
    /// locally.
    /// </summary>
    private Vector3 GetDirection(int index, int number, float initAngle)
    {
        float angle = (360f / number * index + initAngle) * Mathf.Deg2Rad;
        return this.transform.TransformDirection(new Vector3(Mathf.Sin(angle), 0, Mathf.Cos(angle)));
    }

    /// <summary>
    /// Bullets per round, indexed by BulletPattern: Redirect, RandomExplode, SplashBomb.
    /// </summary>
    public int[] m_bulletNumber = new int[] { 5, 5, 6 };
    /// <summary>
    /// Seconds between launches, indexed by BulletPattern.
    /// </summary>
    public float[] m_missileInterval = new float[] { 0.5f, 0.2f, 0.3f };

    /// <summary>
    /// Multiplies the explode radius to give the scatter radius for RandomExplode.
    /// </summary>
    public float m_bulletDistance = 1.5f;
    /// <summary>
    /// Passed to ExplodeBullet.SetPosition for RandomExplode bullets.
    /// </summary>
    public float m_missileRiseTime = 2.0f;
    public float m_missileSuspendTime = 3.0f;

    public float m_bulletDamageRatio = 1.0f; // 攻击力伤害比例系数

    public enum BulletPattern
    {
        Redirect = 0,
        RandomExplode,
        SplashBomb,
        TypeNumber,
    }

    /// <summary>
    /// True while waiting out the interval after a launch.
    /// </summary>
    bool m_isLaunching;

    /// <summary>
    /// Start angle of the SplashBomb ring, in degrees.
    /// </summary>
    float m_bulltInitAngle = 0;

    float m_missileTimer;

    /// <summary>
    /// Hides the base-class field; spawned at TR_Laser on every launch when set.
    /// </summary>
    new public GameObject m_fireEffectPrefab;

    public GameObject m_bulletPrefab;
    /// <summary>
    /// Each pool has a fixed size, and its cache index is the next slot GetBullet inspects.
    /// </summary>
    private GameObject[] m_BulletPool;
    private int m_BulletCacheIndex = 0;

    public GameObject m_bulletPrefabRocket;
    private GameObject[] m_BulletPoolRocket;
    private int m_BulletCacheIndexRocket = 0;

    public GameObject m_bulletPrefabBomb;
    private GameObject[] m_BulletPoolBomb;
    private int m_BulletCacheIndexBomb = 0;

    public BulletPattern m_bulletPattern;

    Transform m_bulletSendTrans;
    int m_bulletIndex;

    /// <summary>
    /// Seconds since the last seed refresh on the network owner; a new seed is issued once this
    /// passes SynRandomSeedTime.
    /// </summary>
    float SynRandomSeedTimer = 0f;
    float SynRandomSeedTime = 2f;

    /// <summary>
    /// Allocates all three pool arrays, of 15, 8 and 10 slots, even when a prefab is unset, which
    /// leaves null slots. It then fills each one with hidden instances.
    /// </summary>
    private void InitBulletPool()
    {
        m_BulletPool = new GameObject[15];
        if (m_bulletPrefab)
        {
            for (int index = 0; index < m_BulletPool.Length; index ++)
            {
                m_BulletPool[index] = (GameObject)Instantiate(m_bulletPrefab);
                m_BulletPool[index].SetActiveRecursively(false);
            }
            m_BulletCacheIndex = 0;
        }

        m_BulletPoolRocket = new GameObject[8];
        if (m_bulletPrefabRocket)
        {
            for (int index = 0; index < m_BulletPoolRocket.Length; index++)
            {
                m_BulletPoolRocket[index] = (GameObject)Instantiate(m_bulletPrefabRocket);
                m_BulletPoolRocket[index].SetActiveRecursively(false);
            }
            m_BulletCacheIndexRocket = 0;
        }

        m_BulletPoolBomb = new GameObject[10];
        if (m_bulletPrefabBomb)
        {
            for (int index = 0; index < m_BulletPoolBomb.Length; index++)
            {
                m_BulletPoolBomb[index] = (GameObject)Instantiate(m_bulletPrefabBomb);
                m_BulletPoolBomb[index].SetActiveRecursively(false);
            }
            m_BulletCacheIndexBomb = 0;
        }
    }

    /// <summary>
    /// Chooses the pool by prefab identity and scans at most one full lap from the cache index,
    /// moving the index past every slot checked. With 8 slots, index 6 and slots 6 and 7 active, it
    /// returns slot 0 and leaves the index at 1. It returns null when the prefab matches no pool or
    /// every slot is null or active.
    /// </summary>
    private GameObject GetBullet(GameObject bulletPrefab)
    {
        if (bulletPrefab == m_bulletPrefab)
        {
            for (int index = 0; index < m_BulletPool.Length; index++)
            {
                GameObject go = m_BulletPool[m_BulletCacheIndex];
                m_BulletCacheIndex = (m_BulletCacheIndex + 1) % m_BulletPool.Length;
                if (go && !go.active)
                {
                    return go;
                }
            }
        }
        else if (bulletPrefab == m_bulletPrefabRocket)
        {
            for (int index = 0; index < m_BulletPoolRocket.Length; index++)
            {
                GameObject go = m_BulletPoolRocket[m_BulletCacheIndexRocket];
                m_BulletCacheIndexRocket = (m_BulletCacheIndexRocket + 1) % m_BulletPoolRocket.Length;
                if (go && !go.active)
                {
                    return go;
                }
            }
        }
        else if (bulletPrefab == m_bulletPrefabBomb)
        {
            for (int index = 0; index < m_BulletPoolBomb.Length; index++)
            {
                GameObject go = m_BulletPoolBomb[m_BulletCacheIndexBomb];
                m_BulletCacheIndexBomb = (m_BulletCacheIndexBomb + 1) % m_BulletPoolBomb.Length;
                if (go && !go.active)
                {
                    return go;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Hides each beam on every frame of the end phase and switches to GetUp once m_exhaustedTimer
    /// runs out.
    /// </summary>
    public override void UpdateEndAttack()
    {
        for (int i = 0; i < (int)LaserDire.DireNum; ++i )
        {
            LaserDisappear(ref m_lasers[i]);
        }

        m_exhaustedTimer -= Time.deltaTime;
        if (m_exhaustedTimer <= 0)
        {
            m_exhaustedTimer = 0;
            LaserState = State.GetUp;
        }
    }

    /// <summary>
    /// After the base end, hides every per-beam start and end effect.
    /// </summary>
    public override void EndAttack()
    {
        base.EndAttack();
        for (int i = 0; i < (int)LaserDire.DireNum; ++i)
        {
            if(m_fireStartEffects[i])
                m_fireStartEffects[i].SetActiveRecursively(false);
            if(m_fireEndEffects[i])
                m_fireEndEffects[i].SetActiveRecursively(false);
        }
    }

    public override void Die()
    {
        // The aura is destroyed before base.Die; the per-beam effects are destroyed after it.
        Destroy(m_aura);
        base.Die();
        
        for (int i = 0; i < (int)LaserDire.DireNum; ++i )
        {
            if(m_fireStartEffects[i])
                Destroy(m_fireStartEffects[i]);
            if(m_fireEndEffects[i])
                Destroy(m_fireEndEffects[i]);
        }
    }

    public override void Destroy()
    {
        // Destroys the beams, the effects and the inactive pooled bullets; active bullets are left
        // in place.
        base.Destroy();
        for (int i = 0; i < (int)LaserDire.DireNum; ++i)
        {
            Destroy(m_lasers[i]);
        }

        for (int i = 0; i < (int)LaserDire.DireNum; ++i)
        {
            if (m_fireStartEffects[i])
                Destroy(m_fireStartEffects[i]);
            if (m_fireEndEffects[i])
                Destroy(m_fireEndEffects[i]);
        }

        DestroyBulletPool();
    }

    /// <summary>
    /// Only inactive pooled bullets are destroyed, so those still in flight remain.
    /// </summary>
    private void DestroyBulletPool()
    {
        if (m_BulletPool != null)
        {
            for (int index = 0; index < m_BulletPool.Length; index++)
            {
                if (m_BulletPool[index] && !m_BulletPool[index].active)
                {
                    Destroy(m_BulletPool[index]);
                }
            }
        }

        if (m_bulletPrefabRocket != null)
        {
            for (int index = 0; index < m_BulletPoolRocket.Length; index++)
            {
                if (!m_BulletPoolRocket[index].active)
                {
                    Destroy(m_BulletPoolRocket[index]);
                }
            }
        }

        if (m_BulletPoolBomb != null)
        {
            for (int index = 0; index < m_BulletPoolBomb.Length; index++)
            {
                if (m_BulletPoolBomb[index] && !m_BulletPoolBomb[index].active)
                {
                    Destroy(m_BulletPoolBomb[index]);
                }
            }
        }
    }

    //触发事件相关的网络逻辑，会按照周期发送
    public override void AiOtherUpdate()
    {
        // Only the network owner advances the seed timer.
        base.AiOtherUpdate();
        if (Global.IsNetWork && networkView.isMine)
        {
            SynRandomSeedTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// UpdateAttack calls this when a launch interval ends. At most once per SynRandomSeedTime
    /// seconds, the owner draws a new seed in 0 to 9999 and sends it with CallSynActorRandomSeed.
    /// </summary>
    public void OnSetAttackCoolDown()
    {
        if (Global.IsNetWork && networkView.isMine && SynRandomSeedTimer > SynRandomSeedTime)
        {
            SynRandomSeedTimer = 0f;
            m_NetworkRandomSeed = UnityEngine.Random.Range(0, 10000);
            CallSynActorRandomSeed(m_NetworkRandomSeed);
        }
    }
#endregion
}
