/*
 * Drives an attack with two mirrored lasers plus a pooled bullet volley, layered on the
 * LaserLauncher state flow. StartAttack spawns both lasers at ±half the max angle and arms the
 * shot timer. UpdateAttack then steers both lasers each frame, either sweeping between the min and
 * max spread or holding the max spread, and fires one bullet per shot-interval cycle. EndAttack
 * and UpdateEndAttack hide the effects, fade the lasers and count down to the GetUp state. Die and
 * Destroy release the right-side effects, and Destroy also releases the pool, alongside the base
 * class's own cleanup.
 */
using UnityEngine;

public class DoubleLaserLauncher : LaserLauncher
{
		/// <summary>
		/// Rotate sweeps the laser spread and turns the launcher, while Static keeps the full
		/// spread and aims each bullet at the target from the nearest shell.
		/// </summary>
		public  enum AttackPattern
		{
				Rotate = 0,
				Static = 1,
		}

		public AttackPattern m_attackPattern;

		/// <summary>
		/// Full spread in degrees between the two lasers; each laser sits at half this value on its
		/// own side.
		/// </summary>
		public float m_laserMaxAngle = 90;
		public float m_laserMinAngle = 30;
		public float m_shootInterval = 0.5f;

		public GameObject m_bulletPrefab;

		/// <summary>
		/// Fixed set of 15 reused bullet objects, searched round-robin starting from
		/// m_BulletCacheIndex.
		/// </summary>
		private GameObject[] m_BulletPool;
		private int m_BulletCacheIndex = 0;

		/// <summary>
		/// Four muzzle points: Shell1 is the forward shot, and Shell2 to Shell4 serve the right,
		/// back and remaining sectors in Static mode.
		/// </summary>
		private Transform[] m_bulletTrans = new Transform[4];
		public float m_bulletDamageRatio = 1;
		private float m_shootTimer;

		/// <summary>
		/// Right-hand copies of the base laser fields, so the second laser keeps its own effects
		/// and damage timers.
		/// </summary>
		protected GameObject m_laserRight;
		protected GameObject m_fireStartEffectRight;
		protected GameObject m_fireEndEffectRight;
		protected float m_laserDamageTimerRight = 0;
		protected float m_laserDamageOptimizeRight = 0;
		protected Transform m_projectileTransRight;

		public override void Start ()
		{
				base.Start ();

				// The right-side start and end effects are built from m_userPrefab and hidden
				// until a laser uses them; without the prefab they stay null and later null checks
				// skip them.
				if (m_userPrefab) {
						m_fireStartEffectRight = (GameObject)Instantiate (m_userPrefab, m_Actor.LastPos, Quaternion.identity);
						m_fireStartEffectRight.SetActiveRecursively (false);

						m_fireEndEffectRight = (GameObject)Instantiate (m_userPrefab, m_Actor.LastPos, Quaternion.identity);
						m_fireEndEffectRight.SetActiveRecursively (false);
				}

				InitBulletPool ();
		}

		protected override void FindTransforms ()
		{
				TR_Laser = transform.FindChild ("child/Laser");
				TR_Laser.gameObject.SetActiveRecursively (false);
				m_projectileTrans = transform.FindChild ("child/Dummy001/Dummy005/projectile3");
				m_projectileTransRight = transform.FindChild ("child/Dummy001/Dummy009/projectile2");

				m_bulletTrans [0] = transform.FindChild ("child/Dummy001/Shell1");
				m_bulletTrans [1] = transform.FindChild ("child/Dummy001/Shell2");
				m_bulletTrans [2] = transform.FindChild ("child/Dummy001/Shell3");
				m_bulletTrans [3] = transform.FindChild ("child/Dummy001/Shell4");
		}

		void InitBulletPool ()
		{
				// The array is always created, so GetBullet can loop over it safely even when no
				// prefab is set; in that case every slot is null and GetBullet returns null.
				m_BulletPool = new GameObject[15];
				if (m_bulletPrefab) {
						for (int i = 0; i < m_BulletPool.Length; i++) {
								m_BulletPool [i] = (GameObject)Instantiate (m_bulletPrefab);
								m_BulletPool [i].SetActiveRecursively (false);
						}
						m_BulletCacheIndex = 0;
				}
		}

