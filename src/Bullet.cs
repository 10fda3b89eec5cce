/*
 * Moves a projectile each unpaused frame in one of two modes. In free flight the velocity may be
 * steered toward a target and bent by gravity until the bullet touches the target, any opposing
 * unit or the ground, or runs out of time. In position mode it travels in a straight line to a
 * stored point, either as a mine that waits there or as a missile that first rises and hovers.
 * SetDirection or SetPosition decides the mode, and SetOwner and SetDamage supply the attacker and
 * the amount. Every hit goes through OnHit, which deals damage, plays effects and calls Finish to
 * reset the bullet and then hide it or destroy it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 子弹：发射者从对象池取出子弹，设置目标/方向/落点、伤害与拥有者后激活它。
/// 子弹每帧按 Time.deltaTime 飞行：给了方向的沿方向直飞（要求追踪时才转向目标），只给了目标的追踪目标；
/// 碰到目标（或飞行路上对方阵营的角色）时造成伤害、附加武器buff，然后回到对象池（隐藏）；不是从池里取出的子弹命中后销毁。
/// </summary>
public class Bullet : MonoBehaviour
{
	public float m_speed = 20.0f;			// 飞行速度
	public float m_turnRate = 5.0f;			// 追踪目标时的转向速率
	public float m_hitRadius = 0.5f;		// 命中判定半径
	public float m_lifeTime = 5.0f;			// 最长飞行时间（落点模式不限）
	public GameObject m_hitEffect;			// 命中特效
	public GameObject m_auraPrefab;			// 命中后留在地面的光环
	public bool isNeedFixRotation_1 = false;	// 发射时需要修正朝向

	[HideInInspector]
	public GameObject m_weaponSendBuff;		// 武器附带的buff
	[HideInInspector]
	public GameObject m_weaponSendBuff2;	// 武器零件附带的buff

	protected GameObject m_owner;
	protected GameObject m_target;
	protected float m_damage;
	protected Vector3 m_velocity = Vector3.zero;
	protected Vector3 m_gravity = Vector3.zero;
	protected bool m_track;				// 追踪目标

	// 落点模式（地雷、导弹）
	protected bool m_usePosition;
	protected Vector3 m_targetPosition;
	protected int m_targetLayer;
	protected bool m_isMissile;				// 导弹：升空、悬停后落到落点爆炸
	protected float m_riseTime;
	protected float m_suspendTime;
	protected bool m_arrived;

	protected float m_timer;
	private bool m_pooled;

	public void SetOwner(GameObject owner)
	{
		m_owner = owner;
	}

	public void SetTarget(GameObject target)
	{
		m_target = target;
	}

	public void SetDamage(float damage)
	{
		m_damage = damage;
	}

	public void SetDirection(Vector3 dir, GameObject target)
	{
		SetDirection(dir, target, false);
	}

	public void SetDirection(Vector3 dir, GameObject target, bool track)
	{
		SetDirection(dir, target, track, Vector3.zero);
	}

	public void SetDirection(Vector3 dir, GameObject target, bool track, Vector3 gravity)
	{
		m_target = target;
		// Velocity is dir times m_speed, so dir must be unit length for the bullet to fly at
		// m_speed. A zero dir leaves the velocity at zero, and UpdateFly treats that as an order
		// to home on the target.
		m_velocity = dir * m_speed;
		m_track = track;
		m_gravity = gravity;
	}

	// 地雷：飞到落点后等待对方阵营的角色靠近
	public void SetPosition(Vector3 pos, int layer)
	{
		m_usePosition = true;
		m_targetPosition = pos;
		m_targetLayer = layer;
		m_isMissile = false;
	}

	// 导弹：升空 riseTime 秒，悬停 suspendTime 秒，再落到落点
	public void SetPosition(Vector3 pos, int layer, float riseTime, float suspendTime)
	{
		// The two-argument overload runs first and clears m_isMissile, so the flag has to be set
		// after it.
		SetPosition(pos, layer);
		m_isMissile = true;
		m_riseTime = riseTime;
		m_suspendTime = suspendTime;
	}

	/// <summary>
	/// Any disable, including the pool hiding the bullet, marks it as pooled. From then on Finish
	/// hides it instead of destroying it.
	/// </summary>
	void OnDisable()
	{
		// 对象池里的子弹在取出前是隐藏的
		m_pooled = true;
	}

	void Update()
	{
		if (LevelInfo.GAME_PAUSE)
		{
			return;
		}

		// Only free flight is cut off by m_lifeTime; position-mode bullets keep running until they
		// hit.
		float dt = Time.deltaTime;
		m_timer += dt;
		if (m_usePosition)
		{
			UpdatePosition(dt);
		}
		else if (m_timer > m_lifeTime)
		{
			Finish();
		}
		else
		{
			UpdateFly(dt);
		}
	}

	void UpdateFly(float dt)
	{
		Actor targetActor = m_target ? m_target.GetComponent<Actor>() : null;
		// A target that has been deactivated or whose Actor is dead is dropped, and the bullet
		// keeps flying straight on its current velocity.
		if (m_target && (!m_target.active || (targetActor && targetActor.IsDead())))
		{
			m_target = null;
		}

		// Homing runs when tracking was asked for or when no direction was given, and it sets
		// m_track so it keeps homing later. From zero velocity the bullet points straight at the
		// target. Otherwise Slerp turns part of the way: with m_turnRate 5 and dt 0.02 it blends
		// 10% toward the wanted velocity.
		if (m_target && (m_track || m_velocity == Vector3.zero))
		{
			m_track = true;
			Vector3 want = (TargetCenter(m_target) - transform.position).normalized * m_speed;
			m_velocity = (m_velocity == Vector3.zero) ? want : Vector3.Slerp(m_velocity, want, Mathf.Min(1.0f, m_turnRate * dt));
		}

		// Gravity is added to the velocity before the move, one simple step per frame.
		m_velocity += m_gravity * dt;
		transform.position += m_velocity * dt;

		Vector3 pos = transform.position;
		// Squared distances avoid a square root. The distance is taken to the nearest point of the
		// target's collider bounds, so a large target is hit at its surface and not at its centre.
		if (m_target && (Global.GetClosestPoint(pos, m_target) - pos).sqrMagnitude <= m_hitRadius * m_hitRadius)
		{
			OnHit(m_target);
			return;
		}

		// Any opposing unit inside m_hitRadius also stops the bullet, and only the first one found
		// takes direct damage.
		List<GameObject> victims = GetVictims(pos, m_hitRadius, VictimLayer());
		if (victims.Count > 0)
		{
			OnHit(victims[0]);
			return;
		}

		// 落到地面
		if (m_gravity != Vector3.zero && pos.y <= Global.BackGroundY)
		{
			// Only bullets with gravity can land. The landing counts as a hit with no victim, so
			// everything within m_hitRadius takes damage.
			OnHit(null);
		}
	}

	void UpdatePosition(float dt)
	{
		// Missile phases: for riseTime it climbs at m_speed, then it hangs still until riseTime
		// plus suspendTime. For example, with rise 1 s and suspend 0.5 s it climbs for the first
		// second, hovers until 1.5 s, and then heads for the point.
		if (m_isMissile && m_timer < m_riseTime + m_suspendTime)
		{
			if (m_timer < m_riseTime)
			{
				transform.position += Vector3.up * m_speed * dt;
			}
			return;
		}

		if (!m_arrived)
		{
			Vector3 offset = m_targetPosition - transform.position;
			float step = m_speed * dt;
			// If this frame's step would reach or pass the point, the bullet snaps onto it exactly
			// instead of overshooting.
			if (offset.sqrMagnitude > step * step)
			{
				transform.position += offset.normalized * step;
				return;
			}
			transform.position = m_targetPosition;
			m_arrived = true;
		}

		// A missile explodes as soon as it arrives. A mine stays on the point and checks every
		// frame for a unit on m_targetLayer.
		if (m_isMissile)
		{
			OnHit(null);
			return;
		}

		List<GameObject> victims = GetVictims(transform.position, m_hitRadius, m_targetLayer);
		if (victims.Count > 0)
		{
			OnHit(victims[0]);
		}
	}

	/// <summary>
	/// 命中：victim 为空时对命中点范围内的对方角色造成伤害
	/// </summary>
	protected virtual void OnHit(GameObject victim)
	{
		if (victim)
		{
			ApplyDamage(victim, m_damage);
		}
		else
		{
			// With no direct victim, every object on the opposing layer within m_hitRadius takes
			// the full damage.
			foreach (GameObject go in GetVictims(transform.position, m_hitRadius, VictimLayer()))
			{
				ApplyDamage(go, m_damage);
			}
		}
		PlayHitEffect();
		Finish();
	}

	protected void ApplyDamage(GameObject target, float damage)
	{
		// The owner is refreshed first so that a dead owner is reported as null. The hurt effect
		// and the attacker are sent before the damage message, and then both weapon buffs are
		// passed on.
		m_owner = LivingOwner(m_owner);
		target.SendMessage("PlayHurtEffect", TargetCenter(target));
		target.SendMessage("SetAttacker", m_owner);
		target.SendMessage("OnApplyDamage", damage);

		Buff.AddBuffViaWeapon(m_weaponSendBuff, m_owner, target);
		Buff.AddBuffViaWeapon(m_weaponSendBuff2, m_owner, target);
	}

	// 死去的拥有者：单机时已销毁；联网时物体还留一秒等 NetworkDestroy，武器已先销毁，也当它已不在
	public static GameObject LivingOwner(GameObject owner)
	{
		// An owner whose Actor has no equipped weapon counts as gone. Objects without an Actor are
		// returned unchanged.
		Actor actor = owner ? owner.GetComponent<Actor>() : null;
		return (actor && !actor.GetEquipObject(Actor.EquipEnum.Weapon)) ? null : owner;
	}

	protected List<GameObject> GetVictims(Vector3 pos, float radius, int layer)
	{
		// With no active level there is no overlap query, so the result is an empty list and
		// nothing is hit.
		if (LevelInfo.Active == null)
		{
			return new List<GameObject>();
		}
		return LevelInfo.Active.OverlapSphere(pos, radius, layer);
	}

	// 子弹打对方阵营：拥有者是主角就打怪物，否则打主角
	protected int VictimLayer()
	{
		// Position mode uses the layer given to SetPosition. Otherwise an enemy-owned bullet hits
		// the character layer and any other owner hits the enemy layer. With no owner the target's
		// tag decides, and with neither the enemy layer is used.
		if (m_usePosition)
		{
			return m_targetLayer;
		}

		string victimTag = Global.ENEMY_TAG;
		if (m_owner)
		{
			victimTag = (m_owner.tag == Global.ENEMY_TAG) ? Global.CHARACTER_TAG : Global.ENEMY_TAG;
		}
		else if (m_target)
		{
			victimTag = m_target.tag;
		}
		return LayerMask.NameToLayer(victimTag == Global.CHARACTER_TAG ? Global.Char_Layer : Global.Enemy_Layer);
	}

	protected Vector3 TargetCenter(GameObject target)
	{
		// The centre of the collider bounds is used instead of the pivot, so homing and hurt
		// effects aim at the middle of the body.
		return target.collider ? target.collider.bounds.center : target.transform.position;
	}

	protected void PlayHitEffect()
	{
		if (m_hitEffect)
		{
			Instantiate(m_hitEffect, transform.position, Quaternion.identity);
		}
		if (m_auraPrefab)
		{
			Vector3 pos = transform.position;
			// The aura is placed at a fixed height of 0.1, just above BackGroundY, whatever the
			// height of the impact.
			pos.y = 0.1f;
			GameObject auraObject = (GameObject)Instantiate(m_auraPrefab, pos, Quaternion.identity);
			Aura aura = auraObject.GetComponent<Aura>();
			if (aura)
			{
				// The aura takes the bullet's owner, so its buffs go to the same opposing side.
				aura.Owner = m_owner;
			}
		}
	}

	// 回到对象池
	protected void Finish()
	{
		// All flight and mode state is cleared so that a reused bullet starts fresh. m_owner,
		// m_damage and the weapon buffs are not touched here and keep their values until they are
		// set again.
		m_target = null;
		m_velocity = Vector3.zero;
		m_gravity = Vector3.zero;
		m_track = false;
		m_usePosition = false;
		m_arrived = false;
		m_timer = 0;

		// A bullet that has never been disabled is destroyed instead of being returned to the
		// pool.
		if (m_pooled)
		{
			gameObject.SetActiveRecursively(false);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
