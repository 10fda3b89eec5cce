/*
 * Drives an enemy whose attack is a laser beam that sweeps toward its target. Start finds the
 * hidden template laser and the muzzle, and spawns an aura and two copies of m_userPrefab for the
 * beam's start and end effects. When the base state machine enters Attack, StartAttack clones the
 * template into m_laser at zero width. Each attack frame, UpdateLaser raycasts, sizes the beam to
 * the nearest wall or character and deals damage on an interval, while RotateTowards turns the
 * launcher at a capped rate. In Exhausted the beam narrows until it is hidden, then the state
 * moves to GetUp.
 */
using UnityEngine;

public class LaserLauncher : Launcher
{
	/// <summary>
	/// Degrees per second, since RotateTowards compares it with Vector3.Angle; the second value is
	/// how many seconds the Attack state lasts.
	/// </summary>
	public float m_attackRotateSpeed = 30;
	public float m_attackRotateTime = 12;

	public float m_laserDamageInterval = 1.0f;
	/// <summary>
	/// Counts down to zero; a hit may deal damage only at zero, after which it is reset to
	/// m_laserDamageInterval.
	/// </summary>
	protected float m_laserDamageTimer = 0;
	/// <summary>
	/// Time.time of the last raycast pass; raycasts run only when more than 0.1 s has passed since
	/// then.
	/// </summary>
	protected float m_laserDamageOptimize = 0;
	
	/// <summary>
	/// Growth rate of the beam's width; shrinking in LaserDisappear uses a twentieth of it.
	/// </summary>
	protected float m_laserAnimateSpeed = 100;
	protected float m_initLaserLength = 40;
	/// <summary>
	/// Ratio of the clone's local z scale to its world z scale, so a world hit distance can be
	/// turned into a local scale.
	/// </summary>
	protected float m_lossyToLocalLength = 0;
	
	protected GameObject m_laser;
	/// <summary>
	/// Full beam width, taken from the template's x scale when the clone is made.
	/// </summary>
	protected float m_laserWidth;
	public GameObject m_auraPrefab;
	protected GameObject m_aura;
	
	/// <summary>
	/// Template beam, kept inactive and only ever cloned.
	/// </summary>
	protected Transform TR_Laser = null;
	protected Transform m_projectileTrans = null;
	protected GameObject m_fireStartEffect = null;
	protected GameObject m_fireEndEffect = null;
	
	public override void Start()
	{
		base.Start();
		
		FindTransforms();
		
		if (m_auraPrefab)
		{
			m_aura = (GameObject)Instantiate(m_auraPrefab, m_Actor.LastPos, transform.rotation);
			// Parented so the aura follows the launcher.
			m_aura.transform.parent = transform;
		}
		
		if (m_userPrefab)
		{
			m_fireStartEffect = (GameObject)Instantiate(m_userPrefab, m_Actor.LastPos, Quaternion.identity);
			m_fireEndEffect = (GameObject)Instantiate(m_userPrefab, m_Actor.LastPos, Quaternion.identity);
			// Both effects stay hidden until CreateNewLaser shows them.
			m_fireStartEffect.SetActiveRecursively(false);
			m_fireEndEffect.SetActiveRecursively(false);
		}
	}
	
	protected virtual void FindTransforms()
	{
		// Both child paths must exist; the template is hidden at once so only clones are ever
		// seen.
		TR_Laser = transform.FindChild("child/Laser");
		TR_Laser.gameObject.SetActiveRecursively(false);
		
		m_projectileTrans = transform.FindChild("child/bone_body/projectile");
	}
	
	public override void StartAttack()
	{
		AnimationManager.PlayAnimation(transform, Global.Animation_Attack_Prepare);
		AnimationManager.PlayAnimation(transform, Global.Animation_Attack, true, WrapMode.ClampForever);
		
		// The base Launcher counts m_attackTimer down and enters Exhausted at zero, so with the
		// default of 12 the beam sweeps for 12 seconds.
		m_attackTimer = m_attackRotateTime;
		// Resetting to 0 makes the first attack update run a raycast pass.
		m_laserDamageOptimize = 0;
		
		CreateNewLaser(ref m_laser, ref m_fireStartEffect, ref m_fireEndEffect, 0, m_projectileTrans);
	}
	
