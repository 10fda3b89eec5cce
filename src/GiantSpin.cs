/*
 * Drives a giant enemy's AI: it walks toward a target, spins through it while dealing area damage
 * on a timer, and then, depending on m_giantType, becomes exhausted or slams the ground. The
 * Spin_Charge_Slam type then follows each slam with shooting spins that fire pooled bullets from
 * both hands. Every state change goes through ChangeState, which applies it locally when offline,
 * or on the server applies it and sends an RPC to the other peers. ChangeStateSub does the setup
 * for each state, and AiUpdate counts down the shared timers each tick and picks the next state.
 * DamageAdjust scales incoming damage by type, state and facing. Start must run before AiUpdate
 * because it caches the base move speed and builds the bullet pool.
 */
using UnityEngine;
using System.Collections.Generic;
public class GiantSpin : Giant
{
	public enum Type
	{
		Spin,
		Charge_Slam,
		Spin_Charge_Slam,
	}
	/// <summary>
	/// Picks the sequence AiUpdate follows when a spin ends. Spin goes to Exhausted and Charge_Slam
	/// goes to Slam. Spin_Charge_Slam goes to Slam after a plain spin and to Exhausted after a
	/// shooting spin.
	/// </summary>
	public GiantSpin.Type m_giantType = GiantSpin.Type.Spin;
	#region perperity
	public float m_spinMoveSpeed = 2f;
	public float m_spinRadius = 2f;
	public float m_spinDamageInterval = 0.5f;
	/// <summary>
	/// Zero means a damage sweep may run this tick. After a sweep that hits something, it is set to
	/// m_spinDamageInterval and counts back down to zero.
	/// </summary>
	private float m_spinDamageTimer = 0f;
	/// <summary>
	/// Cached in Start because the Spin and SpinShoot states overwrite the actor's MoveSpeed. Move,
	/// Exhausted and Slam restore it.
	/// </summary>
	private float m_baseMoveSpeed = 0f;

	public int m_maxSpinTime = 3;
	/// <summary>
	/// Spin passes left in the current sequence. Each prepare state decrements it, and the sequence
	/// ends when a pass finishes with it at 0. For the Spin type with m_maxSpinTime 3, it starts at
	/// 1 + Random.Range(0,3), so 1 to 3 passes.
	/// </summary>
	private int m_spinTime = 0;
	public float m_timeOfEachSpin = 3f;
	/// <summary>
	/// Counts down the current pass. Entering Spin or SpinShoot resets it to m_timeOfEachSpin.
	/// </summary>
	private float m_spinTimer = 0f;

	public float m_exhaustedTime = 4f;
	private float m_exhaustedTimer = 0f;
	private string Animation_Exhausted = "stun";

	[HideInInspector]
	public string Animation_Walk= Global.Animation_Walk;
	public string Animation_Idle = Global.Animation_Idle;
	public GameObject m_bulletPrefab;
	/// <summary>
	/// Holds the 15 instances built by InitBulletPool. m_BulletCacheIndex is the round-robin cursor
	/// that GetBullet resumes from.
	/// </summary>
	private GameObject[] m_BulletPool;
	private int m_BulletCacheIndex = 0;
	public float m_shootInterval = 1f;
	private float m_shootTimer = 0f;
	/// <summary>
	/// Hand transforms used as muzzles. m_currentProjectile alternates the shots between them: 0,
	/// 1, 0, and so on.
	/// </summary>
	private List<Transform> m_projectileTrans = new List<Transform>();
	private int m_currentProjectile = 0;
	public enum State
	{
		Idle =0,
		Move = 1,
		SpinPrepare = 2,
		Spin = 3,
		Exhausted = 4,
		Slam = 5,
		SpinShootPrepare=6,
		SpinShoot,
	}
	private State m_state = State.Idle;
	/// <summary>
	/// Countdown for SpinPrepare and SpinShootPrepare, set to the real length of the prepare clip.
	/// </summary>
	private float timer = 0f;

	
	
