/*
 * Sets up a character's starting equipment and runs its per-frame AI. Start caches the Actor and
 * equips weapon, trinket and three armor pieces for player-side types (below Enemy_Head), then
 * fills hitpoints from MaxHP. Each unpaused frame calls two virtual hooks that subclasses fill in.
 * BaseAI is the shared targeting routine: it applies position, stun and taunt buffs, resolves a
 * target, then either hands off to UpdateAttack or moves toward the target. In networked games
 * only the owning client picks equipment and broadcasts it through the Actor, and the Event_
 * methods apply what other clients receive.
 */
using UnityEngine;
using System.Linq;

public class BaseCharacterAi : MonoBehaviour{
    /// <summary>
    /// Attack kinds a subclass can pick; this class stores the choice in m_attackType but never
    /// branches on it.
    /// </summary>
    public enum AttackType{
        OneShot = 0,
        Melee = 1,
        Continous_Buff  =2,
        Continous_Attack = 3,
        Melee_Hold = 4,
        LayMine = 5,
        MultiShot = 6,
    };

    public AttackType m_attackType;

	public float m_weaponLevel;

    protected Actor m_Actor;
    GameObject m_attacker;
    protected GameObject m_selectTarget;

    /// <summary>
    /// Set by the LastTarget setter when a live object is assigned, and cleared in BaseAI once an
    /// attacking actor's last target becomes invalid.
    /// </summary>
    protected bool m_hasTarget = false;
    /// <summary>
    /// While true, BaseAI returns early until both the current attack and attack-end animations
    /// have stopped.
    /// </summary>
    protected bool m_lockAI = false;
    public GameObject Attacker
    {
        get { return m_attacker; }
        set { m_attacker = value; }
    }

    GameObject m_lastSelectTarget = null;
    public GameObject LastTarget
    {
        get { return m_lastSelectTarget; }
        // Assigning null leaves m_hasTarget unchanged; only BaseAI clears it.
        set { m_lastSelectTarget = value;
            if(m_lastSelectTarget)
                m_hasTarget = true;
        }
    }

    /// <summary>
    /// Animation names set by subclasses; BaseAI checks them so it does not move the actor or drop
    /// the lock while an attack swing is still playing.
    /// </summary>
    protected string m_currentAttackAnim;
    protected string m_currentAttackEndAnim;


    // Use this for initialization
    void Awake()
    {
        // Start fetches the Actor again and logs an error if it is missing.
        m_Actor = gameObject.GetComponent <Actor>();
    }

    bool m_isStart = false;
    /// <summary>
    /// The m_isStart guard stops a repeated Start from re-equipping and resetting hitpoints. It is
    /// set only on success, so a missing Actor lets a later call retry.
    /// </summary>
    public virtual void Start () {
        if (m_isStart)
            return;

        m_Actor = GetComponent(typeof(Actor)) as Actor;
        if (m_Actor == null)
        {
            Debug.LogError("Error! No m_Actor for: " + gameObject.name);
            return;
        }

        // Equipment calls run before Hitpoint is read from MaxHP below.
        CreateWeapon();             //register weapon link
        CreateTrinket();
        CreateArmors();
        if (Global.IsNetWork)
        {
            // Only the owning client of a player-side character asks others to initialise it; the
            // null check covers objects without a network view.
            if (m_Actor.m_characterType < Global.CharIndex.Enemy_Head && networkView != null && networkView.isMine)
            {
                m_Actor.CallCharacterInitToOtherClient();
            }
        }

        // Hitpoints start full, and InitLastHp then records that starting value.
        m_Actor.Hitpoint = m_Actor.GetActorAttr(Attribute.AttributeEnum.MaxHP);
        m_Actor.InitLastHp();

        m_isStart = true;
    }
	
	// Update is called once per frame
	void Update () {
        // Paused frames skip both AI hooks entirely.
        if(LevelInfo.GAME_PAUSE)
        {
            return;
        }

        AiUpdate(); 
        AiOtherUpdate();
    }

