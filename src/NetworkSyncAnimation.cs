/*
 * Mirrors a networked character's body and torso animations on the machines that do not own it. On
 * the owner, the Sync methods set the current and queued animation states, wrap modes and speeds,
 * and these are written into the network view stream on each send. Receivers overwrite the same
 * fields from the stream. Update then compares each state against its last-played value and
 * crossfades or queues the named clip on the upper or torso Animation found at Start. Nothing is
 * played on the owner itself.
 */
using UnityEngine;

public class NetworkSyncAnimation : MonoBehaviour
{
	
	/// <summary>
	/// Member names double as clip names, and the numeric order is what travels over the network,
	/// so renaming or reordering an entry changes both.
	/// </summary>
	public enum AniStates{
        idle,
        walk,
        attack,
        attack_end,
        attack1,
        attack_end1,
        breath,
        release,
        die,
        release2,
        walk_bump,
        crouch,
        accumulate,
        attack_perpare,
        after_attack_idle,
        get_up,
        hide,
        unhide,
		attack_perpare_1,
		attack_1,
		attack_end_1,
		stun,
		walk_idel,
		walk_move,
		walk_idle1,
		walk_move1,
		Hurt,
	};
	
	/// <summary>
	/// current fields hold the wanted state and last fields hold what Update last played, so a clip
	/// starts only when the two differ.
	/// </summary>
	public AniStates currentAnimation=AniStates.idle;
	public AniStates lastAnimation=AniStates.idle;
	public AniStates currentTorsoAnimation=AniStates.idle;
	public AniStates lastTorsoAnimation=AniStates.idle;
	
	public AniStates currentAnimationQueued=AniStates.idle;
	public AniStates lastAnimationQueued=AniStates.idle;
	public AniStates currentTorsoAnimationQueued=AniStates.idle;
	public AniStates lastTorsoAnimationQueued=AniStates.idle;
	
	/// <summary>
	/// One mode and speed per body part, shared by its crossfaded and its queued clip.
	/// </summary>
	public	WrapMode    currentAnimationMode=WrapMode.Loop;
	public	float	    currentAnimationSpeed=1f;
	
	public	WrapMode    currentTorsoAnimationMode=WrapMode.Loop;
	public	float	    currentTorsoAnimationSpeed=1f;
	
	
	// Use this for initialization
	void Start ()
	{
		FindTransform();
	}

	private Transform upper;
	private Transform torso;
	/// <summary>
	/// Replaces each named child with the transform holding the first Animation beneath it; a
	/// missing child leaves the field null, and Update then skips that part.
	/// </summary>
	private	void FindTransform()
	{
		upper = transform.FindChild(Global.MESH_CHILD_NAME);
		if(upper)
			upper = ((Animation)upper.GetComponentInChildren<Animation>()).transform;
		torso = transform.FindChild(Global.MESH_CHILD_TORSO_NAME);
		if(torso)
			torso = ((Animation)torso.GetComponentInChildren<Animation>()).transform;
	}
		


	/// <summary>
	/// Enum.Parse is case-sensitive and throws on an unknown name: "walk" gives walk, while "Walk"
	/// throws.
	/// </summary>
	public void SyncAnimation(string animationValue)
	{
		currentAnimation = (AniStates)System.Enum.Parse(typeof(AniStates), animationValue) ;
	}
	public	void	SyncAnimationMode(WrapMode mode)
	{
		currentAnimationMode = mode;
	}
	public	void	SyncAnimationSpeed(float speed)
	{
		currentAnimationSpeed = speed;
	}
	public void SyncAnimationQueued(string animationValue)
	{
		currentAnimationQueued = (AniStates)System.Enum.Parse(typeof(AniStates), animationValue) ;
	}
	/// <summary>
	/// Writes the same mode field as SyncAnimationMode, so whichever of the two runs last applies
	/// to both the crossfaded and the queued clip; the torso setters below behave the same way.
	/// </summary>
	public	void	SyncAnimationQueuedMode(WrapMode mode)
	{
		currentAnimationMode = mode;
	}
	public	void	SyncAnimationQueuedSpeed(float speed)
	{
		currentAnimationSpeed = speed;
	}
	
	
	
	public void SyncAnimationTorso(string animationTorsoValue)
	{
		currentTorsoAnimation = (AniStates)System.Enum.Parse(typeof(AniStates), animationTorsoValue) ;
	}
	
	public	void	SyncAnimationTorsoMode(WrapMode mode)
	{
		currentTorsoAnimationMode = mode;
	}
	public	void	SyncAnimationTorsoSpeed(float speed)
	{
		currentTorsoAnimationSpeed = speed;
	}
	public void SyncAnimationTorsoQueued(string animationValue)
	{
		currentTorsoAnimationQueued = (AniStates)System.Enum.Parse(typeof(AniStates), animationValue) ;
	}
	public	void	SyncAnimationTorsoQueuedMode(WrapMode mode)
	{
		currentTorsoAnimationMode = mode;
	}
	public	void	SyncAnimationTorsoQueuedSpeed(float speed)
	{
		currentTorsoAnimationSpeed = speed;
	}
	
