/*
 * Runs a turret that fires pooled bullets at one enemy at a time. Start builds the bullet pool,
 * and Init sets damage, interval and range and clears the target. Each unpaused Update turns the
 * turret toward the last target and, once the cooldown runs out, calls Attack. Attack keeps the
 * current target while it stays valid and in range, or else picks the nearest enemy inside both
 * range and FacilitiesManager.m_checkBounds. Each shot takes the next pool slot, hands the Bullet
 * its target, damage and owner, and restarts the cooldown.
 */
using UnityEngine;
using System.Collections.Generic;
public class FacilitiesShoot : FacilitiesBase {
	public float m_facilitiesSpeed = 10;
	public GameObject m_bulletPerfab;
	public GameObject m_ShootEffectPerfab;
	private int m_damage;
	private float m_attackInterval;
	private float m_attackRadius;
	private float m_attackCoolDown;
	
	private Transform m_attackTr;
	private GameObject m_lastAttackEnemy;
	/// <summary>
	/// Fixed ring of bullets reused in order; Start sizes it from the facility type.
	/// </summary>
	private GameObject[] m_BulletPool;
	private int m_BulletCacheIndex = 0;
	
	// Use this for initialization
	void Start () {
		m_attackTr = transform.FindChild("Projectile");
		switch(m_type)
		{
		case FacilitiesManager.FACILITIES_TYPE.IMPACT_CANNON:
			// Impact cannons keep at most 3 bullets in flight, other types 10.
			m_BulletPool = new GameObject[3];
			break;
		default:
			m_BulletPool = new GameObject[10];
			break;
		}
		if(m_bulletPerfab)
		{	
			for(int i = 0; i < m_BulletPool.Length; i++)
			{
				m_BulletPool[i]= Instantiate(m_bulletPerfab) as GameObject;
				// Bullets start inactive and are parented to the level, so they move independently
				// of the turret.
				m_BulletPool[i].SetActiveRecursively(false);
				m_BulletPool[i].transform.parent = LevelInfo.Active.transform;	
			}
			m_BulletCacheIndex = 0;
		}
	}
	