	/// <summary>
	/// The template is cloned only while laser is null; later attacks reactivate the same clone
	/// with whatever width it was left at.
	/// </summary>
	protected void CreateNewLaser(ref GameObject laser, ref GameObject fireStartEffect, ref GameObject fireEndEffect, float angle, Transform projectileTransform)
	{
		Transform tr = TR_Laser;
		
		if (tr)
		{
			if (fireStartEffect)
			{
				fireStartEffect.SetActiveRecursively(true);
			}
			
			if (fireEndEffect)
			{
				fireEndEffect.SetActiveRecursively(true);
			}
			
			if (laser == null)
			{
				laser = (GameObject)Instantiate(tr.gameObject, tr.position, tr.rotation);
	
				// Sharing the template's parent keeps the clone in the same local space as the
				// template.
				laser.transform.parent = TR_Laser.parent;
		
				laser.transform.localScale = new Vector3(tr.localScale.x, tr.localScale.y, tr.localScale.z);
				laser.SetActiveRecursively(true);

				// Aims along the launcher's forward, turned by angle degrees about the y axis.
				laser.transform.rotation = Quaternion.LookRotation(transform.forward) * Quaternion.Euler(new Vector3(0, angle, 0));
				
				laser.transform.position = projectileTransform.position;
				
				Vector3 oldLocalScale = laser.transform.localScale;
				
				m_laserWidth = oldLocalScale.x;
				// Zero width makes the beam open up in UpdateLaser.
				laser.transform.localScale = new Vector3(0, oldLocalScale.y, oldLocalScale.z);

				// Example: a parent scale of 2 along z gives a ratio of 0.5.
				m_lossyToLocalLength = laser.transform.localScale.z/laser.transform.lossyScale.z;
			}
			else
			{
				laser.SetActiveRecursively(true);
			}
		}
	}
	
	public override void UpdateAttack()
	{
		UpdateLaser(ref m_laser, ref m_laserDamageTimer, ref m_laserDamageOptimize, ref m_fireStartEffect, ref m_fireEndEffect, 0, m_projectileTrans);
		RotateTowards();
	}
	
