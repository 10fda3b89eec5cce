/*
 * Finds, caches and drives the legacy Animation components of a character, which may have a base
 * mesh child and a separate torso child. GetBaseAnim and GetTorsoAnim look up the Animation under
 * a named child and store it in LevelInfo pools keyed by the transform's instance ID, and the
 * other methods reach the components through them. The PlayAnimation overloads fill in defaults
 * (not queued, Loop wrap mode, the base clip's current speed, torso clip equal to base clip) and
 * pass them on to the seven-argument version. That version applies wrap mode and speed, then plays
 * or queues each clip.
 */
using UnityEngine;
public class AnimationManager
{
	public static Animation GetBaseAnim(Transform transform)
	{
		// Without a pool nothing is looked up or cached, so every caller sees null and treats the
		// character as having no base animation.
		if (LevelInfo.BaseAnimationPool == null)
			return null;
		
		
		Animation baseAnim = null;
		int instanceID = transform.GetInstanceID ();
		if(LevelInfo.BaseAnimationPool.ContainsKey(instanceID))
			baseAnim = LevelInfo.BaseAnimationPool[instanceID];
		// A cached entry that compares null (never found, or a destroyed component under Unity's
		// equality) triggers a fresh search. A missing mesh child returns null without touching
		// the pool.
		if (baseAnim == null)
		{
			Transform meshChild = transform.FindChild(Global.MESH_CHILD_NAME);
			if( meshChild )
			{
				baseAnim = meshChild.GetComponentInChildren<Animation>();
				
				// The result is stored even when it is null, so the key exists and later calls
				// search again.
				if(LevelInfo.BaseAnimationPool.ContainsKey(instanceID))
					LevelInfo.BaseAnimationPool[instanceID] = baseAnim;
				else
					LevelInfo.BaseAnimationPool.Add(instanceID, baseAnim);
			}
		}
		return baseAnim;
	}
	
	public static Animation GetTorsoAnim(Transform transform)
	{
		if( LevelInfo.TorsoAnimationPool == null)
			return null;
		
		Animation torsoAnim  = null;
		
		int instanceID = transform.GetInstanceID();
		if(LevelInfo.TorsoAnimationPool.ContainsKey(instanceID))
			torsoAnim = LevelInfo.TorsoAnimationPool[instanceID];
		// Mirrors GetBaseAnim but searches under the torso child and uses the torso pool.
		if ( torsoAnim == null)
		{
			Transform meshChild = transform.FindChild(Global.MESH_CHILD_TORSO_NAME);
			if( meshChild )
			{
				torsoAnim = meshChild.GetComponentInChildren<Animation>();
				if( LevelInfo.TorsoAnimationPool.ContainsKey(instanceID) )
					LevelInfo.TorsoAnimationPool[instanceID] = torsoAnim;
				else
					LevelInfo.TorsoAnimationPool.Add(instanceID, torsoAnim);
			}
		}
		return torsoAnim;
	}
	
	public static void SetSpeed(Transform transform, string clip, float speed)
	{
		Animation baseAnim = GetBaseAnim(transform);
		// The speed goes to the clip of the same name on both the base and torso components, each
		// only if that component and clip exist.
		if( baseAnim && baseAnim[clip] )
			baseAnim[clip].speed = speed;
		
		baseAnim = GetTorsoAnim(transform);
		if( baseAnim && baseAnim[clip] )
			baseAnim[clip].speed = speed;
	}
	
	public static float GetRealLength(Transform transform, string clip)
	{
		Animation baseAnim = GetBaseAnim(transform);
		// Playback time is clip length divided by speed, e.g. a 2-second clip at speed 0.5 takes 4
		// seconds. Only the base component is consulted.
		if( baseAnim && baseAnim[clip] )
			return (baseAnim[clip].length / baseAnim[clip].speed);
		return 0.0f;
	}
	
	public static float GetLength(Transform transform, string clip)
	{
		Animation baseAnim = GetBaseAnim(transform);
		if( baseAnim && baseAnim[clip] )
			return baseAnim[clip].length;
		return 0.0f;
	}
	
	public static bool IsPlaying(Transform transform, string clip)
	{
		Animation baseAnim = GetBaseAnim(transform);
		
		if( baseAnim && baseAnim[clip] )
		{
			// For the shared walk name, the GiantSpin component answers when present. The base
			// clip must still exist for this branch to be reached.
			if(clip == Global.Animation_Walk)
			{
				GiantSpin g = transform.GetComponent<GiantSpin>();
				if(g)
					return g.IsPlayingWalkAnim();
			}
			return baseAnim.IsPlaying(clip);
		}
		
		return false;
	}
	
	public static void StopAnimation(Transform transform)
	{
		Animation baseAnim = GetBaseAnim(transform);
		
		if( baseAnim != null )
		{
			baseAnim.Stop();
		}
		
		baseAnim = GetTorsoAnim(transform);
		
		if( baseAnim != null )
		{
			baseAnim.Stop();
		}
	}
	
	public static void PlayAnimation(Transform transform, string clip)
	{
		PlayAnimation(transform, clip, false, WrapMode.Loop);
	}
	
