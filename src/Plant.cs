/*
 * Runs an enemy that hides, surfaces near a target, attacks until the target leaves its alarm
 * radius, and hides again. The AiUpdate cycle is Hide, TryToAppear, Move, Appear, Attack, then
 * back to Hide; Hide and Appear each wait out their animation's length in timer. While it moves,
 * the body mesh is hidden and the collider is a trigger, and Appear reverses both. State changes
 * made on a network server are applied locally and replayed to other peers by buffered RPC.
 */
using UnityEngine;

public class Plant : MultiShotEnemy {
	private GameObject m_mesh;
	private GameObject m_lightning;

	private string Animation_Unhide = "unhide";
	private string Animation_Hide = "hide";
	private string GameObject_Effect = "Effect";
	
	private State m_state;
	
	public float m_attackIdleTime = 0.5f;
	private float timer;
	
	/// <summary>
	/// Values travel as ints through RPCs, so the order matters: CallPlantChangeState(1) means
	/// Appear.
	/// </summary>
	public enum State
	{
		TryToAppear,
		Appear,
		Attack,
		Hide,
		Move
	}
	
	/// <summary>
	/// In single mode the state changes locally; on a server it changes locally and is sent to the
	/// others. In network mode on a peer that is not the server, neither branch runs.
	/// </summary>
	private void ChangeState(State state)
	{
		// for single mode
		if(!Global.IsNetWork)
		{
			ChangeStateSub(state);
		}
		
		if(Network.isServer)
		{
			ChangeStateSub(state);
			CallChangeState((int)state);
		}
	}
	
	private void CallChangeState(int state)
	{
		if(networkView)
			networkView.RPC("RPC_ChangeState", RPCMode.OthersBuffered, state);
	}
	
	[RPC]
	protected void RPC_ChangeState(int state)
	{
		ChangeStateSub((State)state);
	}
	
	private void ChangeStateSub(State state)
	{
		switch(state)				
		{
		case State.TryToAppear:
			m_Actor.SetActorStop(true);
			break;
		case State.Appear:
			if(m_mesh == null)
			{	
				Transform body = gameObject.transform.FindChild(Global.MESH_CHILD_NAME);
				if(body)
					m_mesh = body.gameObject;
			}
			if(m_mesh)
				m_mesh.SetActiveRecursively(true);
			m_Actor.SetActorStop(true);
			AnimationManager.PlayAnimation(transform, Animation_Unhide);
			timer = AnimationManager.GetRealLength(transform, Animation_Unhide);
			
			// Surfaced, the plant is a solid collider and m_invalid is cleared; Move sets both the
			// other way.
			collider.isTrigger = false;
			m_Actor.m_invalid = false;
			break;
		case State.Attack:
			m_Actor.SetAttackCoolDown(m_attackIdleTime);
			break;
		case State.Hide:
			AnimationManager.PlayAnimation(transform, Animation_Hide);
			timer = AnimationManager.GetRealLength(transform, Animation_Hide);
			break;
		case State.Move:
			if(m_mesh == null)
			{	
				Transform body = gameObject.transform.FindChild(Global.MESH_CHILD_NAME);
				if(body)
					m_mesh = body.gameObject;
			}
			if(m_lightning == null && m_mesh)
			{	
				Transform lightning = m_mesh.transform.FindChild(GameObject_Effect);
				if(lightning)
					m_lightning = lightning.gameObject;
			}
			
			// Deactivating everything and then reactivating only the root hides the mesh's
			// children, so only the lightning effect switched on next is visible.
			if(m_mesh)
			{	
				m_mesh.SetActiveRecursively(false);
				m_mesh.active = true;
			}
			if(m_lightning)
				m_lightning.active = true;
			
			if(Global.IsNetWork)
			{
				m_target = InitTarget(null);
			}
			
			m_Actor.SetActorStop(false);
			
			collider.isTrigger = true;
			
			m_Actor.m_invalid = true;
			break;
		}
		m_state = state;
	}
	
	public override void Start () {
		base.Start();
		ChangeState(State.Hide);
	}
	
	public bool CanBeDizzy()
	{
		return m_state == State.Attack;
	}
	