	private string Animation_Slam_Prepare = "attack_prepare_1";
	private string Animation_Slam = "attack_1";
	private string Animation_Slam_End = "attack_end_1";
	private string Animation_Spin_Shoot_Prepare = "attack_prepare_2";
	private string Animation_Spin_Shoot = "attack_2";
	private string Animation_Spin_Shoot_End = "attack_end_2";
	public float m_slamRadius = 2f;
	public float m_slamDummTime = 2f;
	/// <summary>
	/// Set to the slam-prepare clip length plus m_slamDummTime. The impact happens when it falls to
	/// m_slamDummTime, and the end clip plays when it reaches 0. With a 1.2 s clip and
	/// m_slamDummTime 2, it starts at 3.2, hits at 1.2 s and ends at 3.2 s.
	/// </summary>
	private float m_slamTimer = 0f;
	
	/// <summary>
	/// Indexed by casting WalkState to int, so the order must match Left_Move (0), Left_Idle (1),
	/// Right_Move (2), Right_Idle (3). Idle (-1) is never used as an index.
	/// </summary>
	private string[] Animation_Slow_Walk = new string[4]{"walk_move","walk_idle1","walk_move1","walk_idle"};
	public enum WalkState
	{
		Idle=-1,
		Left_Move,
		Left_Idle,
		Right_Move,
		Right_Idle,
	}
	
	private WalkState m_walkState = WalkState.Idle;
	private GameObject m_effect;
	private Transform m_weaponTransform;

	public float m_walkIdleTime = 0.5f;
	/// <summary>
	/// Counts down the current walk step. Move steps use their clip length and idle steps use
	/// m_walkIdleTime.
	/// </summary>
	private float m_walkTimer = 0f;
	/// <summary>
	/// Remembers that the previous tick was under DIZZY, so the first tick after it wears off
	/// resets the state to Idle.
	/// </summary>
	private bool lastDizzy = false;
	#endregion

	#region UnityFunction

	/// <summary>
	/// Multiplier that DamageAdjust returns while a Spin or Spin_Charge_Slam giant is Exhausted.
	/// </summary>
	public float m_exhaustedDamageProportion = 2f;
	/// <summary>
	/// Caches the base speed before any state changes it. The hand transforms and the pool are only
	/// created for Spin_Charge_Slam with a bullet prefab, so other types leave m_projectileTrans
	/// empty and the shooting branch of AiUpdate fires nothing.
	/// </summary>
	public override void Start ()
	{
		base.Start ();
		m_baseMoveSpeed = m_Actor.MoveSpeed;
		if(m_giantType == GiantSpin.Type.Spin_Charge_Slam )
		{
			if(m_bulletPrefab ){
			
				Transform leftHandTrans = Global.GetTransform(transform,"Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand");
				Transform rightHandTrans = Global.GetTransform(transform,"Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand");
				m_projectileTrans.Add(leftHandTrans);
				m_projectileTrans.Add(rightHandTrans);
				m_currentProjectile = 0;
				InitBulletPool();
			}
		}


	}
	
	#endregion

