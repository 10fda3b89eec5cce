/*
 * A spawned skill object (a turret-style robot, a black hole or a time freeze) that lives for a
 * duration taken from skill data, puts a buff on every target actor within a radius and can shoot
 * bullets at the nearest one. SetSkillType must run before Start, because Start reads the owner
 * skill type and the skill user to find the skill level and its data. Each unpaused frame, Update
 * counts down the cooldown and the lifetime, scans the level's enemy or character list, and adds
 * or removes the buff by distance. On expiry it removes its buffs, gives the over-buff to actors
 * the time freeze touched, and destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class Robot : MonoBehaviour {
    /// <summary>
    /// Inspector radius. Start overwrites it with the skill data radius, but the distance tests use
    /// m_checkRealRadius.
    /// </summary>
    public float m_checkRaiuds = 1.0f;
    /// <summary>
    /// Picks which level list is scanned: ENEMY_TAG scans enemies, and any other value scans
    /// characters.
    /// </summary>
    public string m_effectTag = Global.ENEMY_TAG;
    public float m_attackTime = 1.0f;
    public int m_shootPow = 1;
    public GameObject m_sendBullet;
    public GameObject m_sendBufferPerfab;
    public GameObject m_sendOverBufferPerfab;
    /// <summary>
    /// Inactive instances made in Start and passed to AddBuff. Whether m_sendBufferCopy exists
    /// decides if any buff logic runs at all.
    /// </summary>
    private GameObject m_sendBufferCopy;
    private GameObject m_sendOverBufferCopy;
    public float m_durationTime;
    /// <summary>
    /// Counts down each frame. A bullet fires once it is at or below zero, and it starts at 0 so
    /// the first shot can go as soon as a target is set.
    /// </summary>
    private float m_attackCooldown;
    private float m_checkRealRadius = 1.0f;
    private float m_lifeTime = 1.0f;
    private Skill.SKILL_TYPE m_OwnerSkillType = Skill.SKILL_TYPE.NONE;
    private GameObject m_skillUser;
    /// <summary>
    /// Current bullet target. It stays the target as long as it is valid and inside the radius.
    /// </summary>
    private GameObject m_lastEnmey;
    /// <summary>
    /// Unique actors this object has buffed. The black hole counts them for the achievement, and
    /// the time freeze uses them to pick who gets the over-buff.
    /// </summary>
    private List<GameObject> m_effectObjectlist = new List<GameObject>();
    /// <summary>
    /// Becomes true after the first full scan. From then on the time freeze skips every actor until
    /// it expires, so only actors in range on that first scan get the slow buff.
    /// </summary>
    private bool initFreeze;
    private Transform m_textTransform;
    /// <summary>
    /// Only the black hole sets this. While it is positive, Update returns early, so lifetime and
    /// cooldown do not tick yet.
    /// </summary>
    private float m_blackHoleWaitTime;
    // Use this for initialization
    void Start() {
        if (m_sendBufferPerfab)
        {
            m_sendBufferCopy = (GameObject)GameObject.Instantiate(m_sendBufferPerfab);
            // Disabled so the copies act only as buff templates.
            m_sendBufferCopy.active = false;
        }
        if (m_sendOverBufferPerfab)
        {
            m_sendOverBufferCopy = (GameObject)GameObject.Instantiate(m_sendOverBufferPerfab);
            m_sendOverBufferCopy.active = false;
        }
        int skilllvl = Global.GetActorSkillLevel((int)m_OwnerSkillType, m_skillUser.GetComponent<Actor>());
        SkillData data = DataTables.GetSkillData((int)m_OwnerSkillType, skilllvl);
        // When no data is found, the inspector values of duration and radius are kept.
        if (data != null)
        {
            m_durationTime = data.m_duration;
            m_checkRaiuds = data.m_radius;
            m_checkRealRadius = m_checkRaiuds;
            switch (m_OwnerSkillType)
            {
                case Skill.SKILL_TYPE.BLACK_HOLE:
                    if(LevelInfo.Active)
                        LevelInfo.Active.ActiveBlackHole = this;
                    m_blackHoleWaitTime = 1.0f;
                    break;
                case Skill.SKILL_TYPE.TIME_FREEZE:
                    if (LevelInfo.Active)
                        LevelInfo.Active.ActiveTimeFreeze = this;

                    if (m_sendBufferCopy)
                    {
                        initFreeze = false;
                        // Squared, this gives 10000, so the freeze reaches actors up to 100 units
                        // away, not just the skill radius.
                        m_checkRealRadius = 100.0f;
                        Buff bf = m_sendBufferCopy.GetComponent<Buff>();
                        if (bf)
                        { bf.m_buffTime = m_durationTime; }
                        bf = m_sendOverBufferCopy ? m_sendOverBufferCopy.GetComponent<Buff>() : null;
                        if (bf)
                        { bf.m_buffTime = data.m_slowTime; }
                    }
                    break;
            }
        }

        m_attackCooldown = 0;
        // Lifetime starts at the full duration, which is the skill value or the inspector value if
        // no data was found.
        m_lifeTime = m_durationTime;
        m_lastEnmey = null;
        m_textTransform = transform.FindChild("Text");
    }
    /// <summary>
    /// Must be called before Start. It also clears the freeze flag and the affected list.
    /// </summary>
    public void SetSkillType(Skill.SKILL_TYPE type, GameObject skillUser)
    {
        m_skillUser = skillUser;
        m_OwnerSkillType = type;
        initFreeze = false;
        m_effectObjectlist.Clear();
    }

    // Update is called once per frame
    void Update() {
        // A paused game stops all timers, including the black hole delay.
        if (LevelInfo.GAME_PAUSE)
            return;
        if (m_blackHoleWaitTime > 0)
        {
            m_blackHoleWaitTime -= Time.deltaTime;
            return;
        }
        // Worked out before the scan, so on the expiry frame the loop runs cleanup instead of
        // adding buffs.
        bool isDestory = false;
        m_attackCooldown -= Time.deltaTime;
        m_lifeTime -= Time.deltaTime;
        if (m_lifeTime < 0)
            isDestory = true;

        if (m_textTransform)
        {
            TextMesh textMesh = m_textTransform.GetComponent<TextMesh>();
            // The countdown is truncated to whole seconds, so 2.7 left shows as "2".
            if (textMesh) { textMesh.text = ((int)m_lifeTime).ToString(); }
        }
        if (LevelInfo.Active)
        {
            GameObject[] targetObjs;
            // ToArray scans a snapshot, so changes to the level list during the loop do not affect
            // it.
            if (m_effectTag == Global.ENEMY_TAG)
                targetObjs = LevelInfo.Active.m_currentEnemyObjects.ToArray();
            else
                targetObjs = LevelInfo.Active.m_currentCharObjects.ToArray();
            bool isFindNearestEnemy = true;
            //check the lastest target still checking or not
            if (m_sendBullet && Global.IsValidObject(m_lastEnmey))
            {
                // A target still inside the radius is kept, and no search for a nearer one takes
                // place this frame.
                if ((m_lastEnmey.transform.position - gameObject.transform.position).sqrMagnitude < (m_checkRealRadius * m_checkRealRadius))
                {
                    isFindNearestEnemy = false;
                }
                else
                {
                    m_lastEnmey = null;
                }
            }
            foreach (GameObject gobj in targetObjs)
            {
                if (!gobj)
                    continue;
                Actor gObjActor = gobj.GetComponent<Actor>();
                if (!gObjActor)
                    continue;
                if (!isDestory)
                {
                    //Time freeze correct flow 
                    //Time creae-> check target and add a slow effect
                    //Time after-> set object freeze effect , and remove the slow effect.
                    if (m_OwnerSkillType == Skill.SKILL_TYPE.TIME_FREEZE && initFreeze)
                        continue;
                    float sqrDist = (gobj.transform.position - gameObject.transform.position).sqrMagnitude;
                    // Squared distances avoid a square root. With a radius of 3, an actor at
                    // distance 2 gives 4 < 9 and counts as in range.
                    bool inRangeActor = sqrDist < (m_checkRealRadius * m_checkRealRadius);
                    if (inRangeActor)
                    {
                        if (m_sendBufferCopy)
                        {
                            // Called every frame for every in-range actor.
                            gObjActor.AddBuff(m_sendBufferCopy, gameObject, gobj);
                            if (m_OwnerSkillType == Skill.SKILL_TYPE.BLACK_HOLE)
                            { 
                                //Black hole logic
                                if (m_effectObjectlist.IndexOf(gobj) == -1)
                                {
                                    // Each actor is counted once. Once the list holds 10 or more,
                                    // every further new actor reports the achievement again.
                                    m_effectObjectlist.Add(gobj);
                                    //give achievement
                                    if (m_effectObjectlist.Count >= 10)
                                    {
                                        if (Global.IsNetWork)
                                        {
                                            // On the network, only the owning client of the skill
                                            // user reports it.
                                            if (m_skillUser && m_skillUser.networkView && m_skillUser.networkView.isMine)
                                            {
                                                AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_ExtremeBlack);
                                            }
                                        }
                                        else
                                        {
                                            AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_ExtremeBlack);
                                        }
                                    }
                                }
                            }
                            else if (m_OwnerSkillType == Skill.SKILL_TYPE.TIME_FREEZE)
                            { if (m_effectObjectlist.IndexOf(gobj) == -1) { m_effectObjectlist.Add(gobj); } }
                        }
                        // bullet only player call it
                        if (m_sendBullet && isFindNearestEnemy)
                        {
                            // Keeps the closest in-range actor seen so far. The first valid one is
                            // taken, and later ones replace it only if they are strictly nearer.
                            if (!Global.IsValidObject(m_lastEnmey))
                            {
                                m_lastEnmey = gobj;
                            }
                            else
                            {
                                float dist = (gobj.transform.position - gameObject.transform.position).sqrMagnitude;
                                float lastDist = (m_lastEnmey.transform.position - gameObject.transform.position).sqrMagnitude;
                                if (dist < lastDist)
                                {
                                    m_lastEnmey = gobj;
                                }
                            }
                        }
                    }
                    else
                    {
                        // An actor that leaves the radius loses the buffs this object gave it.
                        if (m_sendBufferCopy)
                            gObjActor.DelSomeBodySendBuff(gameObject);
                    }
                }
                else //remove robot died
                {
                    // At expiry, every scanned actor loses this object's buffs, whether or not it
                    // is in range.
                    if (m_sendBufferCopy)
                        gObjActor.DelSomeBodySendBuff(gameObject);
                    if (m_sendOverBufferCopy && m_OwnerSkillType == Skill.SKILL_TYPE.TIME_FREEZE)
                    {
                        //send over buffer to targets
                        if (m_effectObjectlist.IndexOf(gobj) != -1)
                            gObjActor.AddBuff(m_sendOverBufferCopy, gameObject, gobj);
                    }
                    
                }
            }
            // Set only when a level is active, and only after the whole scan has run.
            initFreeze = true;
            //send bullet to target
            if (m_attackCooldown <= 0 && Global.IsValidObject(m_lastEnmey) && m_sendBullet && transform.collider)
            {
                // Bounds center plus extents is the maximum corner of the collider, which is where
                // the bullet spawns.
                Vector3 bullpos = transform.collider.bounds.center + transform.collider.bounds.extents;
                GameObject tempBullet =
                  (GameObject)GameObject.Instantiate(m_sendBullet, bullpos, Quaternion.Euler(0, 0, 0));
                Bullet bullet = tempBullet.GetComponent<Bullet>();
                Actor action = m_lastEnmey.GetComponent<Actor>();
                if (bullet && action)
                {
                    bullet.SetTarget(m_lastEnmey);
                    // Damage is one eighth of the target's max HP, so 400 max HP gives 50 damage.
                    bullet.SetDamage(action.GetActorAttr(Attribute.AttributeEnum.MaxHP) * 0.125f);
                    // The cooldown resets only when both the Bullet and the target Actor are
                    // found.
                    m_attackCooldown = m_attackTime;
                }
            }

            //remove robot
            if (isDestory)
                Destroy(gameObject);
        }
    }
    /// <summary>
    /// These bodies are empty, so calls to them do nothing on this object.
    /// </summary>
    void PlayHurtEffect() { }
    void SetAttacker(GameObject attacker) { }
    void OnApplyDamage() { }
}