	public override void AiUpdate() {
		if(m_Actor.IsDead() || m_Actor.IsVanishing() || m_Actor.IsTeleporting())
			return;
		
		switch(m_state)
		{
		case State.TryToAppear:
			TryToAppear();
			break;
		case State.Appear:
			timer -= Time.deltaTime; 
			if(timer <= 0)
			{
				timer = 0;
				ChangeState(State.Attack);	
			}
			break;
		case State.Attack:
			if(!m_isBoss)
			{
				GameObject careBuff = null;
				float[] param = new float[Global.CARE_PARAM_NUM];
				// This check and the dizzy check skip bosses. A FIX_POS pull uses the same
				// per-axis step as elsewhere (sign times min(|offset|, |param[0]|), zero within
				// 0.5), plays idle, clears the weapon's attack time and ends this update; with no
				// buff object it falls through to the dizzy check.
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
						
						if(!AnimationManager.IsPlaying(transform, Global.Animation_Idle)){	// Do not replay if idle.
						   AnimationManager.PlayAnimation(transform, Global.Animation_Idle,WrapMode.Loop);
						}
						CancelAttack();
						break;
					}
				}
					
				if(m_Actor.BuffCare(Buff.BuffCareEnum.DIZZY, ref careBuff, ref param))	// dizzy
				{
					DoDizzy();
					CancelAttack();
					break;
				}
			}
			
			if( !Global.IsValidObject(m_target) )
			{
				m_target = null;
			}
			