	#region logic
	/// <summary>
	/// Offline, the change applies locally. On the server it applies and is sent to the others. A
	/// networked client changes state only through RPC_ChangeState.
	/// </summary>
	void ChangeState(State state)
	{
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
	public void CallChangeState(int state)
	{
		if(networkView)
			networkView.RPC("RPC_ChangeState",RPCMode.Others,state);
	}
	[RPC]
	protected void RPC_ChangeState(int state)
	{
		ChangeStateSub((State)state);
	}
	/// <summary>
	/// Returns early on the same state, so re-entering a state never restarts its timers. Leaving
	/// Spin or SpinShoot hides the effect shown by the prepare states. m_state is assigned after
	/// the switch so the Exhausted case can still read the previous state.
	/// </summary>
	void ChangeStateSub(State state)
	{
		if(m_state == state)
			return;
		if(m_state == State.Spin || m_state == State.SpinShoot)
		{
			HideAttackEffect();
		}
		switch(state)
		{
		case State.Move:
			// Gets a fresh target and restores the normal walk and idle clip names and the base
			// speed that the spin states replaced.
			m_target = InitTarget(null);
			if(m_giantType == GiantSpin.Type.Spin || m_giantType == GiantSpin.Type.Spin_Charge_Slam)
			{
				ChangeWalkState(WalkState.Idle);
			}
			Animation_Walk = Global.Animation_Walk;
			Animation_Idle = Global.Animation_Idle;
			m_Actor.MoveSpeed = m_baseMoveSpeed;
			m_Actor.SetActorStop(false);
			break;
		case State.SpinPrepare:
			ShowAttackEffect();
			m_Actor.SetActorStop(true);
			// m_target and its collider must be non-null here. The charge destination is fixed
			// now, as the collider point closest to the current position.
			transform.LookAt(m_target.transform.position);
			m_spinTime --;
			AnimationManager.PlayAnimation(transform,Global.Animation_Attack_Prepare);
			timer = AnimationManager.GetRealLength(transform,Global.Animation_Attack_Prepare);
			m_Actor.TargetMovePosition = m_target.collider.ClosestPointOnBounds(m_Actor.LastPos);
			break;
		case State.Spin:
			m_Actor.SetActorStop(false);
			// Paths to the destination fixed in SpinPrepare. The walk and idle names are set to
			// the attack loop so the actor's movement animation stays the spin.
			AstarPath.CalculatePaths(m_Actor.GetSeeker(), m_Actor.LastPos, m_Actor.TargetMovePosition);
			Animation_Walk = Global.Animation_Attack;
			Animation_Idle = Global.Animation_Attack;
			m_spinTimer = m_timeOfEachSpin;
			AnimationManager.PlayAnimation(transform,Global.Animation_Attack,WrapMode.Loop);
			m_Actor.MoveSpeed = m_spinMoveSpeed;
			break;
		case State.Exhausted:
			transform.LookAt(m_target.transform.position);
			m_Actor.SetActorStop(true);
			m_Actor.MoveSpeed = m_baseMoveSpeed;
			m_exhaustedTimer = m_exhaustedTime;
			// m_state still holds the state being left, which selects the matching end clip.
			if(m_state == State.Spin)
			{
				AnimationManager.PlayAnimation(transform,Global.Animation_Attack_End);
			}
			else if(m_state == State.SpinShoot)
			{
				AnimationManager.PlayAnimation(transform,Animation_Spin_Shoot_End);
			}
			AnimationManager.PlayAnimation(transform,Animation_Exhausted,true,WrapMode.Loop);
			break;
		case State.Slam:
			transform.LookAt(m_Actor.TargetMovePosition);
			m_Actor.SetActorStop(true);
			m_Actor.MoveSpeed = m_baseMoveSpeed;
			m_slamTimer = AnimationManager.GetRealLength(transform,Animation_Slam_Prepare ) + m_slamDummTime;
			m_lockAI = true;
			AnimationManager.PlayAnimation(transform,Animation_Slam_Prepare);
			AnimationManager.PlayAnimation(transform,Animation_Slam,true,WrapMode.Loop);
			break;
		case State.SpinShootPrepare:
			ShowAttackEffect();
			m_Actor.SetActorStop(true);
			transform.LookAt(m_target.transform.position);
			m_spinTime --;
			AnimationManager.PlayAnimation(transform,Animation_Spin_Shoot_Prepare);
			timer = AnimationManager.GetRealLength(transform,Animation_Spin_Shoot_Prepare);
			m_Actor.TargetMovePosition = m_target.collider.ClosestPointOnBounds(m_Actor.LastPos);
			break;
		case State.SpinShoot:
			m_Actor.SetActorStop(false);
			AstarPath.CalculatePaths(m_Actor.GetSeeker(), m_Actor.LastPos, m_Actor.TargetMovePosition);
			Animation_Walk = Animation_Spin_Shoot;
			Animation_Idle = Animation_Spin_Shoot;
			m_spinTimer = m_timeOfEachSpin;
			// Reset so the first shot comes one full interval after shooting starts.
			m_shootTimer = m_shootInterval;
			AnimationManager.PlayAnimation(transform,Animation_Spin_Shoot,WrapMode.Loop);
			m_Actor.MoveSpeed = m_spinMoveSpeed;
			break;
		}
		m_state = state;
	}
	/// <summary>
	/// For spin types in Move, this is true if any of the four slow-walk clips is playing.
	/// Otherwise it checks Animation_Walk, which during Spin or SpinShoot holds the attack clip
	/// name.
	/// </summary>
	public bool IsPlayingWalkAnim()
	{
		Animation anim = AnimationManager.GetBaseAnim(  transform);
		if(m_giantType == GiantSpin.Type.Spin || m_giantType == GiantSpin.Type.Spin_Charge_Slam)
		{
			if(m_state == State.Move)
			{
				foreach(string a in Animation_Slow_Walk)
				{
					if(anim.IsPlaying(a))
						return true;
				}
			}
			else
			{
				return anim.IsPlaying(Animation_Walk);
			}
		}
		else if(m_giantType == GiantSpin.Type.Charge_Slam)
		{
			return anim.IsPlaying(Animation_Walk);
		}
		return false;
	}
	/// <summary>
	/// Does nothing for the current state. Move steps play once and are timed by their clip length,
	/// idle steps loop for m_walkIdleTime, and Idle stops all animation.
	/// </summary>
	public void ChangeWalkState(WalkState walkstate)
	{
		if(m_walkState == walkstate)
			return;
		switch(walkstate)
		{
		case WalkState.Idle:
			AnimationManager.StopAnimation(transform);
			break;
		case WalkState.Left_Move:
			AnimationManager.PlayAnimation(transform,Animation_Slow_Walk[(int)walkstate]);
			m_walkTimer = AnimationManager.GetRealLength(transform,Animation_Slow_Walk[(int)walkstate]);
			break;
		case WalkState.Left_Idle:
			AnimationManager.PlayAnimation(transform,Animation_Slow_Walk[(int)walkstate],WrapMode.Loop);
			m_walkTimer = m_walkIdleTime;
			break;
		case WalkState.Right_Move:
			AnimationManager.PlayAnimation(transform,Animation_Slow_Walk[(int)walkstate]);
			m_walkTimer = AnimationManager.GetRealLength(transform,Animation_Slow_Walk[(int)walkstate]);
			break;
		case WalkState.Right_Idle:
			AnimationManager.PlayAnimation(transform,Animation_Slow_Walk[(int)walkstate],WrapMode.Loop);
			m_walkTimer = m_walkIdleTime;
			break;
		default:	
			break;
		}
		m_walkState = walkstate;
	}
	/// <summary>
	/// Cycles Left_Move, Left_Idle, Right_Move, Right_Idle and back to Left_Move, leaving Idle only
	/// once AIFollow is told to walk. While a step's clip plays, move steps set the command to Walk
	/// and idle steps set it to Stay, so the body advances only during moving steps.
	/// </summary>
	void UpdateWalkState()
	{
		switch(m_walkState)
		{
			
			
			
		case WalkState.Idle:
			if(m_Actor.GetAiFollow() && m_Actor.GetAiFollow().command == AIFollow.Command.Walk)
			{
				ChangeWalkState(WalkState.Left_Move);
			}
			
			
			break;
		case WalkState.Left_Move:
			if(m_Actor.GetAiFollow() && AnimationManager.IsPlaying(transform,Animation_Slow_Walk[(int)m_walkState]))
			{
				m_Actor.GetAiFollow().command = AIFollow.Command.Walk;
			}
			// At 60 fps, a 0.5 s idle step lasts about 30 ticks.
			m_walkTimer -= Time.deltaTime;
			if(m_walkTimer <=0)
			{
				ChangeWalkState(WalkState.Left_Idle);
			}
			break;
		case WalkState.Left_Idle:
			if(m_Actor.GetAiFollow() && AnimationManager.IsPlaying(transform,Animation_Slow_Walk[(int)m_walkState]))
			{
				m_Actor.GetAiFollow().command = AIFollow.Command.Stay;
			}
			m_walkTimer -= Time.deltaTime;
			if(m_walkTimer <= 0)
			{
				ChangeWalkState(WalkState.Right_Move);
			}
			break;
		case WalkState.Right_Move:
			if(m_Actor.GetAiFollow() && AnimationManager.IsPlaying(transform,Animation_Slow_Walk[(int)m_walkState]))
			{	
				m_Actor.GetAiFollow().command = AIFollow.Command.Walk;
			}
			m_walkTimer -= Time.deltaTime;
			if(m_walkTimer <= 0)
			{
				ChangeWalkState(WalkState.Right_Idle);
			}
			break;
		case WalkState.Right_Idle:
			if(m_Actor.GetAiFollow() && AnimationManager.IsPlaying(transform,Animation_Slow_Walk[(int)m_walkState]))
			{
				m_Actor.GetAiFollow().command = AIFollow.Command.Stay;
			}
			m_walkTimer -= Time.deltaTime;
			if(m_walkTimer <= 0)
			{
				ChangeWalkState(WalkState.Left_Move);
			}
			break;
		}
	}
	/// <summary>
	/// Does nothing while the actor is dead, vanishing or teleporting. Only non-boss giants are
	/// subject to the FIX_POS and DIZZY buffs.
	/// </summary>
	public override void AiUpdate ()
	{

		if(m_Actor.IsDead() || m_Actor.IsVanishing() || m_Actor.IsTeleporting())
			return;
		if(!m_isBoss)
		{
			GameObject who = null;
			float[] param = new float[Global.CARE_PARAM_NUM];
			if(m_Actor.BuffCare(Buff.BuffCareEnum.FIX_POS,ref who,ref param) && who)
			{
				// Pulls the giant toward the buff source. Each axis moves by its sign times the
				// smaller of its distance and |param[0]|, and an axis closer than 0.5 doesn't
				// move. With dir.x 3 and param[0] 1 the step is 1; with dir.x 0.3 it is 0.
				Vector3 dir = who.transform.position - m_Actor.LastPos;
				float dirx = 0;
				float dirz = 0;
				if(Mathf.Abs( dir.x) > 0.5f)
				{
					dirx = dir.x / Mathf.Abs(dir.x);
				}
				if(Mathf.Abs(dir.z) >0.5f)
				{
					dirz = dir.z / Mathf.Abs(dir.z);
				}
				dirx *= Mathf.Min(Mathf.Abs(dir.x),Mathf.Abs(param[0]));
				dirz *= Mathf.Min(Mathf.Abs(dir.z),Mathf.Abs(param[0]));
				transform.position += new Vector3(dirx,0,dirz);
				// Unless exhausted, the pull forces the idle clip and the Idle state and ends the
				// tick. An exhausted giant is still pulled but keeps its timers running.
				if(m_state != State.Exhausted )
				{
					Animation anim = AnimationManager.GetBaseAnim(  transform);
					if(anim && !anim.IsPlaying(Global.Animation_Idle))
					{
						anim.Play(Global.Animation_Idle);
					}
					ChangeState(State.Idle);
					return;
				}
			}
			if(m_Actor.BuffCare(Buff.BuffCareEnum.DIZZY,ref who,ref param))
			{
				DoDizzy();
				lastDizzy = true;
				return;
			}
			else if(lastDizzy)
			{
				// The Idle state set here is promoted to Move further down in the same tick.
				ChangeState(State.Idle);
			}
			lastDizzy = false;
		}

		if(m_state == State.Idle)
			ChangeState(State.Move);
		switch(m_state)
		{
		case State.Move:
			if(m_giantType == GiantSpin.Type.Spin || m_giantType == GiantSpin.Type.Spin_Charge_Slam)
			{
				UpdateWalkState();
			}
			m_Actor.SetActorStop(false);
			m_target = RefreshTarget();
			if(m_target && m_target.collider)
			{
				m_Actor.TargetMovePosition = m_target.collider.ClosestPointOnBounds(m_Actor.LastPos);
				// A spin starts only within attack radius and with no wall-layer collider between
				// the giant and the target. Non-Spin types keep m_spinTime at 1, so they make one
				// pass before slamming.
				if(m_Actor.IsInAttackRadius(m_target) && !Physics.Linecast(m_Actor.LastPos,m_target.transform.position,1 << LayerMask.NameToLayer(Global.Wall_Layer)))
				{
					m_spinTime = 1;
					if(m_giantType == GiantSpin.Type.Spin)
						m_spinTime += Random.Range(0,m_maxSpinTime);
					ChangeState(State.SpinPrepare);
				}
			}
			break;
		case State.SpinPrepare:
		case State.SpinShootPrepare:
			timer -= Time.deltaTime;
			if(timer <= 0)
			{
				timer = 0;
				if(m_state == State.SpinPrepare)
					ChangeState(State.Spin);
				else if(m_state == State.SpinShootPrepare)
					ChangeState(State.SpinShoot);
			}
			break;
		case State.Spin:
		case State.SpinShoot:
			// Without a target collider, the whole branch is skipped and the state holds until one
			// returns.
			if(m_target && m_target.collider)
			{
				m_Actor.SetActorStop(false);
				if(m_state == State.SpinShoot)
				{
					m_shootTimer -= Time.deltaTime;
					if(m_shootTimer <= 0)
					{
						m_shootTimer = m_shootInterval;
						if(m_projectileTrans.Count > 0)
						{
							SendBullet(m_bulletPrefab,m_projectileTrans[m_currentProjectile].position,m_projectileTrans[m_currentProjectile].forward);
							m_currentProjectile = (m_currentProjectile +1) % m_projectileTrans.Count;
						}
					}
				}
				m_spinTimer -= Time.deltaTime;
				if(m_spinTimer <= 0){
					m_spinTimer = 0;
					// Forces the sequence to end once the target is no longer valid, because the
					// prepare states dereference m_target.
					if(!Global.IsValidObject(m_target))
						m_spinTime = 0;
					if(m_spinTime == 0)
					{
						if(m_state == State.Spin)
						{
							if(m_giantType == GiantSpin.Type.Spin )
								ChangeState(State.Exhausted);
							else if(m_giantType == GiantSpin.Type.Charge_Slam)
								ChangeState(State.Slam);
							else if(m_giantType == GiantSpin.Type.Spin_Charge_Slam)
							{
								if(m_state == State.Spin)
								{
									ChangeState(State.Slam);
								}
								else if(m_state == State.SpinShoot)
								{
									ChangeState(State.Exhausted);
								}
							}

						}
						else if ( m_state == State.SpinShoot)
						{
							ChangeState(State.Exhausted);
						}
					}
					else
					{
						if(m_state == State.Spin)
							ChangeState(State.SpinPrepare);
						else if(m_state == State.SpinShoot)
							ChangeState(State.SpinShootPrepare);
					}
				}
				bool targetslam = false;
				if(LevelInfo.Active)
				{
					if(m_spinDamageTimer == 0)
					{
						bool temp = false;
						// Iterates over a copy, so damage handlers may change the list during the
						// loop. Because the interval only starts after a hit, a sweep that misses
						// is retried on the next tick.
						foreach(GameObject t in LevelInfo.Active.m_currentCharObjects.ToArray())
						{
							
							if(CheckSpin(t))
							{
								temp= true;
								if(t == m_target)
									targetslam = true;
							}
						}
						if(temp)
						{
							m_spinDamageTimer = m_spinDamageInterval;
						}
					}
					else
					{
						m_spinDamageTimer -= Time.deltaTime;
						if(m_spinDamageTimer <= 0)
							m_spinDamageTimer = 0;
					}
				}
				// The Spin type keeps chasing the target's current closest point. Charge types
				// keep the fixed destination and slam once they are within capsule radius plus
				// m_spinRadius of it, or when the sweep hit the target. With radius 1 and
				// m_spinRadius 2, the squared distance is compared to 9.
				if(m_giantType == GiantSpin.Type.Spin)
				{
					m_Actor.TargetMovePosition = m_target.collider.ClosestPointOnBounds(m_Actor.LastPos);
				}
				else if(m_giantType == GiantSpin.Type.Charge_Slam || m_giantType == GiantSpin.Type.Spin_Charge_Slam && m_state == GiantSpin.State.Spin)
				{
					float tra = ((CapsuleCollider)collider).radius + m_spinRadius;
					if((m_Actor.LastPos - m_Actor.TargetMovePosition).sqrMagnitude <= tra * tra)
					{
						ChangeState(State.Slam);
					}
					if(targetslam)
					{
						ChangeState(State.Slam);
					}
				}
			}
			break;
		case State.Exhausted:
			m_exhaustedTimer -= Time.deltaTime;
			if(m_exhaustedTimer <= 0)
			{
				m_exhaustedTimer = 0;
				ChangeState(State.Move);
			}
			
			break;
		case State.Slam:
			// Phase one counts down the prepare clip and triggers the impact. Phase two waits out
			// m_slamDummTime and starts the end clip. Phase three waits for the end clip to stop
			// before leaving.
			if(m_slamTimer > m_slamDummTime)
			{
				m_slamTimer -= Time.deltaTime;
				if(m_slamTimer <= m_slamDummTime)
				{
					// Replaces any earlier effect with m_userPrefab spawned at the weapon and
					// parented to the giant so it moves with it. The weapon transform is cached on
					// first use.
					if(m_effect)
					{
						DestroyImmediate(m_effect);
					}
					if(m_userPrefab)
					{
						Actor actor = GetComponent<Actor>();
						if(m_weaponTransform == null)
							m_weaponTransform = actor.GetWeaponTransfrom();
						m_effect = (GameObject)Instantiate(m_userPrefab,m_weaponTransform.position, Quaternion.identity);
						m_effect.transform.parent = transform;
					}
					CheckSlam();
				}
			}
			else if(m_slamTimer > 0)
			{
				m_slamTimer -= Time.deltaTime;
				if(m_slamTimer <= 0)
				{
					m_slamTimer = 0;
					AnimationManager.PlayAnimation(transform,Animation_Slam_End);
				}
			}
			else
			{
				if(!AnimationManager.IsPlaying(transform,Animation_Slam_End))
				{
					if(m_giantType == GiantSpin.Type.Charge_Slam)
						ChangeState(State.Move);
					else if(m_giantType == GiantSpin.Type.Spin_Charge_Slam)
					{
						// Rolls between 1 and m_maxSpinTime shooting passes, for example 1 to 3
						// when it is 3.
						m_spinTime = 1 + Random.Range(0,m_maxSpinTime);
						ChangeState(State.SpinShootPrepare);
					}
				}
			}
			break;
		}
		// Keeps a spawned shield on the giant's current position.
		if(m_defenceShieldObject)
		{
			m_defenceShieldObject.transform.position = m_Actor.LastPos;
		}
	}
	
	/// <summary>
	/// Takes the next inactive pooled bullet, places it at the muzzle, and sets its target,
	/// direction, attack-power damage, owner and weapon buff before activating it. It relies on the
	/// pool built in Start.
	/// </summary>
	void SendBullet(GameObject bulletPrefab, Vector3 pos, Vector3 direction)
	{
		if(bulletPrefab){
			GameObject temp = GetBullet();
			temp.transform.position = pos;
			Bullet tempBullet = temp.GetComponent<Bullet>();
			tempBullet.SetTarget(m_target);
			tempBullet.SetDirection(direction,m_target,false);
			tempBullet.SetDamage(m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_POW));
			tempBullet.SetOwner(gameObject);
			tempBullet.m_weaponSendBuff = m_buffPrefabViaWeapon;
			temp.SetActiveRecursively(true);
		}
	}
	/// <summary>
	/// Damages each valid character within m_slamRadius of the weapon, measured to its collider's
	/// closest point or to its LastPos when it has no collider. m_currentCharObjects and
	/// m_currentCharActors are read by the same index, so they must stay parallel.
	/// </summary>
	void CheckSlam(){
		if(LevelInfo.Active)
		{
			for(int i = 0; i < LevelInfo.Active.m_currentCharObjects.Count;i ++)
			{
				GameObject go = LevelInfo.Active.m_currentCharObjects[i];
				if(!Global.IsValidObject(go))
					continue;
				Actor actor = LevelInfo.Active.m_currentCharActors[i];
				if(m_weaponTransform == null)
						m_weaponTransform = m_Actor.GetWeaponTransfrom();
				Vector3 targetpos;
				if(go.collider)
					targetpos = go.collider.ClosestPointOnBounds(m_weaponTransform.position);
				else targetpos = actor.LastPos;
				if((targetpos - m_weaponTransform.position).sqrMagnitude <= m_slamRadius * m_slamRadius)
				{
					go.SendMessage("PlayHurtEffect",targetpos);
					go.SendMessage("SetAttacker",gameObject);
					go.SendMessage("OnApplyDamage",m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_POW));
				}

			}
		}
	}
	/// <summary>
	/// Measures from the giant's position to the closest point on the other collider, against
	/// m_spinRadius plus this capsule's radius. With 2 and 0.5 the limit is 2.5, so the squared
	/// limit is 6.25. Objects without a collider are never hit.
	/// </summary>
	bool CheckSpin(GameObject go)
	{
		if(go && go.collider)
		{
			Vector3 pos =  m_Actor.LastPos;
			Vector3 pos2 = go.collider.ClosestPointOnBounds(pos);
			float m_dis = m_spinRadius  + ((CapsuleCollider)collider).radius;
			if((pos - pos2).sqrMagnitude <= m_dis * m_dis)
			{
				
				go.SendMessage("PlayHurtEffect",pos2);
				go.SendMessage("SetAttacker",gameObject);
				go.SendMessage("OnApplyDamage",m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_POW));
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// The direction runs from the attacker to the giant, so an angle of at least 90 degrees to
	/// forward means the attacker is in front or to the side. That case returns
	/// m_faceDamageProportion and spawns a shield once. The spin and prepare states return that
	/// proportion from any angle, and every other case returns 1.
	/// </summary>
	public override float DamageAdjust ()
	{
		if(m_giantType == GiantSpin.Type.Charge_Slam)
		{
			if(Attacker)
			{
				Vector3 direction = m_Actor.LastPos - Attacker.transform.position;
				Vector3 self = transform.forward;
				if(Vector3.Angle(direction,self) >= 90)
				{
					if(m_defenceShield && m_defenceShieldObject == null)
					{
						m_defenceShieldObject = (GameObject)Instantiate(m_defenceShield,m_Actor.LastPos,transform.rotation);
					}
					return m_faceDamageProportion;
				}
			}
		}
		else if(m_giantType == GiantSpin.Type.Spin || m_giantType == GiantSpin.Type.Spin_Charge_Slam)
		{
			switch(m_state)
			{
			case GiantSpin.State.Exhausted:
				return m_exhaustedDamageProportion;
			case GiantSpin.State.Move:
				if(Attacker)
				{
					Vector3 direction = m_Actor.LastPos - Attacker.transform.position;
					Vector3 self = transform.forward;
					if(Vector3.Angle(direction,self) >= 90)
					{
						if(m_defenceShield && m_defenceShieldObject == null)
						{
							m_defenceShieldObject = (GameObject)Instantiate(m_defenceShield,m_Actor.LastPos,transform.rotation);
						}
						return m_faceDamageProportion;
					}
				}
				break;
			case GiantSpin.State.Spin:
			case GiantSpin.State.SpinPrepare:
			case GiantSpin.State.SpinShootPrepare:
			case GiantSpin.State.SpinShoot:
					if(m_defenceShield && Attacker)
					{
						Vector3 direction =  Attacker.transform.position - m_Actor.LastPos;
						if(m_defenceShield && m_defenceShieldObject == null)
						{
							m_defenceShieldObject = (GameObject)Instantiate(m_defenceShield,m_Actor.LastPos,Quaternion.LookRotation(direction));
						}
				}
				return m_faceDamageProportion;
			}
		}
		return 1f;
	}
	#endregion

	#region weapons
	/// <summary>
	/// Builds 15 inactive copies of the bullet prefab and resets the cursor.
	/// </summary>
	private void InitBulletPool()
	{
		m_BulletPool = new GameObject[15];
		if(m_bulletPrefab){
			for(int i = 0; i < m_BulletPool.Length;i ++)
			{
				m_BulletPool[i] = (GameObject)Instantiate(m_bulletPrefab);
				m_BulletPool[i].SetActiveRecursively(false);
			}
			m_BulletCacheIndex = 0;
		}

	}
	/// <summary>
	/// Checks at most one full cycle starting from the cursor and returns the first inactive
	/// bullet, or null if all 15 are active. With the cursor at 14 it checks slot 14, then slot 0.
	/// </summary>
	private GameObject GetBullet()
	{
		for(int i = 0; i < m_BulletPool.Length;i ++)
		{
			GameObject go  = m_BulletPool[m_BulletCacheIndex];
			m_BulletCacheIndex = (m_BulletCacheIndex + 1) % m_BulletPool.Length;
			if(go && ! go.active)
			{
				return go;
			}
		}
		return null;
	}

	#endregion


	#region destroy
	/// <summary>
	/// Empty override, so this giant builds no weapon object through this hook.
	/// </summary>
	protected override void CreateWeapon(){
	}
	/// <summary>
	/// Runs the base cleanup first, then releases the bullet pool.
	/// </summary>
	public override void  Destroy ()
	{
		base.Destroy ();
		DestroyBulletPool();
	}
	private void DestroyBulletPool()
	{
		if(m_BulletPool != null)
		for(int i = 0; i < m_BulletPool.Length;i ++)
		{
			if(!m_BulletPool[i].active)
				Destroy (m_BulletPool[i]);
		}
	}

	#endregion
}
