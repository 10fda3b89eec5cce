/*
 * Base for enemies that stop and fire, run by a state machine in AiUpdate. LockTarget acquires a
 * target and Move walks into attack radius. Crouch and Accumulate face the target while their
 * animations play, then LockDirection waits, Attack runs the subclass's UpdateAttack until
 * m_attackTimer expires, and Exhausted runs UpdateEndAttack. GetUp loops back to LockTarget.
 * Assigning LaserState runs the entry actions for the new state, so subclasses must change state
 * through it and set m_attackTimer in StartAttack.
 */
using UnityEngine;

public abstract class Launcher : Enemy
{
	public enum State
	{
		LockTarget,
		Move,
		Crouch,
		Accumulate,
		LockDirection,
		Attack,
		Exhausted,
		GetUp
	}
	
	public float m_lockDirectionTime = 2;
	public float m_exhaustedTime = 5;
	
	public GameObject m_defenceShield;
	public float m_shieldTime;
	protected string Animation_Crouch = "crouch";
	protected string Animation_Accumulate = "accumulate";
	protected string Animation_Exhausted = "after_attack_idle";
	protected string Animation_Get_Up = "get_up";
	public float m_moveDamageProportion = 0.25f;
	
	protected float m_attackTimer;
	private float m_lockDirectionTimer = 0;
	protected float m_exhaustedTimer = 0;
	private State m_state = State.LockTarget;
	public State LaserState
	{
		get { return m_state; }
		// Assigning the current state again reruns its entry actions.
		set { ChangeState(value); }
	}
	
	/// <summary>
	/// Entry actions run while m_state still holds the old state; it is overwritten only at the
	/// end.
	/// </summary>
	private void ChangeState(State state)
	{
		switch(state)
		{
		case State.LockTarget:
			if (!AnimationManager.IsPlaying(transform, Global.Animation_Idle))
			{
				AnimationManager.PlayAnimation(transform, Global.Animation_Idle, WrapMode.ClampForever);
			}
			break;
		case State.Move:
			m_Actor.SetActorStop(false);
			break;
		case State.Crouch:
			m_Actor.SetActorStop(true);
			AnimationManager.PlayAnimation(transform, Animation_Crouch);
			break;
		case State.Accumulate:
			AnimationManager.PlayAnimation(transform, Animation_Accumulate);
			break;
		case State.LockDirection:
			m_lockDirectionTimer = m_lockDirectionTime;
			break;
		case State.Attack:
			StartAttack();
			break;
		case State.Exhausted:
			EndAttack();
			AnimationManager.PlayAnimation(transform, Animation_Exhausted, true, WrapMode.ClampForever);
			// The subclass's UpdateEndAttack counts this down and chooses the next state.
			m_exhaustedTimer = m_exhaustedTime;
			break;
		case State.GetUp:
			AnimationManager.PlayAnimation(transform, Animation_Get_Up);
			break;
		}
		
		m_state = state;
	}
	
	public override void Start()
	{
		base.Start();
		
		LaserState = State.LockTarget;
	}
	
	public abstract void StartAttack();
	public abstract void UpdateAttack();
	public virtual void EndAttack()
	{
		AnimationManager.PlayAnimation(transform, Global.Animation_Attack_End);
	}
	public abstract void UpdateEndAttack();
	