	void Update ()
	{
	    // Only remote copies are played from the synced fields; the owner returns here every
	    // frame.
	    if (networkView.isMine)
	        return;

		if(upper)
		{
			if (lastAnimation != currentAnimation)
			{
				string	name		= System.Enum.GetName(typeof(AniStates), currentAnimation);
				upper.animation[name].wrapMode	= currentAnimationMode;
				upper.animation[name].speed		= currentAnimationSpeed;
		        upper.animation.CrossFade(name);
		        lastAnimation = currentAnimation;
			}
	    
	    
	        // PlayQueued fires once per change: if the queued state stays the same on later
	        // frames, nothing more is queued.
	        if (lastAnimationQueued != currentAnimationQueued)
	        {
				string	name		= System.Enum.GetName(typeof(AniStates), currentAnimationQueued);
				upper.animation[name].wrapMode	= currentAnimationMode;
				upper.animation[name].speed		= currentAnimationSpeed;
		        upper.animation.PlayQueued(name);
		        lastAnimationQueued = currentAnimationQueued;
	        }

		}
		if(torso)
		{
			if (lastTorsoAnimation != currentTorsoAnimation)
			{
				string	name		= System.Enum.GetName(typeof(AniStates), currentTorsoAnimation);
				torso.animation[name].wrapMode	= currentTorsoAnimationMode;
				torso.animation[name].speed		= currentTorsoAnimationSpeed;
		        torso.animation.CrossFade(name);
		        lastTorsoAnimation = currentTorsoAnimation;
			}
		    
		    
			if (lastTorsoAnimationQueued != currentTorsoAnimationQueued)
			{
				string	name		= System.Enum.GetName(typeof(AniStates), currentTorsoAnimationQueued);
				torso.animation[name].wrapMode	= currentTorsoAnimationMode;
				torso.animation[name].speed		= currentTorsoAnimationSpeed;
				torso.animation.PlayQueued(name);
				lastTorsoAnimationQueued = currentTorsoAnimationQueued;
			}
		}
	}

	/// <summary>
	/// Crossfades both parts to the walk-bump clip without touching the current or last fields, so
	/// the next state change still plays normally.
	/// </summary>
	void	NetworkAnimationPlayActorBunm()
	{
		if(upper)
		{
			upper.animation[Global.Animation_Walk_Bump].wrapMode	= currentAnimationMode;
			upper.animation[Global.Animation_Walk_Bump].speed		= currentAnimationSpeed;
			upper.animation.CrossFade(Global.Animation_Walk_Bump);
		}
		if(torso)
		{
			torso.animation[Global.Animation_Walk_Bump].wrapMode	= currentTorsoAnimationMode;
			torso.animation[Global.Animation_Walk_Bump].speed		= currentTorsoAnimationSpeed;
			torso.animation.CrossFade(Global.Animation_Walk_Bump);
		}
	}
	
	/// <summary>
	/// Write and read must serialize the same eight values in the same order. Enums go over as
	/// char; for example die, the ninth member with value 8, is sent as char 8 and cast back to
	/// die.
	/// </summary>
	void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
	    //Simply serializing the current animation looks to work pretty well
	    if (stream.isWriting)
	    {
	    	char temp = (char)currentAnimation;
	    	char tempT = (char)currentTorsoAnimation;
	    	char tempQueued = (char)currentAnimationQueued;
	    	char tempTorsoQueued = (char)currentTorsoAnimationQueued;
	    	char mode = (char)currentAnimationMode;
	    	char modeT = (char)currentTorsoAnimationMode;
	    	float currentSpeed = currentAnimationSpeed;
	    	float currentTorsoSpeed = currentTorsoAnimationSpeed;
	    	
	        stream.Serialize(ref temp);
	        stream.Serialize(ref tempT);
	        stream.Serialize(ref tempQueued);
	        stream.Serialize(ref tempTorsoQueued);
	        stream.Serialize(ref mode);
	        stream.Serialize(ref modeT);
	        stream.Serialize(ref currentSpeed);
	        stream.Serialize(ref currentTorsoSpeed);
	    }
	    else
	    {
	    	// These start values are overwritten by the reads below; only the stream's contents
	    	// reach the fields.
	    	char temp = (char)0;
	    	char tempT = (char)0;
	    	char tempQueued = (char)0;
	    	char tempTorsoQueued = (char)0;
	    	char mode = (char)0;
	    	char modeT = (char)0;
	    	float currentSpeed = (float)1.0f;
	    	float currentTorsoSpeed = (float)1.0f;
	    	
	        stream.Serialize(ref temp);
	        stream.Serialize(ref tempT);
	        stream.Serialize(ref tempQueued);
	        stream.Serialize(ref tempTorsoQueued);
	        stream.Serialize(ref mode);
	        stream.Serialize(ref modeT);
	        stream.Serialize(ref currentSpeed);
	        stream.Serialize(ref currentTorsoSpeed);
	        
	        currentAnimation = (AniStates)temp;
	        currentTorsoAnimation = (AniStates)tempT;
	        currentAnimationQueued = (AniStates)tempQueued;
	        currentTorsoAnimationQueued = (AniStates)tempTorsoQueued;
	        currentAnimationMode = (WrapMode)mode;
	        currentTorsoAnimationMode = (WrapMode)modeT;
	        currentAnimationSpeed = currentSpeed;
	        currentTorsoAnimationSpeed = currentTorsoSpeed;
	    }
	}
}
