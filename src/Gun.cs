/*
 * Runs a bullet-firing weapon built on a pool of inactive bullet objects: Start fills the pool
 * from a prefab, GetBullet hands out free ones in turn, and each SendBullets variant sets up a
 * bullet and activates it. UpdateAttack fires one volley for the current target and then clears
 * it. Each EquipmentUpdate checks the owner's FAKE_GUN buff. While the buff is held, it creates
 * and places energy orbs around the owner, and AttackByEnergyOrb fires an extra bullet from each
 * of them. When the buff is gone, the orbs float upward and are deactivated. Destroy removes the
 * orbs, the idle pooled bullets and the gun itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gun : Weapon {
    public enum Type {
        Machinegun,
        Shotgun,
		MultiShotGun,
		ExplodeGun,
		MineLayer
    };
    public Type m_type;
    public GameObject m_userPrefab;
    /// <summary>
    /// Shared by normal shots and energy-orb shots; a bullet counts as free while it is inactive.
    /// </summary>
    GameObject[] m_BulletPool;
    /// <summary>
    /// Slot where the next GetBullet search starts.
    /// </summary>
    int m_BulletCacheIndex;
	public GameObject m_fireEffect;
	public GameObject m_fireEffectNvidia;
	public GameObject m_skillFireEffect;
	[HideInInspector]
	public GameObject m_fireSelectEffect;

    protected List<Transform> m_projectileTransform = new List<Transform>();         // for projectile effect
	protected GameObject[] m_projectileEffect;

	[HideInInspector]
	public bool m_hasFakeGun = false;
	[HideInInspector]
	public bool m_isFakeGun = false;
    public GameObject m_EnergyOrbPerfab = null;
    private GameObject[] m_EnergyArray = new GameObject[Global.ENERGY_ORB_MAX_NUM];
	private Transform[] m_EnergyTrArray = new Transform[Global.ENERGY_ORB_MAX_NUM];
	private Renderer[] m_EnergyRenderArray = new Renderer[Global.ENERGY_ORB_MAX_NUM];
	private bool m_IsEnergyInit = false;
	
	/// <summary>
	/// Enemy weapons get a 15-bullet pool made from the enemy script's prefab; all others get 70
	/// from m_userPrefab. With no prefab the pool keeps only null slots, so GetBullet returns null.
	/// </summary>
	public override void Start(){
		 
		base.Start();

		GameObject gunPrefab = null;
		if(IsEnmeyWeapon())
		{
			m_BulletPool = new GameObject[15];
			gunPrefab = GetEnemyScript().m_userPrefab;
		}
		else
		{
			m_BulletPool = new GameObject[70];
			gunPrefab = m_userPrefab;
		}
        if (gunPrefab)
        {
            for (int i = 0; i < m_BulletPool.Length; i++)
            {
                m_BulletPool[i] = (GameObject)GameObject.Instantiate(gunPrefab);
                m_BulletPool[i].SetActiveRecursively(false);
            }
            m_BulletCacheIndex = 0;
        }

		m_fireSelectEffect = m_fireEffect;
		
		m_fireSelectEffect = m_fireEffectNvidia;
		
	}

	/// <summary>
	/// Checks each slot at most once, starting at the cached index, and returns the first inactive
	/// bullet or null when all are in flight. The index moves past every slot it checks, including
	/// the one returned, so the next search starts after it. Example: with 70 slots and index 69,
	/// slot 69 is checked first and then slot 0.
	/// </summary>
	public GameObject GetBullet()
	{
		for(int i=0;i<m_BulletPool.Length;i++)
		{
			GameObject bullet = m_BulletPool[m_BulletCacheIndex];
            m_BulletCacheIndex = (m_BulletCacheIndex + 1) % m_BulletPool.Length;
			if(bullet!=null && bullet.active==false)
			{
				return bullet;				
			}
		}
		
		return null;
	}

    virtual public void InitProjectilePosition() { }
	
	public override void EquipmentUpdate() {
		base.EquipmentUpdate();

        if (m_isFakeGun)
        {
            return;
        }

		GameObject gpref = null;
		float[] val = new float[Global.CARE_PARAM_NUM];

		// val[0] holds the orb count and val[1] the orb damage used by AttackByEnergyOrb.
		if (m_owner && m_owner.GetComponent<Actor>().BuffCare(Buff.BuffCareEnum.FAKE_GUN, ref gpref, ref val))
			m_hasFakeGun = true;
		else
			m_hasFakeGun = false;

		if (m_hasFakeGun) {
			// Orbs are created and placed only once per buff period; UpdateDestroyEnergyOrb clears
			// the flag, so getting the buff again places them afresh.
			if (false == m_IsEnergyInit)
			{
				InitEnergyOrb ((int) val[0]);
				UpdateEnergyOrb ();
			}
			
		} else {
			UpdateDestroyEnergyOrb();
		}
	}

    /// <summary>
    /// Only empty slots get a new orb: the owner's CharacterAi microbot if it has one, otherwise
    /// m_EnergyOrbPerfab. Its Projectile child and its inner Robot renderer are cached by slot.
    /// Example: num 2 activates slots 0 and 1 and deactivates the rest.
    /// </summary>
    public void InitEnergyOrb(int num){

		for(int i=0;i<m_EnergyArray.Length;i++)
		{
			if(m_EnergyArray[i]==null){

                CharacterAi ai = (CharacterAi)m_owner.GetComponent<CharacterAi>();
                
                if (ai && ai.m_microbot)
                {
                    m_EnergyArray[i] = (GameObject)GameObject.Instantiate(ai.m_microbot);
                }
                else
                {
                    m_EnergyArray[i] = (GameObject)GameObject.Instantiate(m_EnergyOrbPerfab);
                }
                 
                m_EnergyTrArray[i] = m_EnergyArray[ i ].transform.FindChild("Projectile");
                m_EnergyRenderArray[i] = m_EnergyArray[i].transform.FindChild("Robot/Dummy001/Robot").GetComponent<Renderer>();
            }
		}

		// A negative count becomes 1 and one above the maximum is capped; zero leaves every orb
		// inactive.
		if (num < 0) num = 1;
		if (num > Global.ENERGY_ORB_MAX_NUM)
			num = Global.ENERGY_ORB_MAX_NUM;

		for(int i=0;i<m_EnergyArray.Length; i++)
		{
			if(i<num)
			{
                m_EnergyRenderArray[i].enabled = true;
                m_EnergyArray[i].SetActiveRecursively(true);
			}
			else
			{
	            m_EnergyArray[i].SetActiveRecursively(false);
			}
		}
        
        m_IsEnergyInit = true;
	}
		
	/// <summary>
	/// Reads the FAKE_GUN buff again so each orb bullet carries the buff's current damage in
	/// val[1]. Orbs draw from the same pool as the gun, so once it runs dry the remaining orbs fire
	/// nothing this call.
	/// </summary>
	public void AttackByEnergyOrb()
	{
		if (m_target)
        {
            GameObject gpref = null;
            float[] val = new float[Global.CARE_PARAM_NUM];
            m_owner.GetComponent<Actor>().BuffCare(Buff.BuffCareEnum.FAKE_GUN, ref gpref, ref val);

            for (int i = 0; i < m_EnergyArray.Length; i++)
            {
                if (m_EnergyArray[i] && m_EnergyArray[i].active)
                {
                	if(m_EnergyRenderArray[i].enabled == false) m_EnergyRenderArray[i].enabled=true;
                    Transform tr = m_EnergyTrArray[i];
                    if (tr)
                    {
                        GameObject obj = GetBullet();                        
                        if (obj)
                        {
                            obj.transform.position = tr.position;
                            obj.transform.rotation = tr.rotation;
                            Bullet bullet = obj.GetComponent<Bullet> ();
                            if (bullet)
                            {
                                bullet.SetTarget(m_target);
                                bullet.SetDamage(val[1]);
                                bullet.SetOwner(m_owner);
                                bullet.m_weaponSendBuff = buffPrefab;
                                obj.SetActiveRecursively(true);
                            }
                        }                        
                    }
                }
            }
        }
	}
	
	public void UpdateEnergyOrb()
	{
		// Orbs sit at half the owner's collider height.
		float h = m_owner.collider.bounds.size.y/2.0f;
        // Offsets in the owner's local space for slot 0 to slot 3: left, right, and two spots
        // behind.
        Vector3[] pos = new Vector3[4]{new Vector3(-1.0f, h, 0.0f), 
                                       new Vector3(1.0f, h, 0.0f), 
                                       new Vector3(0.5f, h, -0.5f), 
                                       new Vector3(-0.5f, h, -0.5f)};
		for(int i=0;i<m_EnergyArray.Length; i++)
		{
			if(m_EnergyArray[i] && m_EnergyArray[i].active)
			{
				// Parenting makes the orbs follow the owner after this one-time placement.
				m_EnergyArray[i].transform.parent = m_owner.transform;
				// 位置、旋转初始化
				m_EnergyArray[i].transform.position = m_owner.transform.position;
				m_EnergyArray[i].transform.rotation = m_owner.transform.rotation;
                m_EnergyArray[i].transform.Translate(pos[i], Space.Self);
            }
        }
	}

	/// <summary>
	/// Detaches each orb and lifts it by 30 units per second until its y reaches 20, then
	/// deactivates it. Example: at 60 frames per second an orb rises about 0.5 per frame.
	/// </summary>
	public void UpdateDestroyEnergyOrb()
	{
		float speedY = 30;

        for(int i=0;i<m_EnergyArray.Length; i++)
		{
			if(m_EnergyArray[i]!= null) {
				m_EnergyArray[i].transform.parent = null;
                Vector3 targetpos = m_EnergyArray[i].transform.position;
                if (targetpos.y < 20)
                {
                    targetpos.y += speedY * Time.deltaTime;
                    m_EnergyArray[i].transform.position = targetpos;
               
                }                
				else if(m_EnergyArray[i].active){
					m_EnergyArray[i].SetActiveRecursively(false);
				}
				
			}
		}
		m_IsEnergyInit = false;
	}
	
    public override void UpdateAttack()
    {
        if (m_target)
        {
			// An owner with an Enemy component supplies its own bullet prefab.
			Enemy enemy = m_owner.GetComponent<Enemy>();
			if (enemy) {
				m_userPrefab = enemy.m_userPrefab;
			}

            // A direction given through SetDirection is used for one volley only.
            if (m_adjustDirection)
            {
                SendBullets(m_bulletDirection);
                m_adjustDirection = false;
            }
            else
            {
                SendBullets();
            }
            // Clearing the target means one volley per target assignment.
            SetTarget(null);             
        }
    }

    protected Vector3 m_bulletDirection;
    bool m_adjustDirection = false;
    /// <summary>
    /// Arms the next UpdateAttack to fire along this direction instead of the owner's forward.
    /// </summary>
    public virtual void SetDirection(Vector3 direction)
    {
        m_adjustDirection = true;
        m_bulletDirection = direction;
    }

    public virtual void SendBullets()
    {
        Vector3 fw = m_owner.transform.forward;
        // Zeroing y keeps the shot horizontal. The vector is not renormalised.
        fw.y = 0;
        SendBullets(fw);
    }

    public virtual void SendBullets(Vector3 direction)
    {

		Quaternion rotationQ = transform.rotation;
            
		GameObject gob = GetBullet();
        if (gob)
        {
            Bullet bullet = gob.GetComponent<Bullet>();
            if (bullet)
            {
                gob.transform.position = transform.position;
                // Bullets that need it keep the gun's yaw, with x and z Euler angles forced to 270
                // and 195.
                if (bullet.isNeedFixRotation_1)
                {
                    rotationQ.eulerAngles = new Vector3(270, rotationQ.eulerAngles.y, 195);
                    gob.transform.rotation = rotationQ;
                }
                else
                    gob.transform.rotation = rotationQ;
                bullet.SetTarget(m_target);
                bullet.SetDirection(direction, m_target, false);
                bullet.SetDamage(m_damage);
                bullet.SetOwner(m_owner);
                bullet.m_weaponSendBuff = buffPrefab;
                bullet.m_weaponSendBuff2 = GetComponentBuffPrefab();
                // Activation comes last, after the bullet has its target, damage, owner and buffs.
                gob.SetActiveRecursively(true);
            }                
        }            
    }
	
	/// <summary>
	/// Ignores the given time and always passes 0.0001f to the base class.
	/// </summary>
	public override void SetAttackTime(float time)
	{
		base.SetAttackTime(0.0001f);
	}

    void DestroyFakeGuns()
    {
        foreach(GameObject obj in m_EnergyArray)
        {
            GameObject.Destroy(obj);
        }
    }

    /// <summary>
    /// Only inactive pooled bullets are destroyed here; bullets still active are left alone.
    /// </summary>
    public override void Destroy(){
        DestroyFakeGuns();
        if (m_BulletPool != null)
        {
            for (int i = 0; i < m_BulletPool.Length; i++)
            {
                if (m_BulletPool[i] != null && m_BulletPool[i].active == false)
                    GameObject.Destroy(m_BulletPool[i]);
            }
        }
        

        GameObject.Destroy(this.gameObject);      
    }
}