	public static void PlayAnimation(Transform transform, string clip, string clipTorso)
	{
		PlayAnimation(transform, clip, clipTorso, false, WrapMode.Loop);
	}
	
	public static void PlayAnimation(Transform transform, string clip, bool isQueued)
	{
		PlayAnimation(transform, clip, isQueued, WrapMode.Loop);
	}
	
	public static void PlayAnimation(Transform transform, string clip, string clipTorso, bool isQueued)
	{
		PlayAnimation(transform, clip, clipTorso, isQueued, WrapMode.Loop);
	}
	
	public static void PlayAnimation(Transform transform, string clip, WrapMode wm)
	{
		PlayAnimation(transform, clip, false, wm);
	}
	
	public static void PlayAnimation(Transform transform, string clip, string clipTorso, WrapMode wm)
	{
		PlayAnimation(transform, clip, clipTorso, false, wm);
	}
	
	public static void PlayAnimation(Transform transform, string clip, float speed)
	{
		PlayAnimation(transform, clip, false, WrapMode.Loop, speed);
	}
	
	public static void PlayAnimation(Transform transform, string clip, string clipTorso, float speed)
	{
		PlayAnimation(transform, clip, clipTorso, false, WrapMode.Loop, speed);
	}
	
	public static void PlayAnimation(Transform transform, string clip, bool isQueued, float speed)
	{
		PlayAnimation(transform, clip, isQueued, WrapMode.Loop, speed);
	}
	
	public static void PlayAnimation(Transform transform, string clip, string clipTorso, bool isQueued, float speed)
	{
		PlayAnimation(transform, clip, clipTorso, isQueued, WrapMode.Loop, speed);
	}
	
	/// <summary>
	/// Overloads without a speed keep the base clip's current speed. If the base component or clip
	/// is missing, nothing plays, torso included.
	/// </summary>
	public static void PlayAnimation(Transform transform, string clip, bool isQueued, WrapMode wm)
	{
		Animation baseAnim = GetBaseAnim(transform);
		if( baseAnim != null && baseAnim[clip] != null)
			PlayAnimation(transform, clip, isQueued, wm, baseAnim[clip].speed);
	}
	
	public static void PlayAnimation(Transform transform, string clip, string clipTorso, bool isQueued, WrapMode wm)
	{
		Animation baseAnim = GetBaseAnim(transform);
		if( baseAnim != null && baseAnim[clip] != null)
			PlayAnimation(transform, clip, clipTorso, isQueued, wm, baseAnim[clip].speed);
	}
	
	public static void PlayAnimation(Transform transform, string clip, bool isQueued, WrapMode wm, float speed)
	{
		// Single-clip calls use the same clip name for the torso.
		PlayAnimation(transform, clip, clip, isQueued, wm, speed);
	}
	
	public static void PlayAnimation(Transform transform, string clip, string clipTorso, bool isQueued, WrapMode wm, float speed)
	{
		PlayAnimation(transform, clip, clipTorso, isQueued, wm, wm, speed);
	}
	
	public static void PlayAnimation(Transform transform, string clip, string clipTorso, bool isQueued, WrapMode wm, WrapMode wmTorso, float speed)
	{
		Actor actor = transform.GetComponent<Actor>();
		if(actor == null)
			return;
		
		// Giant_Spin maps the shared walk and idle names to the clip names held by its GiantSpin
		// component. The torso clip name is not remapped.
		if( actor.m_characterType == Global.CharIndex.Giant_Spin )
		{
			if(clip == Global.Animation_Walk)
			{
				GiantSpin g = transform.GetComponent<GiantSpin>();
				if(g)
					clip = g.Animation_Walk;
			}
			
			if(clip == Global.Animation_Idle)
			{
				GiantSpin g = transform.GetComponent<GiantSpin>();
				if(g)
					clip = g.Animation_Idle;
			}
			
		}
		
		Global.CharIndex charIndex = Global.CharIndex.NONE;
		if(actor != null)
			charIndex = actor.m_characterType;
		
		Animation animChild;
		
		// A null or empty base clip skips the base layer but still lets the torso play.
		if (clip != null && clip != string.Empty)
		{
			
			animChild = GetBaseAnim(transform);
			if( animChild != null && animChild[clip] != null )
			{
				animChild[clip].wrapMode = wm;
				animChild[clip].speed = speed;
				if (!isQueued)
				{
					animChild.Play(clip);
				}
				else
				{
					animChild.PlayQueued(clip);
				}
			}
		}
		// Only character indices 0 through 3 drive a torso layer. Others play the base clip alone.
		if((int)charIndex >= 0 && (int)charIndex <= 3)
		{
			if (clipTorso != null && clipTorso != string.Empty)
			{
				animChild = GetTorsoAnim(transform);
				if( animChild != null && animChild[clipTorso] != null )
				{
					
					animChild[clipTorso].wrapMode = wmTorso;
					// The torso shares the base speed but keeps its own wrap mode.
					animChild[clipTorso].speed = speed;
					if (!isQueued)
					{
						animChild.Play(clipTorso);
					}
					else
					{
						animChild.PlayQueued(clipTorso);
					}
				}
			}
		}
	}
}