	/// <summary>
	/// Runs each attack frame; on frames without a raycast pass, len stays 0, so the beam's scale
	/// is left as it was.
	/// </summary>
	protected void UpdateLaser(ref GameObject laser, 
		ref float laserDamageTimer, 
		ref float laserDamageOptimize,
		ref GameObject fireStartEffect,
		ref GameObject fireEndEffect,
		float angle,
		Transform projectileTransform)
	{
		if (laser)
		{
			laserDamageTimer -= Time.deltaTime;
			if (laserDamageTimer <= 0)
			{
				laserDamageTimer = 0;
			}
			
			float len = 0;
			Vector3 end = Vector3.zero;
			
			float timeOffset = Time.time - laserDamageOptimize;
			if (timeOffset > 0.1f)
			{
				RaycastHit wallHit;
				if (Physics.Raycast(projectileTransform.position, laser.transform.forward, out wallHit,
					m_initLaserLength, 1 << LayerMask.NameToLayer(Global.Wall_Layer)))
				{
	    			len = wallHit.distance;
					end = wallHit.point;
				}
				
				// With no wall in reach, a fixed length of 50 is used and end stays zero.
				if (len == 0)
				{
					len = 50;
				}

				RaycastHit hit;
				// RaycastAll returns hits in no set order, so the loop keeps the nearest valid
				// character that is closer than the wall.
				RaycastHit[] hits = Physics.RaycastAll(projectileTransform.position, laser.transform.forward, 
					m_initLaserLength, 1 << LayerMask.NameToLayer(Global.Char_Layer));
				if (hits.Length > 0)
				{
					int idx = 0;
					int retIdx = 0;
					bool getHit = false;
					foreach (RaycastHit h in hits)
					{
						if (Global.IsValidObject(h.transform.gameObject) && h.distance < len)
						{
		    				len = h.distance;
							end = h.point;
							
							retIdx = idx;
							getHit = true;
						}
						idx++;
					}

					// Only the nearest character takes damage. With the default interval of 1.0, a
					// target is damaged at most once per second although raycasts run every 0.1 s.
					if (laserDamageTimer == 0 && getHit)
					{
						hit = hits[retIdx];
					
    					hit.transform.SendMessage("PlayHurtEffect", end);
    					hit.transform.SendMessage("SetAttacker", gameObject);
						hit.transform.SendMessage("OnApplyDamage", m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_POW));

						laserDamageTimer = m_laserDamageInterval;
					}
				}

				laserDamageOptimize = Time.time;
			}
			
			if (len != 0)
			{
				// Example: width 2, speed 100, deltaTime 0.02 gives 0 + 4, which is capped at 2,
				// so the beam opens in a single frame.
				float laserWidth = laser.transform.localScale.x + m_laserWidth * m_laserAnimateSpeed * Time.deltaTime;
				if (laserWidth < m_laserWidth)
				{
        			laser.transform.localScale = new Vector3(laserWidth, laser.transform.localScale.y, len*m_lossyToLocalLength/1000.0f);
				}
				else
				{
					laser.transform.localScale = new Vector3(m_laserWidth, laser.transform.localScale.y, len*m_lossyToLocalLength/1000.0f);
				}
			}

			// The beam follows the muzzle and the launcher's facing every frame, even when no
			// raycast ran.
			laser.transform.position = projectileTransform.position;
			laser.transform.rotation = Quaternion.LookRotation(transform.forward) * Quaternion.Euler(new Vector3(0, angle, 0));

			if (fireStartEffect)
			{
				fireStartEffect.transform.position = projectileTransform.position;
			}
			// A zero end means no hit point was found this frame, so the end effect stays where it
			// is.
			if (fireEndEffect && end != Vector3.zero)
			{
				fireEndEffect.transform.position = end;
			}
		}
	}
	
	/// <summary>
	/// Turns at most rotateAmount degrees per frame. Example: speed 30 and deltaTime 0.1 give 3°;
	/// with a 10° gap, Slerp moves 0.3 of the way. A gap of 0 takes the first branch, so
	/// rotateAmount / angle never divides by zero. m_target is read with no null check.
	/// </summary>
	protected virtual void RotateTowards()
	{
		float rotateAmount = m_attackRotateSpeed * Time.deltaTime;
		
		Vector3 targetDir = (m_target.transform.position - m_Actor.LastPos).normalized;
		float angle = Vector3.Angle(transform.forward, targetDir);
		
		Vector3 newDir;
		if (rotateAmount >= angle)
		{
			newDir = targetDir;
		}
		else
		{
			newDir = Vector3.Slerp(transform.forward, targetDir, rotateAmount / angle);
		}
		
		transform.rotation = Quaternion.LookRotation(newDir);
	}
	
	public override void EndAttack()
	{
		base.EndAttack();
		
		// Only the effects are hidden here; the beam shrinks in UpdateEndAttack.
		if (m_fireStartEffect)
		{
			m_fireStartEffect.SetActiveRecursively(false);
		}
		if (m_fireEndEffect)
		{
			m_fireEndEffect.SetActiveRecursively(false);
		}
	}

	public override void UpdateEndAttack()
	{
		LaserDisappear(ref m_laser);
		
		m_exhaustedTimer -= Time.deltaTime;
		if (m_exhaustedTimer <= 0)
		{
			m_exhaustedTimer = 0;
			LaserState = State.GetUp;
		}
	}
	
	protected void LaserDisappear(ref GameObject laser)
	{
		if (laser)
		{
			// Shrinks by five times m_laserWidth per second, so a full beam is gone in 0.2 s; once
			// the width would drop below zero the clone is deactivated and its scale left
			// unchanged.
			float laserWidth = laser.transform.localScale.x - m_laserWidth * m_laserAnimateSpeed/20 * Time.deltaTime;
			if (laserWidth < 0)
			{
				laser.SetActiveRecursively(false);
			}
			else
			{
				laser.transform.localScale = new Vector3(laserWidth, laser.transform.localScale.y,
					laser.transform.localScale.z);
			}
		}
	}

	public override void Die()
	{
		// The aura is destroyed before base.Die and the effects after it.
		Destroy(m_aura);
		
		base.Die();
		
		if (m_fireStartEffect)
		{
			Destroy(m_fireStartEffect);
		}
		if (m_fireEndEffect)
		{
			Destroy(m_fireEndEffect);
		}
	}
	
	public override void Destroy()
	{
		base.Destroy();
		
		// Also removes the beam clone, which Die leaves in place.
		Destroy(m_laser);
		if (m_fireStartEffect)
		{
			Destroy(m_fireStartEffect);
		}
		if (m_fireEndEffect)
		{
			Destroy(m_fireEndEffect);
		}
	}
}