			if(m_target)
			{
				float alarm_radius = m_Actor.GetActorAttr(Attribute.AttributeEnum.ALARMRADIUS);
				if((m_Actor.LastPos - m_target.transform.position).sqrMagnitude <= alarm_radius * alarm_radius)
				{
					UpdateAttack((Weapon)m_Actor.GetEquip(Actor.EquipEnum.Weapon), m_target);
				}
				else
				{
					ChangeState(State.Hide);
				}
			}
			else
			{
				ChangeState(State.Hide);
			}
			break;
		case State.Hide:
			timer -= Time.deltaTime;
			if(timer <= 0)
			{
				timer = 0;
				LeaveBulletAura();
				ChangeState(State.TryToAppear);
			}
			break;
		case State.Move:
			// Acts once the actor reports its movement stopped. If the target is then beyond
			// two-thirds of the alarm radius (beyond 6 with a radius of 9), a new spot is sought;
			// otherwise the plant surfaces.
			if(m_Actor.IsActorMoveStop())
			{
				float alarm_radius = m_Actor.GetActorAttr(Attribute.AttributeEnum.ALARMRADIUS) * 2/3;
				if(m_target)
				{
					if((m_Actor.LastPos - m_target.transform.position).sqrMagnitude > alarm_radius * alarm_radius)
					{
						ChangeState(State.TryToAppear);
						break;
					}
				}
				if(Global.IsNetWork)
				{
					// In network mode only the owning peer surfaces the plant and sends Appear (1)
					// to the others.
					if(networkView && networkView.isMine)
					{
						ChangeState(State.Appear);
						CallPlantChangeState(1);
					}
				}
				else
				{
					ChangeState(State.Appear);
				}
			}
			break;
		}
	}
	
	private void CancelAttack()
	{
		Weapon weapon = (Weapon)m_Actor.GetEquip(Actor.EquipEnum.Weapon);
		if(weapon)
		{
			weapon.ClearAttackTime();
		}
	}
	
	private void LeaveBulletAura()
	{
		Bullet bullet = m_userPrefab.GetComponent<Bullet>();
		if(bullet.m_auraPrefab)
		{
			Vector3 pos = m_Actor.LastPos;
			pos.y = 0.1f;
			GameObject auraObject = (GameObject)Instantiate(bullet.m_auraPrefab, pos, Quaternion.identity);
			Aura aura = auraObject.GetComponent<Aura>();
			aura.Owner = gameObject;
		}
	}
	
	/// <summary>
	/// Stops the actor and turns it toward the target; an attack starts only once MoveToward's
	/// facing value exceeds 0.95 and IsAttackCoolDown is true. An ATTACK_SPEED buff's param[0]
	/// scales playback and shortens the attack time: a 1.2 s animation at speed 2 gives 0.6 s.
	/// </summary>
	public override void UpdateAttack(Weapon weapon, GameObject target)
	{		
		if(weapon == null)
		{
			return;
		}
		if(target == null)
		{
			return;
		}
		
		m_Actor.SetActorStop(true);
		
		float targetFaceScale = m_Actor.MoveToward(target);
		if(targetFaceScale > 0.95f && m_Actor.IsAttackCoolDown())
		{
			string stateName = Global.Animation_Attack;
			string attackEndName = Global.Animation_Attack_End;
			float speedScale = 1f;
			GameObject careBuff = null;
			float[] param = new float[Global.CARE_PARAM_NUM];
			if(m_Actor.BuffCare(Buff.BuffCareEnum.ATTACK_SPEED, ref careBuff, ref param))
			{
				speedScale = param[0];
			}
			
			AnimationManager.PlayAnimation(transform, stateName, speedScale);
			AnimationManager.PlayAnimation(transform, attackEndName, true, speedScale);
			weapon.SetTarget(target);
			weapon.SetDamage(m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_POW));
			weapon.PrepareObjectsAttacked(target);
			weapon.PlayEffect(stateName, speedScale);
			weapon.SetAttackTime(AnimationManager.GetLength(transform, stateName)/speedScale);
			
			PostAttack();
			
			m_Actor.PlaySound(m_Actor.m_attackAudio);
			m_Actor.ActorState = Actor.State.Attack;
		}
	}
	
	
	/// <summary>
	/// Picks a spot near a fresh target and moves there only if the spot is walkable on the A*
	/// graph and no character or enemy overlaps a capsule the size of this plant placed there;
	/// otherwise the next update tries again.
	/// </summary>
	public void TryToAppear()
	{
		GameObject target = InitTarget(null);
		if (target == null)
			return;
		Vector3 pos = SelectPos(target.transform.position);
		bool pos_enable = AstarPath.IsPosNodeWalkable(pos);
		if(pos_enable)
		{
			CapsuleCollider selfCollider = GetComponent<CapsuleCollider>();
			float scale = transform.localScale.x;
			// p1 and p2 are the centres of the capsule's end spheres, scaled by localScale.x;
			// height 2, radius 0.5, centre (0,1,0) and scale 1 give pos+(0,0.5,0) and
			// pos+(0,1.5,0).
			Vector3 p1 = pos + selfCollider.center * scale + Vector3.down * (selfCollider.height*scale-selfCollider.radius * scale * 2) * 0.5f;
			Vector3 p2 = p1 + Vector3.up * (selfCollider.height*scale-selfCollider.radius * scale * 2);
			int mask = 1<<LayerMask.NameToLayer(Global.CHARACTER_TAG) | 1<<LayerMask.NameToLayer(Global.ENEMY_TAG);
			bool success = Physics.CheckCapsule(p1, p2,selfCollider.radius * scale, mask);
			if(!success)
			{
				m_target = target;
				m_Actor.TargetMovePosition = pos;
				ChangeState(State.Move);
			}	
		}
	}
	
	/// <summary>
	/// Offsets each axis by 33 to 50 percent of ATTACK_RADIUS, and one shared index picks the
	/// negative or positive side for both axes, so the spot lands in one of two diagonal quadrants;
	/// with a radius of 10, index 0 puts x and z each 3.3 to 5 below the target's.
	/// </summary>
	public Vector3 SelectPos(Vector3 pos)
	{
		float range1 = m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_RADIUS) * 0.33f;
		float range2 = m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_RADIUS) * 0.5f;
		float[] X = new float[2];
		float[] Z = new float[2];
		X[0] = Random.Range(pos.x - range2, pos.x - range1);
		X[1] = Random.Range(pos.x + range1, pos.x + range2);
		Z[0] = Random.Range(pos.z - range2, pos.z - range1);
		Z[1] = Random.Range(pos.z + range1, pos.z + range2);
		int index = Random.Range(0, 2);
		Vector3 new_pos = new Vector3(X[index], pos.y, Z[index]);
		return new_pos;
	}
	
	public override void Die()
	{
		LeaveBulletAura();
		base.Die();
	}
	
	public void CallPlantChangeState(int state)
	{
		if(networkView)
			networkView.RPC("RPC_EventCallPlantChangeState", RPCMode.OthersBuffered, state);
	}
	[RPC]
	protected void RPC_EventCallPlantChangeState(int state)
	{
		Plant plant = GetComponent<Plant>();
		if(plant)
		{
			plant.ChangeState((Plant.State)state);	
		}
	}
}