		GameObject GetBullet ()
		{
				// Checks each slot at most once, advancing the cache index even past busy slots so
				// the next call resumes there. For example, with index 14 and slot 14 active, the
				// search moves on to slot 0. It returns null when every bullet is active.
				for (int i = 0; i < m_BulletPool.Length; i++) {
						GameObject go = m_BulletPool [m_BulletCacheIndex];
						m_BulletCacheIndex = (m_BulletCacheIndex + 1) % m_BulletPool.Length;
						if (go && !go.active) {
								return go;
						}
				}

				return null;
		}

		public override void StartAttack ()
		{
				AnimationManager.PlayAnimation (transform, Global.Animation_Attack_Prepare);
				AnimationManager.PlayAnimation (transform, Global.Animation_Attack, true, WrapMode.Loop);

				m_attackTimer = m_attackRotateTime;
				m_laserDamageOptimize = 0;

				// The left laser starts at the negative half angle and the right at the positive,
				// so with a max of 90 they open at -45 and 45.
				CreateNewLaser (ref m_laser, ref m_fireStartEffect, ref m_fireEndEffect, -m_laserMaxAngle / 2, m_projectileTrans);
				CreateNewLaser (ref m_laserRight, ref m_fireStartEffectRight, ref m_fireEndEffectRight, m_laserMaxAngle / 2, m_projectileTransRight);

				// Setting the timer equal to the interval makes the first UpdateAttack fire
				// immediately.
				m_shootTimer = m_shootInterval;
		}

		public override void UpdateAttack ()
		{
				float angle = m_laserMaxAngle / 2;

				if (m_attackPattern == AttackPattern.Rotate) {
						// Interpolates the half angle by the attack timer. For example, with max
						// 90 and min 30 it is 15 + 30 * timer / rotateTime: 45 at the starting
						// value of m_attackRotateTime and 15 when the timer reaches 0.
						angle = m_laserMinAngle / 2 + (m_laserMaxAngle - m_laserMinAngle) / 2 * m_attackTimer / m_attackRotateTime;
				}

				UpdateLaser (ref m_laser, ref m_laserDamageTimer, ref m_laserDamageOptimize, ref m_fireStartEffect, ref m_fireEndEffect, -angle, m_projectileTrans);
				UpdateLaser (ref m_laserRight, ref m_laserDamageTimerRight, ref m_laserDamageOptimizeRight, ref m_fireStartEffectRight, ref m_fireEndEffectRight, angle, m_projectileTransRight);

				// A shot fires only on frames where the timer holds exactly the interval, which is
				// its value after StartAttack and after each reset below, so each cycle produces
				// at most one bullet.
				if (m_shootTimer == m_shootInterval) {
						if (m_attackPattern == AttackPattern.Rotate) {
								SendBullet (m_bulletPrefab, m_bulletTrans [0].position, transform.forward);
						} else if (m_attackPattern == AttackPattern.Static) {
								Vector3 targetPos = m_target.transform.position;
								Vector3 AimDirect = targetPos - m_Actor.LastPos;
								Transform shootPos;
								// Picks the muzzle by the angle from the launcher to the target.
								// Within 45° of forward it uses Shell1, of right Shell2, of back
								// Shell3, and anything else falls to Shell4.
								if (Vector3.Angle (AimDirect, transform.forward) <= 45) {
										shootPos = m_bulletTrans [0];
								} else if (Vector3.Angle (AimDirect, transform.right) <= 45) {
										shootPos = m_bulletTrans [1];
								} else if (Vector3.Angle (AimDirect, -transform.forward) <= 45) {
										shootPos = m_bulletTrans [2];
								} else {
										shootPos = m_bulletTrans [3];
								}

								Vector3 direction = targetPos - shootPos.position;
								// Flattening Y keeps the bullet travelling level even when the
								// target is higher or lower than the shell.
								direction.y = 0;
								SendBullet (m_bulletPrefab, shootPos.position, direction.normalized);
						}
				}

				m_shootTimer -= Time.deltaTime;
				// The reset happens after the decrement, so the next frame sees the exact interval
				// value and fires.
				if (m_shootTimer <= 0) {
						m_shootTimer = m_shootInterval;
				}

				if (m_attackPattern == AttackPattern.Rotate) {
						RotateTowards ();
				}
		}