    public virtual void AiUpdate()
    {   }
    public virtual void AiOtherUpdate()
    {   }
    protected virtual void CreateWeapon()
    {
        // Enemy types (Enemy_Head and above) keep whatever equipment they already have.
        if (m_Actor.m_characterType >= Global.CharIndex.Enemy_Head)
            return;

        // Fallback when nothing is saved: the B default, if named, is equipped at once on the
        // weapon slot. Then the A default, or else the first weapon listed for this character
        // type, becomes the weapon equipped below.
        string tempString = DataCache.CurrentPlayerInfo.GetCurrentWeapon(m_Actor.m_characterType);

        if (tempString == null)
        {
            if (m_Actor.m_equipWeapon_B_Default && m_Actor.m_equipWeapon_B_Default.name != string.Empty)
            {
                m_Actor.ChangeEquip(m_Actor.m_equipWeapon_B_Default.name, Actor.EquipEnum.Weapon, !Global.IsNetWork || networkView.isMine);
            }

            if (m_Actor.m_equipWeapon_A_Default && m_Actor.m_equipWeapon_A_Default.name != string.Empty)
                tempString = m_Actor.m_equipWeapon_A_Default.name;
            else
                tempString = DataCache.m_stringWeapon[(int)m_Actor.m_characterType][0];
        }
        // Online, only the owner equips locally and then broadcasts the name with its component
        // type and level; other clients equip through Event_CharacterCreateWeapon instead.
        if (Global.IsNetWork)
        {
            if (networkView.isMine)
            {
                CharacterCreateWeapon(tempString);

                //find out the level, level & component type of this weapon
                // this part is to call to all other clients
                EquipComponent compType = null;
                int level = 0;
                // compType and level are filled by ref and start as null and 0 if nothing is
                // found.
                EquipComponent.GetMyComponentTypeAndLevel(tempString, Actor.EquipEnum.Weapon, ref compType, ref level);
                m_Actor.SetCharacterEventCreateWeapon(tempString, compType, level);
            }
        }
        else
        {
            CharacterCreateWeapon(tempString);
        }
    }

    /// <summary>
    /// Receiving side of the weapon broadcast; passes false where local creation passes true.
    /// </summary>
    public void Event_CharacterCreateWeapon(string weapon, EquipComponent comp, int level)
    {
        m_Actor.ChangeEquipWithComponentData(weapon, Actor.EquipEnum.Weapon, false, comp, level);
    }

    public void CharacterCreateWeapon(string weapon)
    {
        m_Actor.ChangeEquip(weapon, Actor.EquipEnum.Weapon, true);
    }

    protected virtual void CreateTrinket()
    {
        if (m_Actor.m_characterType >= Global.CharIndex.Enemy_Head)
            return;

        // Unlike weapons and armor, the saved trinket is not looked up per character type.
        string tempString = DataCache.CurrentPlayerInfo.GetCurrentTrinket();

        if (tempString == null)
        {
            if (m_Actor.m_equipTrinketDefault && m_Actor.m_equipTrinketDefault.name != string.Empty)
                tempString = m_Actor.m_equipTrinketDefault.name;
            else
                tempString = DataCache.m_stringTrinket[0];
        }

        if (Global.IsNetWork)
        {
            if (networkView.isMine)
            {
                // The owner also equips through the Event_ path, so the trinket is applied with
                // false and no component data on every client.
                Event_CharacterCreateTrinket(tempString);

                m_Actor.SetCharacterEventCreateTrinket(tempString);
            }
        }
        else
        {
            Event_CharacterCreateTrinket(tempString);
        }
    }

    public void Event_CharacterCreateTrinket(string trinket)
    {
        m_Actor.ChangeEquipWithComponentData(trinket, Actor.EquipEnum.Trinket, false, null, 0);
    }