	public GameObject GetBullet()
	{
		GameObject bullet = m_BulletPool[m_BulletCacheIndex];
		
		// The index advances even when the slot is refused, so a busy bullet is skipped next time;
		// with 3 bullets the order is 0, 1, 2, 0.
		m_BulletCacheIndex = (m_BulletCacheIndex+1) % m_BulletPool.Length;
		
		// A still-active bullet means its slot is in use; returning null makes Attack skip this
		// frame without resetting the cooldown, so it retries next frame.
		if(bullet == null || bullet.active == true)
			return null;
		
		bullet.SetActiveRecursively(true);
		return bullet;
	}
	// Update is called once per frame
	void Update () {
		if(LevelInfo.GAME_PAUSE)
			return;
		
		m_attackCoolDown -= Time.deltaTime;
		// Turning happens every frame regardless of cooldown, so the turret tracks its last target
		// between shots.
		if(Global.IsValidObject(m_lastAttackEnemy))
			MoveToward(m_lastAttackEnemy);
		if(m_attackCoolDown < 0)
		{
			Attack();
		}
	}
	public void Init(int damage, float attackInterval, float attackRadius)
	{
		m_damage = damage;
		m_attackInterval = attackInterval;
		m_attackRadius = attackRadius;
		// Zero lets the first unpaused Update after Init attack at once.
		m_attackCoolDown = 0;
		m_lastAttackEnemy = null;
	}
	public void Attack()
	{
		GameObject enemy = null;
		// Keeping the previous target while valid avoids switching to whatever is nearest on every
		// shot.
		if(Global.IsValidObject(m_lastAttackEnemy) && IsInAttackRadius(m_lastAttackEnemy))
		{
			enemy = m_lastAttackEnemy;
		}
		else
		{
			enemy = GetTargetInAttackRadiusTag(Global.ENEMY_TAG);
		}
		if(Global.IsValidObject(enemy))
		{
			Vector3 direction = enemy.transform.position - transform.position;
			// Flattened to the horizontal plane before the dot product with the turret's forward
			// axis.
			direction.y = 0;
			direction = direction.normalized;
			
			Vector3 localDirection = transform.TransformDirection(Vector3.forward);
        	float temp = Vector3.Dot(localDirection, direction);
			if(temp < 1.0f)
			{	
				//fire
				Vector3 beginPos = m_attackTr.position;
				GameObject go = GetBullet();
				if(go)
				{
					go.transform.position = beginPos;
					go.transform.rotation = Quaternion.Euler(0, 0, 0);
					if(m_ShootEffectPerfab)
						Instantiate(m_ShootEffectPerfab, beginPos, Quaternion.Euler(0,0,0));
					
					Bullet bullet = go.GetComponent<Bullet>();
					if(bullet)
					{
						bullet.SetTarget(enemy);
						bullet.SetDamage(m_damage);
						bullet.SetOwner(gameObject);
						
						// The cooldown restarts only when the pooled object has a Bullet
						// component; otherwise Attack is tried again next frame.
						m_attackCoolDown = m_attackInterval;
					}
					// Remembered even without a Bullet component, so MoveToward keeps aiming at
					// it.
					m_lastAttackEnemy = enemy;
				}
			}
		}
	}
	public GameObject GetTargetInAttackRadiusTag(string tagName)
	{
		GameObject[] allCircularObjects;;
		if(tagName == Global.CHARACTER_TAG)
			allCircularObjects = LevelInfo.Active.m_currentCharObjects.ToArray();
		else if(tagName == Global.ENEMY_TAG)
			allCircularObjects = LevelInfo.Active.m_currentEnemyObjects.ToArray();
		else
			allCircularObjects = null;
		List<GameObject> gameObjectsInRange = new List<GameObject>();
		foreach (GameObject go in allCircularObjects) {
			if(go)
			{
				// Besides being in range, an enemy must lie inside FacilitiesManager.m_checkBounds
				// to be chosen.
				if(Global.IsValidObject(go) && FacilitiesManager.m_checkBounds.Contains(go.transform.position) && IsInAttackRadius(go))
					gameObjectsInRange.Add(go);
			}
		}
		
		GameObject minObject = null;
		if(gameObjectsInRange.Count > 0)
		{
			minObject = gameObjectsInRange[0];
			if(gameObjectsInRange.Count > 1)
			{
				//sort
				for(int i = 1; i < gameObjectsInRange.Count; i++){
					float distance = (transform.position - minObject.transform.position).sqrMagnitude;
					float distance_J = (transform.position - gameObjectsInRange[i].transform.position).sqrMagnitude;
					if(distance > distance_J)
						minObject = gameObjectsInRange[i];
				}
			}
		}
		return minObject;
	}
	public bool IsInAttackRadius(GameObject target)
	{
		if(target && target.collider)
		{
			float playerRadius = 0;
			Vector3 myPos;
			CapsuleCollider player = GetComponent<CapsuleCollider>();
			if(player)
			{
				playerRadius = player.radius;
				myPos = player.bounds.center;
			}
			else
			{
				myPos = transform.position;
			}
			Vector3 closestPointOnBounds = Global.GetClosestPoint(myPos, target);
			float distance = (closestPointOnBounds - myPos).sqrMagnitude;
			float attackRange = m_attackRadius + playerRadius;
			// Squared comparison: radius 4 plus capsule 0.5 gives 20.25, so a closest point 4.2
			// away (17.64) is in range.
			if(distance < attackRange * attackRange)
				return true;
		}
		return false;
	}
	
	public void MoveToward(GameObject target)
	{
		if(target)
		{
			Vector3 direction = target.transform.position - transform.position;
			direction.y = 0;
			direction = direction.normalized;
			
			Vector3 localDirection = transform.TransformDirection(Vector3.forward);
        	float temp = Vector3.Dot(localDirection, direction);
			if(temp < 1.0f)
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), m_facilitiesSpeed * Time.deltaTime);
			// Zeroing pitch and roll keeps the turret turning only about the vertical axis.
			transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		}
	}
}
