/*
 * Runs a slam attack as a small timer-driven state machine inside the per-tick AI. BaseAI lets
 * fix-position and dizzy buffs override everything, and both reset every timer and unlock the AI.
 * Otherwise it counts down three timers: damage firing triggers DoDamage, attack ending triggers
 * PlayAttackEndAnim, and end-animation ending lets the lock clear. UpdateAttack arms those timers
 * and sets m_lockAI. While locked, no new target or movement is chosen. DamageAdjust scales down
 * hits from the front and spawns a shield object that AiUpdate keeps at the actor's position.
 */
using UnityEngine;
using System.Linq;

public class GiantSlam : Giant
{
	public float m_dummTime = 2.0f;
	protected string m_currentAttackPrepareAnim;
	
  	private float m_attackAnimTimer = 0;
  	private float m_endAnimTimer = 0;
  	private float m_doDamageTimer = 0;
  	
    public override void Die()
    {
		// Stops any pending invoked calls so nothing fires after death.
		CancelInvoke();
		HideAttackEffect();
		
		base.Die();
	}
	
	public override void AiUpdate()
	{
		base.AiUpdate();
		
		if (m_defenceShieldObject)
		{
			// Keeps the shield spawned in DamageAdjust following the actor.
			m_defenceShieldObject.transform.position = m_Actor.LastPos;
		}
		
	}
  	
    public override void BaseAI(GameObject selectTarget, Vector3 selectPoint)
    {
    	if (m_Actor.IsDead() || m_Actor.IsVanishing() || m_Actor.IsTeleporting())
		{
			return;
		}
		
		GameObject targetObject = null;
		float[] parameters = new float[Global.CARE_PARAM_NUM];
		
		// Steps toward the buff's target by at most parameters[0] on each axis. An axis within 0.5
		// is left alone. For example, dif.x = 3 and parameters[0] = 1 gives a move of 1, while
		// dif.x = 0.3 gives 0.
		if (m_Actor.BuffCare(Buff.BuffCareEnum.FIX_POS, ref targetObject, ref parameters))
		{
			if (targetObject)
			{
				Vector3 dif = targetObject.transform.position - m_Actor.LastPos;
				float x = 0, z = 0;
				
				if (Mathf.Abs(dif.x) > 0.5f)
				{
					x = dif.x / Mathf.Abs(dif.x);
				}
				if (Mathf.Abs(dif.z) > 0.5f)
				{
					z = dif.z / Mathf.Abs(dif.z);
				}
				
				x *= Mathf.Min(Mathf.Abs(dif.x), Mathf.Abs(parameters[0]));
				z *= Mathf.Min(Mathf.Abs(dif.z), Mathf.Abs(parameters[0]));
				
				transform.position += new Vector3(x, 0,z);
				
				if (!AnimationManager.IsPlaying(transform, Global.Animation_Idle))
				{
					AnimationManager.PlayAnimation(transform, Global.Animation_Idle, WrapMode.Loop);
				}
				
				// Being pulled aborts any slam in progress, so the timers clear and the AI
				// unlocks.
				m_attackAnimTimer = 0;
				m_endAnimTimer = 0;
				m_doDamageTimer = 0;
				HideAttackEffect();
				m_lockAI = false;
			}
			return;
		}
		
		if (m_Actor.BuffCare(Buff.BuffCareEnum.DIZZY, ref targetObject, ref parameters))
		{
			DoDizzy();
			
			m_attackAnimTimer = 0;
			m_endAnimTimer = 0;
			m_doDamageTimer = 0;
			HideAttackEffect();
			m_lockAI = false;
			
			return;
		}
		
		// The attack timer covers the prepare animation plus m_dummTime. When it expires, the end
		// animation starts and sets m_endAnimTimer.
		if (m_attackAnimTimer > 0)
		{
			m_attackAnimTimer -= Time.deltaTime;
			if (m_attackAnimTimer <= 0)
			{
				m_attackAnimTimer = 0.0f;
				PlayAttackEndAnim();
			}
		}
		
		if (m_endAnimTimer > 0)
		{
			m_endAnimTimer -= Time.deltaTime;
			if (m_endAnimTimer <= 0)
			{
				m_endAnimTimer = 0.0f;
			}
		}
		
		// The damage timer equals the prepare length, so the hit lands before the end animation
		// starts.
		if (m_doDamageTimer > 0)
		{
			m_doDamageTimer -= Time.deltaTime;
			if (m_doDamageTimer <= 0)
			{
				m_doDamageTimer = 0;
				DoDamage();
			}
		}
		
        var weapon = m_Actor.GetEquip(Actor.EquipEnum.Weapon) as Weapon;
        if (m_lockAI)
        {
        	// The lock clears only once both the attack and end timers are zero. The target is
        	// then refreshed while unlocked, so RefreshTarget can reach the base selection.
        	if (m_attackAnimTimer == 0 && m_endAnimTimer == 0)
        	{
	        	m_lockAI = false;
				selectTarget = RefreshTarget();
				m_target = selectTarget;
			}
			else
			{
				return;
			}
		}
		
		if (m_Actor.BuffCare(Buff.BuffCareEnum.TARGET_SELECT, ref targetObject, ref parameters))
		{
			if (Global.IsValidObject(targetObject))
			{
				selectTarget = targetObject;
			}
		}
		
        if (weapon)
        {
        	if (Global.IsValidObject(selectTarget))
        	{
				LastTarget = selectTarget;
				if (m_Actor.IsInAttackRadius(selectTarget))
		        {
		            UpdateAttack(weapon, selectTarget);
		        }
		        else if (m_attackAnimTimer == 0 && m_endAnimTimer == 0)
		        {
		            SetPositionAndMove(selectTarget);
		        }
			}
			else
	        {
	        	// With no valid target, the actor stops where it stands.
	        	m_Actor.TargetMovePosition = m_Actor.LastPos;
	        	m_Actor.SetActorStop(true);
	        }
		}
    }
    