    public virtual void CreateArmors()
    {
        if (m_Actor.m_characterType >= Global.CharIndex.Enemy_Head)
            return;

        // Hat, upper and pants repeat the same pattern, falling back to columns 0, 1 and 2 of
        // m_stringArmor for this character type.
        string tempString = DataCache.CurrentPlayerInfo.GetCurrentArmor(m_Actor.m_characterType, Armor.Category.Hat);

        if (tempString == null)
        {
            if (m_Actor.m_equipHatDefault && m_Actor.m_equipHatDefault.name != string.Empty)
                tempString = m_Actor.m_equipHatDefault.name;
            else
                tempString = DataCache.m_stringArmor[(int)m_Actor.m_characterType, 0][0];
        }
        if (Global.IsNetWork)
        {
            if (networkView.isMine)
            {
                CharacterCreateHat(tempString);

                //find out the level, level & component type of this armor
                // this part is to call to all other clients
                EquipComponent compType = null;
                int level = 0;
                EquipComponent.GetMyComponentTypeAndLevel(tempString, Actor.EquipEnum.Hat, ref compType, ref level);
                m_Actor.SetCharacterEventCreateHat(tempString, compType, level);
            }
        }
        else
        {
            CharacterCreateHat(tempString);
        }

        tempString = DataCache.CurrentPlayerInfo.GetCurrentArmor(m_Actor.m_characterType, Armor.Category.Upper);

        if (tempString == null)
        {
            if (m_Actor.m_equipUpperDefault && m_Actor.m_equipUpperDefault.name != string.Empty)
                tempString = m_Actor.m_equipUpperDefault.name;
            else
                tempString = DataCache.m_stringArmor[(int)m_Actor.m_characterType, 1][0];
        }
        if (Global.IsNetWork)
        {
            if (networkView.isMine)
            {
                CharacterCreateUpper(tempString);

                //find out the level, level & component type of this armor
                // this part is to call to all other clients
                EquipComponent compType = null;
                int level = 0;
                EquipComponent.GetMyComponentTypeAndLevel(tempString, Actor.EquipEnum.Upper, ref compType, ref level);
                m_Actor.SetCharacterEventCreateUpper(tempString, compType, level);
            }
        }
        else
        {
            CharacterCreateUpper(tempString);
        }

        tempString = DataCache.CurrentPlayerInfo.GetCurrentArmor(m_Actor.m_characterType, Armor.Category.Pants);

        if (tempString == null)
        {
            if (m_Actor.m_equipPantsDefault && m_Actor.m_equipPantsDefault.name != string.Empty)
                tempString = m_Actor.m_equipPantsDefault.name;
            else
                tempString = DataCache.m_stringArmor[(int)m_Actor.m_characterType, 2][0];
        }
        if (Global.IsNetWork)
        {
            if (networkView.isMine)
            {
                CharacterCreatePants(tempString);

                //find out the level, level & component type of this armor
                // this part is to call to all other clients
                EquipComponent compType = null;
                int level = 0;
                EquipComponent.GetMyComponentTypeAndLevel(tempString, Actor.EquipEnum.Pants, ref compType, ref level);
                m_Actor.SetCharacterEventCreatePants(tempString, compType, level);
            }
        }
        else
        {
            CharacterCreatePants(tempString);
        }
    }

    public void CharacterCreateHat(string hat)
    {
        m_Actor.ChangeEquip(hat, Actor.EquipEnum.Hat, true);
    }

    public void CharacterCreateUpper(string upper)
    {
        m_Actor.ChangeEquip(upper, Actor.EquipEnum.Upper, true);
    }

    public void CharacterCreatePants(string pants)
    {
        m_Actor.ChangeEquip(pants, Actor.EquipEnum.Pants, true);
    }

    public void Event_CharacterCreateHat(string hat, EquipComponent comp, int level)
    {
        m_Actor.ChangeEquipWithComponentData(hat, Actor.EquipEnum.Hat, false, comp, level);
    }

    public void Event_CharacterCreateUpper(string upper, EquipComponent comp, int level)
    {
        m_Actor.ChangeEquipWithComponentData(upper, Actor.EquipEnum.Upper, false, comp, level);
    }

    public void Event_CharacterCreatePants(string pants, EquipComponent comp, int level)
    {
        m_Actor.ChangeEquipWithComponentData(pants, Actor.EquipEnum.Pants, false, comp, level);
    }
    
    protected bool m_skillPause = false;
    /// <summary>
    /// Target stored by the most recent BaseAI call that got past its early returns.
    /// </summary>
    public GameObject GetBaseAITarget()
    {
        return m_selectTarget;
    }

    /// <summary>
    /// Sets m_skillPause; nothing in this class reads or clears it.
    /// </summary>
    public void SetPause()
    {
        m_skillPause = true;
    }