		void SendBullet (GameObject bulletPrefab, Vector3 pos, Vector3 direction)
		{
				if (bulletPrefab) {
						GameObject bullet = GetBullet ();
						if (!bullet) {
								return;
						}
						bullet.transform.position = pos;
						// After facing the travel direction, the bullet is given an extra 270°
						// turn about its X axis.
						bullet.transform.rotation = Quaternion.LookRotation (direction) * Quaternion.Euler (270, 0, 0);

						Bullet bulletScript = bullet.GetComponent<Bullet> ();
						bulletScript.SetTarget (m_target);
						bulletScript.SetDirection (direction, m_target, false);
						// Damage is the actor's ATTACK_POW scaled by m_bulletDamageRatio, so with
						// 1 each bullet deals the plain attack power.
						bulletScript.SetDamage (m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_POW) * m_bulletDamageRatio);
						bulletScript.SetOwner (gameObject);
				bulletScript.m_weaponSendBuff = m_buffPrefabViaWeapon;

						// The bullet is activated last, so it already has its position, target and
						// damage when it turns on.
						bullet.SetActiveRecursively (true);
				}
		}

		public override void EndAttack ()
		{
				base.EndAttack ();

				if (m_fireStartEffect) {
						m_fireStartEffect.SetActiveRecursively (false);
				}

				if (m_fireStartEffectRight) {
						m_fireStartEffectRight.SetActiveRecursively (false);
				}

				if (m_fireEndEffect) {
						m_fireEndEffect.SetActiveRecursively (false);
				}

				if (m_fireEndEffectRight) {
						m_fireEndEffectRight.SetActiveRecursively (false);
				}
		}

		public override void UpdateEndAttack ()
		{
				// Fades both lasers each frame while the exhaustion countdown runs. At zero the
				// timer is clamped and the launcher moves to GetUp.
				LaserDisappear (ref m_laser);
				LaserDisappear (ref m_laserRight);

				m_exhaustedTimer -= Time.deltaTime;
				if (m_exhaustedTimer <= 0) {
						m_exhaustedTimer = 0;
						LaserState = State.GetUp;
				}
		}

		public override void Die ()
		{
				Destroy (m_aura);
				base.Die ();

				if (m_fireStartEffect) {
						Destroy (m_fireStartEffect);
				}

				if (m_fireStartEffectRight) {
						Destroy (m_fireStartEffectRight);
				}

				if (m_fireEndEffect) {
						Destroy (m_fireEndEffect);
				}

				if (m_fireEndEffectRight) {
						Destroy (m_fireEndEffectRight);
				}
	
		}

		public override void Destroy ()
		{
				base.Destroy ();

				// Unlike Die, Destroy also removes both laser objects and the bullet pool.
				Destroy (m_laser);
				Destroy (m_laserRight);

				if (m_fireStartEffect) {
						Destroy (m_fireStartEffect);
				}

				if (m_fireStartEffectRight) {
						Destroy (m_fireStartEffectRight);
				}

				if (m_fireEndEffect) {
						Destroy (m_fireEndEffect);
				}

				if (m_fireEndEffectRight) {
						Destroy (m_fireEndEffectRight);
				}

				DestroyBulletPool ();
		}

		void DestroyBulletPool ()
		{
				if (m_BulletPool != null) {
						for (int i = 0; i < m_BulletPool.Length; i++) {
								// Destroys only pooled bullets that are currently inactive.
								if (m_BulletPool [i] && !m_BulletPool [i].active) {
										Destroy (m_BulletPool [i]);
								}
						}
				}
		}
}
