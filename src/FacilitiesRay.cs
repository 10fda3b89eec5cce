/*
 * Runs a turret that locks rays onto up to six nearby enemies at once and damages each on its own
 * timer. Init sets the stats and clears every slot. Update then calls Logic every m_logicTime
 * seconds to fill free slots with the closest enemies in range. It also calls UpdateAttack every
 * frame to tick each slot's cooldown, deal damage by message, reposition the ray, and free the
 * slot when its target dies or leaves range. Slot i ties together m_enemyList[i],
 * m_attackCoolDowns[i], and the effect object and its two child transforms at the same index, so
 * these arrays must keep the same length.
 */
using UnityEngine;
using System.Collections.Generic;
public class FacilitiesRay : FacilitiesBase {
	/// <summary>
	/// Hard cap on simultaneous targets; it sizes every per-slot array below, and Init clamps the
	/// requested count to it.
	/// </summary>
	public const int MAX_ATTACK_NUM = 6;
	public GameObject m_rayEffectPerfab;
	private int m_damage;
	private float m_attackInterval;
	private float m_attackRadius;
	/// <summary>
	/// Number of slots GetFreeIndex may hand out; slots at or beyond this index stay empty, e.g.
	/// AttackNum 2 uses only slots 0 and 1.
	/// </summary>
	private float m_attackMaxNum;
	
	/// <summary>
	/// Seconds between target searches in Logic; damage timing is separate, per slot, via
	/// m_attackInterval.
	/// </summary>
	public float m_logicTime = 1.0f;
	private float m_logicCoolDown;
	
	private Transform m_attackTr;
	private GameObject[] m_rayEffects = new GameObject[MAX_ATTACK_NUM];
	private Transform[] m_handTrans = new Transform[MAX_ATTACK_NUM];
	private Transform[] m_targetTrans = new Transform[MAX_ATTACK_NUM];
	private float[] m_attackCoolDowns = new float[MAX_ATTACK_NUM];
	/// <summary>
	/// A null entry marks a free slot; GetFreeIndex, GetCurNum and UpdateAttack all rely on that.
	/// </summary>
	private GameObject[] m_enemyList = new GameObject[MAX_ATTACK_NUM];
	
	void Start () {
		if(m_rayEffectPerfab)
		{
			for(int i = 0; i < m_rayEffects.Length; i++)
			{
				// One effect instance per slot is created up front and parented to the turret,
				// then switched on and off rather than re-created.
				m_rayEffects[i] = GameObject.Instantiate(m_rayEffectPerfab, transform.position, Quaternion.identity) as GameObject;
				m_rayEffects[i].transform.parent = transform;
				// The BufferHand child is placed at the muzzle and the Character child at the
				// target by FixEffectPos each frame a target is held.
				m_handTrans[i] = m_rayEffects[i].transform.FindChild("BufferHand");
				m_targetTrans[i] = m_rayEffects[i].transform.FindChild("Character");
			}
			for(int i = 0; i < m_attackCoolDowns.Length; i++)
			{
				m_attackCoolDowns[i] = 0;
			}
		}
		// Muzzle point used as the start of every ray.
		m_attackTr = transform.FindChild("Projectile");
	}
	
	// Update is called once per frame
	void Update () {
		if(LevelInfo.GAME_PAUSE)
			return;
		
		// Init zeroes this countdown, so the first unpaused frame after Init runs Logic at once.
		m_logicCoolDown -= Time.deltaTime;
		if(m_logicCoolDown < 0)
		{
			Logic();
			m_logicCoolDown = m_logicTime;
		}
		
		if(Time.frameCount % 10 == 0 && LevelInfo.Active.m_currentCharObjects.Count > 0)
		{
			for(int i = 0; i < m_rayEffects.Length; i++)
			{
				m_rayEffects[i].transform.position = LevelInfo.Active.m_currentCharObjects[0].transform.position;
			}
		}
		
		// Runs after Logic so a slot filled this frame, whose cooldown is 0, is decremented below
		// zero and hits immediately.
		UpdateAttack();
	}
	public void Init(int damage, float attackInterval, float attackRadius, int AttackNum)
	{
		m_damage = damage;
		m_attackInterval = attackInterval;
		m_attackRadius = attackRadius;
		m_attackMaxNum = AttackNum;
		// E.g. AttackNum 9 becomes 6.
		if(m_attackMaxNum > MAX_ATTACK_NUM)
			m_attackMaxNum = MAX_ATTACK_NUM;
		m_logicCoolDown = 0;
		
		// Clearing effects, timers and targets lets Init reset a turret that is already running.
		for(int i = 0; i < m_rayEffects.Length; i++)
		{
			StopEffect(m_rayEffects[i]);
		}
		for(int i = 0; i < m_attackCoolDowns.Length; i++)
		{
			m_attackCoolDowns[i] = 0;
		}
		for(int i = 0; i < m_enemyList.Length; i++)
		{
			m_enemyList[i] = null;
		}
	}
	public void Logic()
	{
		// Skips the range search when every allowed slot is busy.
		if(GetFreeIndex() == -1)
			return;
		GameObject[] tempEnemyList = GetInAttackRadiusOderByCloseWithTag(Global.ENEMY_TAG);
		if(tempEnemyList == null)
			return;
		
		for(int i = 0; i < tempEnemyList.Length; i++)
		{
			// An enemy already held by a slot is not given a second ray.
			if(IsInAttackEnemyList(tempEnemyList[i]))
				continue;
			int tempIndex = GetFreeIndex();
			// Enemies arrive closest first, so when slots run out the farther ones are left out.
			if(tempIndex == -1)
				break;
			
			//graphic
			m_enemyList[tempIndex] = tempEnemyList[i];
			// Together with the zeroed cooldown below, the first hit lands in this same frame's
			// UpdateAttack.
			StartEffect(m_rayEffects[tempIndex], m_handTrans[tempIndex], m_attackTr.gameObject, m_targetTrans[tempIndex], tempEnemyList[i]);
			
			//logic
			m_attackCoolDowns[tempIndex] = 0;
		}
	}
	public void UpdateAttack()
	{
		for(int i = 0; i < m_enemyList.Length; i++)
		{
			// Every slot counts down, occupied or not; Logic resets a newly filled slot to 0, so
			// an empty slot's leftover negative value does not matter.
			m_attackCoolDowns[i] -= Time.deltaTime;
			// Dead or out-of-range targets free the slot and hide its ray, letting the next Logic
			// pass reuse it.
			if(Global.IsValidObject(m_enemyList[i]) && IsInAttackRadius(m_enemyList[i]))
			{
				if(m_attackCoolDowns[i] < 0)
				{
					m_attackCoolDowns[i] = m_attackInterval;
					// SetAttacker is sent before OnApplyDamage, and neither requires a receiver,
					// so targets lacking a handler raise no error.
					m_enemyList[i].SendMessage("SetAttacker", gameObject, SendMessageOptions.DontRequireReceiver);
					m_enemyList[i].SendMessage("OnApplyDamage", m_damage, SendMessageOptions.DontRequireReceiver);
				}
				// Runs every frame the target is held, not only when damage lands, so the ray
				// follows a moving enemy.
				FixEffectPos(m_rayEffects[i], m_handTrans[i], m_attackTr.gameObject, m_targetTrans[i], m_enemyList[i]);
			}
			else
			{
				m_enemyList[i] = null;
				StopEffect(m_rayEffects[i]);
			}
		}
	}
	