    [HideInInspector]
    public bool m_needToReturnFromSkill = false;
    /// <summary>
    /// Resolves this tick's target and decides between attacking and moving. An explicit target
    /// wins, then a still-valid last target in range, and a taunt overrides both.
    /// </summary>
    public virtual void BaseAI(GameObject selectTarget, Vector3 selectPoint)
    {
        // Dead, vanishing or teleporting actors skip the whole routine, including buff effects.
        if (m_Actor.IsDead() || m_Actor.IsVanishing() || m_Actor.IsTeleporting())
            return;

        GameObject cc = null;
        // Scratch buffers that each BuffCare call fills with the controlling object and its
        // parameters.
        float[] cp = new float[Global.CARE_PARAM_NUM];

        // check controlled Position, set the new position
        if (m_Actor.BuffCare(Buff.BuffCareEnum.FIX_POS, ref cc, ref cp))
        {
            if (cc)
            {
                // FIX_POS pulls the actor toward the controller along X and Z separately, each
                // capped by cp[0] and ignored when within 0.5. Example: dir (3, 0, 0.2) with cp[0]
                // = 1 moves 1 along X and nothing along Z.
                Vector3 dir = (Vector3)(cc.transform.position - m_Actor.LastPos);
                float targetX = 0.0f;
                float targetZ = 0.0f;

                if(Mathf.Abs(dir.x) > 0.5f)
                    targetX = dir.x / Mathf.Abs(dir.x);
                if(Mathf.Abs(dir.z) > 0.5f)
                    targetZ = dir.z / Mathf.Abs(dir.z);

                targetX *= (Mathf.Min(Mathf.Abs(dir.x),Mathf.Abs(cp[0])));
                targetZ *= (Mathf.Min(Mathf.Abs(dir.z),Mathf.Abs(cp[0])));

                transform.position += new Vector3(targetX, 0.0f, targetZ);
            }
        }

        // check cc dizzy
        if(m_Actor.BuffCare(Buff.BuffCareEnum.DIZZY, ref cc, ref cp))
        {
            // Dizzy is checked after FIX_POS, so a stunned actor can still be pulled, but it never
            // reaches targeting.
            DoDizzy();
            return;
        }
        
        Weapon weapon = (Weapon)m_Actor.GetEquip(Actor.EquipEnum.Weapon);

        // Destroyed or otherwise invalid targets are treated as no target.
        if (!Global.IsValidObject(selectTarget))
            selectTarget = null;

        // The lock releases in the same call that finds both attack animations stopped, and
        // processing then continues normally.
        if (m_lockAI)
        {
            if(!AnimationManager.IsPlaying(transform, m_currentAttackAnim) && !AnimationManager.IsPlaying(transform, m_currentAttackEndAnim))
            {
                m_lockAI = false;
            }
            else
            {
                return;
            }
        }

        // With no explicit target or point, the actor keeps attacking its previous target while it
        // stays valid and in range.
        if (selectTarget == null && selectPoint == Actor.INVALID_POS && LastTarget && m_Actor.IsInAttackRadius(LastTarget) && Global.IsValidObject(LastTarget))
        {
            selectTarget = LastTarget;
        }
            
        // An actor that was attacking loses its target: it goes idle, stops and locks. The lock is
        // lifted on a later call once no attack animation is playing.
        if(m_Actor.ActorState == Actor.State.Attack && m_hasTarget && !Global.IsValidObject(LastTarget) && !m_lockAI)
        {
            m_Actor.ActorState = Actor.State.Idle;
            m_hasTarget = false;
            m_lockAI = true;
            m_Actor.SetActorStop(true);
            return;
        }


        // check Battle cc taunt, select new target
        if (m_Actor.BuffCare(Buff.BuffCareEnum.TARGET_SELECT, ref cc, ref cp) && Global.IsValidObject(cc))
        {
            // A taunt replaces even a target chosen by the player.
            selectTarget = cc;
        }


        // Stored before the weapon check, so GetBaseAITarget and CountNewPoint see it even when no
        // weapon is equipped.
        m_selectTarget = selectTarget;
        // Without a weapon the actor neither attacks nor moves here.
        if (weapon)
        {
            if (selectTarget)
            {
                LastTarget = selectTarget;
                if (m_Actor.IsInAttackRadius(selectTarget))
                {
                    // Only Actor or StationaryActor targets are attacked; any other object in
                    // range gets no action.
                    if (selectTarget.GetComponent<Actor>() || selectTarget.GetComponent<StationaryActor>())
                        UpdateAttack(weapon, selectTarget);
                }
                // Move to selected target
                else if (!AnimationManager.IsPlaying(transform, m_currentAttackAnim) && !AnimationManager.IsPlaying(transform, m_currentAttackEndAnim))
                {
                    SetPositionAndMove(selectTarget);
                }
            }
            else
            {
                // With no target the actor stops where it last was.
                m_Actor.TargetMovePosition = m_Actor.LastPos;
                m_Actor.SetActorStop(true);
            }
        }

        // Reached on every call that does not return early, so the select circle follows the
        // actor.
        FixSelectPoint();
    }