    public override void UpdateAttack(Weapon weapon, GameObject target)
    {
        if (weapon == null)
        {
            return;
        }

        if (target == null)
            return;

        m_Actor.SetActorStop(true);
        float movingSpeed = m_Actor.MoveToward(target);
        // A slam starts only when MoveToward returns at least 0.95 and the attack cooldown is
        // ready.
        if (movingSpeed >= 0.95f && m_Actor.IsAttackCoolDown())
        {
            //Play Attack Animation
            string preAttackAnimationName = Global.Animation_Attack_Prepare;
            string attackAnimationName = Global.Animation_Attack;
            string attackEndAnimationName = Global.Animation_Attack_End;
            m_currentAttackPrepareAnim = preAttackAnimationName;
            m_currentAttackAnim = attackAnimationName;
            m_currentAttackEndAnim = attackEndAnimationName;
            
            float attackSpeed = 1;
            GameObject targetObject = null;
			float[] parameters = new float[Global.CARE_PARAM_NUM];
			if (m_Actor.BuffCare(Buff.BuffCareEnum.ATTACK_SPEED, ref targetObject, ref parameters))
			{
				attackSpeed = parameters[0];
			}
			
			m_lockAI = true;
			ShowAttackEffect();
			AnimationManager.PlayAnimation(transform, preAttackAnimationName, attackSpeed);
			AnimationManager.PlayAnimation(transform, attackAnimationName, true, WrapMode.Loop, attackSpeed);
			AnimationManager.SetSpeed(transform, attackEndAnimationName, attackSpeed);
            // For example, a 1.0 s prepare at attackSpeed 2 gives damage at 0.5 s and the end
            // animation at 0.5 + 2.0 = 2.5 s.
            m_attackAnimTimer = AnimationManager.GetLength(transform, preAttackAnimationName) / attackSpeed + m_dummTime;
            m_doDamageTimer = AnimationManager.GetLength(transform, preAttackAnimationName) / attackSpeed;
            
            PostAttack();
            
            m_Actor.ActorState = Actor.State.Attack;
        }
    }
    
    private void DoDamage()
    {
    	var weapon = m_Actor.GetEquip(Actor.EquipEnum.Weapon) as Weapon;
        if (weapon == null)
        {
            return;
        }
        
		weapon.SetDamage(m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_POW));
		
		weapon.PrepareObjectsAttacked(null);
		
		weapon.SetAttackTime(0.001f);
		
		m_Actor.PlaySound(m_Actor.m_attackAudio);
		
		weapon.PlayEffect(null, 0f);
    }
    
    private void PlayAttackEndAnim()
    {
    	HideAttackEffect();
    	AnimationManager.PlayAnimation(transform, Global.Animation_Attack_End);
    	m_endAnimTimer = AnimationManager.GetRealLength(transform, Global.Animation_Attack_End);
    }
    
    public override UnityEngine.GameObject RefreshTarget()
    {
    	// The current target is kept while the network check reports no change is needed, or while
    	// a slam holds the lock.
    	if (!NetworkCheckEnemyNeedChangeTarget())
    	{
    		return m_target;
    	}
    	
    	if (!m_lockAI)
    	{
    		return base.RefreshTarget();
    	}
    	else
    	{
    		return m_target;
    	}
    }
    
	public override float DamageAdjust()
	{
		if (Attacker)
		{
			// The difference points from the attacker to this actor, so an angle of at least 90
			// degrees means the attacker is in front or to the side.
			Vector3 difference = m_Actor.LastPos - Attacker.transform.position;
			Vector3 forward = this.transform.forward;
			
			if (Vector3.Angle(difference, forward) >= 90)
			{
				if (m_defenceShield && m_defenceShield)
				{
					// Only one shield instance is created; later frontal hits reuse it.
					if (m_defenceShieldObject == null)
					{				
						m_defenceShieldObject = GameObject.Instantiate(m_defenceShield, m_Actor.LastPos, transform.rotation) as GameObject;
					}
				}
				
				// Frontal hits are multiplied by m_faceDamageProportion (0.25 by default), and all
				// other hits by 1.
				return m_faceDamageProportion;
			}
		}
		
		return 1.0f;
	}
}