	public override void AiUpdate()
	{
		if (m_Actor.IsDead())
			return;
		
		// Bosses skip the dizzy check; a dizzy enemy does no state update this tick.
		if (!m_isBoss)
		{
			GameObject selectTarget = null;
			float[] careArgs = new float[Global.CARE_PARAM_NUM];
			if (m_Actor.BuffCare(Buff.BuffCareEnum.DIZZY, ref selectTarget, ref careArgs))
			{
				DoDizzy();
				
				return;
			}
		}
		
		switch (m_state)
		{
		case State.LockTarget:
			if (Global.IsValidObject(m_target))
			{
				LaserState = State.Move;
			}
			else
			{
				// Retried every tick until a valid target is found.
				m_target = InitTarget(null);
			}
			break;
		case State.Move:
			// Targets are refreshed only on every tenth frame.
			if (Time.frameCount % 10 == 0)
			{
				m_target = RefreshTarget();
			}
			{
				if (m_target != null)
				{
					m_Actor.TargetMovePosition = FindClosetPoint(m_target);
					
					float attackRadius = m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_RADIUS);

					// Comparing squared values avoids a square root; with radius 5, a squared
					// distance of 24 switches to Crouch.
					if ((m_target.transform.position - m_Actor.LastPos).sqrMagnitude 
						<= attackRadius* attackRadius)
					{
						LaserState = State.Crouch;
					}
				}
			}
			break;
		case State.Crouch:
			{
				UpdateCrouch();
			}
			break;
		case State.Accumulate:
			{
				UpdateAccumulate();
				
				if (!AnimationManager.IsPlaying(transform, Animation_Accumulate))
				{
					LaserState = State.LockDirection;
				}
			}
			break;
		case State.LockDirection:
			{
				m_lockDirectionTimer -= Time.deltaTime;
				if (m_lockDirectionTimer <= 0)
				{
					m_lockDirectionTimer = 0;
					LaserState = State.Attack;
				}
			}
			break;
		case State.Attack:
			{
				UpdateAttack();
				
				// Counted after UpdateAttack, so the last attack frame still updates.
				m_attackTimer -= Time.deltaTime;
				if (m_attackTimer <= 0)
				{
					m_attackTimer = 0;
					LaserState = State.Exhausted;
				}
			}
			break;
		case State.Exhausted:
			{
				// This case has no exit of its own; UpdateEndAttack must set LaserState.
				UpdateEndAttack();
			}
			break;
		case State.GetUp:
			if (!AnimationManager.IsPlaying(transform, Animation_Get_Up))
			{
				LaserState = State.LockTarget;
			}
			break;
		}
	}
	
	/// <summary>
	/// With no target, Crouch goes straight to Accumulate, where UpdateAccumulate then sends it to
	/// GetUp.
	/// </summary>
	public virtual void UpdateCrouch()
	{
		if (m_target)
		{
			transform.rotation = Quaternion.LookRotation(m_target.transform.position - m_Actor.LastPos);
			
			if (!AnimationManager.IsPlaying(transform, Animation_Crouch))
			{
				LaserState = State.Accumulate;
			}
		}
		else
		{
			LaserState = State.Accumulate;
		}
	}
	
	public virtual void UpdateAccumulate()
	{
		if (m_target)
		{
			transform.rotation = Quaternion.LookRotation(m_target.transform.position - m_Actor.LastPos);
		}
		else
		{
			LaserState = State.GetUp;
		}
	}

	public override void BaseAI (GameObject selectTarget, Vector3 selectPoint)
	{
	}

	public override void UpdateAttack (Weapon weapon, GameObject target)
	{
	}

	/// <summary>
	/// Returns m_moveDamageProportion (0.25 by default) in LockTarget, Move, Crouch and GetUp and 1
	/// in the firing states. A shield effect is spawned at most once per 0.5 s.
	/// </summary>
	public override float DamageAdjust ()
	{
		if (m_state == State.LockTarget ||
			m_state == State.Move ||
			m_state == State.Crouch ||
			m_state == State.GetUp)
		{
			if (m_defenceShield)
			{
				// m_shieldTime holds the time of the last shield spawn.
				float timeOffset = Time.time - m_shieldTime;
				if (timeOffset > 0.5f)
				{
					Instantiate(m_defenceShield, m_Actor.LastPos, Quaternion.identity);
					m_shieldTime = Time.time;
				}
			}
			return m_moveDamageProportion;
		}
		
		return 1;
	}

	protected override void CreateWeapon ()
	{
	}
}