    /// <summary>
    /// Skips the buff, range and lock checks of BaseAI and goes straight to UpdateAttack.
    /// </summary>
    public virtual void Attack(GameObject target)
    {
        Weapon weapon = (Weapon)m_Actor.GetEquip(Actor.EquipEnum.Weapon);

        UpdateAttack(weapon, target);
    }

    public virtual void UpdateAttack(Weapon weapon, GameObject target)
    {

    }

    /// <summary>
    /// Starts the Actor's attack cooldown.
    /// </summary>
    public virtual void PostAttack()
    {
        m_Actor.SetAttackCoolDown();
    }
    
    /// <summary>
    /// Enemy-tagged objects head for the nearest point on the target's bounds. Character-tagged
    /// ones do the same unless pathfinding already failed, in which case the user target is cleared
    /// and the old move position kept. Every tag is un-stopped afterwards.
    /// </summary>
    public virtual void SetPositionAndMove(GameObject selectTarget)
    {
        // If is enemy, try to find a closest point from the target's collider
        if(gameObject.tag == Global.ENEMY_TAG)
        {
            m_Actor.TargetMovePosition = FindClosetPoint(selectTarget);
        }
        // Select the target and make it the new center point
        else if(gameObject.tag == Global.CHARACTER_TAG)
        {
            if(m_Actor.CantFindTheWayToPoint)
            {
                // unable to reach the point, the point is blocked 
                m_Actor.SetUserSelectTarget(null);
            }
            else
            {
                m_Actor.TargetMovePosition = FindClosetPoint(selectTarget);
            }
        }

        m_Actor.SetActorStop(false);
        return;
    }

    /// <summary>
    /// Uses the target's collider bounds, so the target needs a collider; a null target yields
    /// Vector3.zero.
    /// </summary>
    public Vector3 FindClosetPoint(GameObject target)
    {
        Vector3 closetPoint = Vector3.zero;
        if (target)
        {
            closetPoint = target.collider.ClosestPointOnBounds(m_Actor.LastPos);
        }
        return closetPoint;
    }

    public void FixSelectPoint()
    {
        if (m_Actor)
        {
			// Move the select circle to current position
            m_Actor.SetUserSelectCirclePos(m_Actor.LastPos);
        }
    }