	public int GetFreeIndex()
	{
		for(int i = 0; i < m_enemyList.Length; i++)
		{
			// Stops at m_attackMaxNum so the cap set by Init holds; returns -1 when all allowed
			// slots are taken.
			if(i >= m_attackMaxNum)
				break;
			if(m_enemyList[i] == null)
				return i;
		}
		return -1;
	}
	public int GetCurNum()
	{
		int count = 0;
		// Counts across all six slots, not just the allowed ones.
		for(int i = 0; i < m_enemyList.Length; i++)
		{
			if(m_enemyList[i] != null)
				count++;
		}
		return count;
	}
	public bool IsInAttackEnemyList(GameObject enemy)
	{
		if(enemy == null)
			return false;
		
		for(int i = 0; i < m_enemyList.Length; i++)
		{
			// The first operand uses Unity's object truthiness, so destroyed entries are skipped
			// before GetInstanceID is called.
			if(m_enemyList[i] &&
				m_enemyList[i].GetInstanceID() == enemy.GetInstanceID())
				return true;
		}	
		return false;
	}
	
	public GameObject[] GetInAttackRadiusOderByCloseWithTag(string tagName)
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
			if(Global.IsValidObject(go) && IsInAttackRadius(go))
					gameObjectsInRange.Add(go);
			}
		}
		
		//sort
		for(int i = 0; i < gameObjectsInRange.Count; i++){
			// Swap sort, ascending by squared distance from the turret's pivot; after pass i, slot
			// i holds the nearest of the rest. E.g. 9, 1, 4 becomes 1, 9, 4, then 1, 4, 9.
			for(int j = i + 1; j < gameObjectsInRange.Count; j++){
				float distance_J = (transform.position - gameObjectsInRange[i].transform.position).sqrMagnitude;
				float distance_K = (transform.position - gameObjectsInRange[j].transform.position).sqrMagnitude;
				
				if(distance_J > distance_K)
				{
					GameObject temp = gameObjectsInRange[i];
					gameObjectsInRange[i]= gameObjectsInRange[j];
					gameObjectsInRange[j] = temp;
				}
			}
		}
		
		return gameObjectsInRange.ToArray();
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
				if(Global.IsValidObject(go) && IsInAttackRadius(go))
					gameObjectsInRange.Add(go);
			}
		}
		
		// Linear scan keeping the nearest by squared pivot distance; the result is null when
		// nothing is in range.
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
		// Targets without a collider never count as in range.
		if(target && target.collider)
		{
			float playerRadius = 0;
			Vector3 myPos;
			// A capsule on the turret widens the reach by its radius and moves the measuring point
			// to its centre.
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
			// Compares squares to avoid a square root: radius 5 plus capsule 1 gives 36, so a
			// closest point 5.5 away (30.25) is in range.
			if(distance < attackRange * attackRange)
				return true;
		}
		return false;
	}
	
	public void StartEffect(GameObject effectObject, Transform startTrans, GameObject startObject, Transform endTrans, GameObject endObject)
	{
		// Only toggles visibility; the transform arguments are not used here and positioning is
		// left to FixEffectPos.
		if(effectObject)
			effectObject.SetActiveRecursively(true);
	}
	public void StopEffect(GameObject effectObject)
	{
		if(effectObject)
			effectObject.SetActiveRecursively(false);
	}
	private void FixEffectPos(GameObject effectObject, Transform startTrans, GameObject startObject, Transform endTrans, GameObject endObject)
	{
		if(effectObject)
		{
			Vector3 start = startObject.transform.position;
			// Aims at the centre of the target's collider bounds; the range check in UpdateAttack
			// only passes targets that have a collider.
			Vector3 end = endObject.collider.bounds.center;
			if(endTrans)
			{				
				endTrans.position = end;
				// The target end faces the muzzle, and the hand below copies that rotation, so
				// both ends share one orientation along the ray.
				endTrans.LookAt(start);
			}
			if(startTrans)
			{
				startTrans.position = start;
				startTrans.rotation = endTrans.rotation;
			}
		}
	}
}