    /// <summary>
    /// Picks a random spot around the current target by spinning a fixed offset about the Y axis.
    /// Because the offset is (d, 0, d), the point lies d·√2 from the target. Example: radius 2 and
    /// scale 1.5 give d = 3 and a distance of about 4.24.
    /// </summary>
    public void CountNewPoint()
    {
        if (m_selectTarget)
        {
            float distance = m_Actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_RADIUS) * m_Actor.CantFindTheWayScale;
            Vector3 forward = m_selectTarget.transform.TransformDirection(Vector3.forward);

            Quaternion z_dir = UnityEngine.Random.rotation;
            // Zeroing x and z and renormalising leaves a pure rotation about Y; a zero length
            // falls back to identity.
            z_dir.z = 0;
            z_dir.x = 0;
            float z_len = Mathf.Sqrt(z_dir.y * z_dir.y + z_dir.w * z_dir.w);
            z_dir = z_len > 0.0f ? new Quaternion(0, z_dir.y / z_len, 0, z_dir.w / z_len) : Quaternion.identity;

            forward = z_dir * forward;

            forward = z_dir * new Vector3(distance, 0, distance) + m_selectTarget.transform.position;

            m_Actor.TargetMovePosition = forward;
        }
    }

    /// <summary>
    /// Runs on every BaseAI call while the dizzy buff lasts, so the actor stays stopped with no
    /// animation.
    /// </summary>
    public void DoDizzy()
    {
        m_Actor.SetActorStop(true);

        AnimationManager.StopAnimation(transform);
    }

    public void UnDoDizzy()
    {
    }

    // these 2 function is to check this character should use skill animation or attack animation
    public bool IsPlayingSkillAnim()
    {
        // Counts a skill as playing while it is casting or in use, or while its use or use-end
        // animation runs. The loop checks every skill without stopping early.
        bool skillPlaying = false;
        // loop all actor skill (include buff skill and debuff skill)
        for (int i = 0; i < m_Actor.GetSkillNum(true); i++)
        {
            Skill sk = m_Actor.GetSkill(i);
            if (sk)
            {
                if (sk.State == Skill.SKILL_STATE.CASTING ||
                    sk.State == Skill.SKILL_STATE.USING ||
                    AnimationManager.IsPlaying(transform, sk.m_useAnimation) ||
                    AnimationManager.IsPlaying(transform, sk.m_useEndAnimation))
                {
                    skillPlaying = true;
                }
            }
        }

        return skillPlaying;
    }

    /// <summary>
    /// Returns the attack animations of the first active self-buff skill that names both. A buff
    /// with only one name set still overwrites the out values, so they can be non-null even when
    /// this returns false.
    /// </summary>
    public bool UseSkillAttackAnim(out string attack, out string attackend)
    {
        bool useSkillAttack = false;
        attack = null; attackend = null;
        for (int i = 0; i < m_Actor.GetSkillNum(true); i++)
        {
            Skill sk = m_Actor.GetSkill(i);
            if (sk && sk is SelfBuffSkill &&
                ((SelfBuffSkill)sk).BuffExist)
            {
                attack = ((SelfBuffSkill)sk).m_attackAnimation;
                attackend = ((SelfBuffSkill)sk).m_attackEndAnimation;
                if (attack != string.Empty && attack != null &&
                    attackend != string.Empty && attackend != null)
                {
                    useSkillAttack = true;
                    break;
                }
            }
        }

        return useSkillAttack;
    }

    public virtual void Destroy()
    {

    }
	/// <summary>
	/// Halts the actor, zeroes hitpoints, switches to the Die state and plays the death animation
	/// before any screen effect.
	/// </summary>
	public virtual void Die()
	{
		m_Actor.SetActorStop(true);
		m_Actor.Hitpoint = 0.0f;
		m_Actor.ActorState = Actor.State.Die;
		AnimationManager.PlayAnimation(transform, Global.Animation_Die);

        // nvidia
        if (m_Actor)
        {
            // Certain mesh prefab names trigger a full or small bloom effect, but only when a
            // UIGameManager is active.
            if (m_Actor.m_meshPrefab.name == "Domo_Boss" || m_Actor.m_meshPrefab.name == "LaserLauncher" || m_Actor.m_meshPrefab.name == "MissileLauncher")
            {
                if (UIGameManager.Active) UIGameManager.Active.PlayNvidiaEffect("Bloom");
            }
            if (m_Actor.m_meshPrefab.name == "BadRobot" || m_Actor.m_meshPrefab.name == "BadRobot_Explode")
            {
                if (UIGameManager.Active) UIGameManager.Active.PlayNvidiaEffect("Bloom_Small");
            }
        }
    }

    /// <summary>
    /// The base stat getters ignore level and return the Actor's fixed fields. Without an Actor
    /// they return 0, except defence, which returns -1.
    /// </summary>
    public virtual float GetBasicMaxExp(int level)
    {
        if (m_Actor)
            return m_Actor.m_exp;
        return 0;
    }

    public virtual float GetBasicMaxHp(int level)
    {
        if(m_Actor)
            return m_Actor.m_hp;
        return 0;
    }

    public virtual float GetBasicAttack(int level)
    {
        if (m_Actor)
            return m_Actor.m_attackPower;
        return 0;
    }

    public virtual float GetBasicDefence(int level)
    {
        if (m_Actor)
            return m_Actor.m_defence;
        return -1;
    }

    /// <summary>
    /// A neutral damage multiplier of 1.0 for subclasses to override.
    /// </summary>
    public virtual float DamageAdjust()
    {
        return 1.0f;
    }
}
