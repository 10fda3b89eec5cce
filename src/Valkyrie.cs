/*
 * A skill that picks up to m_maxHitNum of the nearest enemies or friends within m_effectRadius,
 * then places one animated effect on a target per tick. IsCanUse loads damage and hit count from
 * the skill table and fills m_aimObject; Using starts the repeated logic calls. m_count is the
 * shared cursor: logic advances it, and UseOver waits until it covers every selected target and
 * all effect animations have stopped. UseOver then sends StarExplode to the effects and sets the
 * skill to WAITED.
 */
using UnityEngine;

public class Valkyrie : Skill
{
    /// <summary>
    /// Fixed capacity of the target and effect arrays; SetMaxHitNum keeps m_maxHitNum within 1 to
    /// this size.
    /// </summary>
    private const int m_aimListSize = 10;
    GameObject[] m_aimObject = new GameObject[m_aimListSize];
    GameObject[] m_aimEffectObject = new GameObject[m_aimListSize];
    /// <summary>
    /// m_count is the next target slot logic will handle, reset in WaitingSelect; m_SelectNum is
    /// how many targets FindTaget found.
    /// </summary>
    private int m_count = 0;
    private int m_SelectNum = 0;

    public Skill.TargetType m_tagetType = Skill.TargetType.Enemy;
    public float m_effectRadius = 5.0f;
    public float m_damage = 30.0f;
    public float m_Interval = 0.5f;
    public int m_maxHitNum = 3;
    public GameObject m_targetEffectPrefab;
    public GameObject m_ExplosionPerfab;



    protected override bool IsCanUse()
    {
        // If the table has no row for this level, the inspector values for damage and hit count
        // stay in use.
        int iLevel = Global.GetActorSkillLevel((int)m_skillType, m_skillUser.GetComponent<Actor>());
        SkillData data = DataTables.GetSkillData((int)m_skillType, iLevel);

        if (data != null)
        {
            m_damage = data.m_attack_power;
            SetMaxHitNum(data.m_valkyrie_number);
        }

        // With no target in range, the skill cannot be used.
        m_SelectNum = FindTaget();
        if (m_SelectNum <= 0)
        {
            return false;
        }
        return true;
    }

    protected override void WaitingSelect()
    {
        base.WaitingSelect();

        m_count = 0;
    }
    public void SetMaxHitNum(int num)
    {
        // Values outside 1 to 10, such as 0 or 11, leave the previous limit in place.
        if (num > 0 && num <= m_aimListSize)
        {
            m_maxHitNum = num;
        }

    }
    /// <summary>
    /// Returns the number of targets written to the front of m_aimObject, or 0 when there is no
    /// skill user.
    /// </summary>
    int FindTaget()
    {

        int iIndex = 0;

		if (null != m_skillUser)
        {
        
	        GameObject[] SelectList = null;
	
	        if (m_tagetType == TargetType.Enemy)
	        {
	            SelectList = LevelInfo.Active.m_currentEnemyObjects.ToArray();
	        }
	        else if (m_tagetType == TargetType.Friend)
	        {
	            SelectList = LevelInfo.Active.m_currentCharObjects.ToArray();
	        }
	
	
	        // Swap sort by squared distance to the user, nearest first. Pairs involving a null
	        // entry are never compared, so null entries stay in place.
	        for (int i = 0; i < SelectList.Length; ++i)
	        {
	            for (int j = i + 1; j < SelectList.Length; ++j)
	            {
	                if (SelectList[i] && SelectList[j])
	                {
	                    Vector3 skillUser = m_skillUser.transform.position;
	                    float srcTargetPos = (SelectList[i].transform.position - skillUser).sqrMagnitude;
	                    float dstTargetPos = (SelectList[j].transform.position - skillUser).sqrMagnitude;
	
	                    if (dstTargetPos < srcTargetPos)
	                    {
	                        GameObject temp = SelectList[i];
	                        SelectList[i] = SelectList[j];
	                        SelectList[j] = temp;
	                    }
	                }
	            }
	        }
	
	        for (int i = 0; i < SelectList.Length; ++i)
	        {
	            if (SelectList[i])
	            {
	                // Squared distances avoid a square root; with radius 5, a target counts when
	                // its squared distance is under 25.
	                if (((SelectList[i].transform.position - m_skillUser.transform.position).sqrMagnitude < (m_effectRadius * m_effectRadius)))
	                {
	                    m_aimObject[iIndex] = SelectList[i];
	                    iIndex++;
	                    if (iIndex >= m_maxHitNum)
	                        break;
	                }
	            }
	        }
    	}

        return iIndex;
    }

    protected override void Using()
    {
        base.Using();
        // The first call comes after 0.1 seconds, then one every m_Interval seconds.
        InvokeRepeating("logic", 0.1f, m_Interval);
    }


    protected override void UseOver()
    {

        // Waits until logic has visited every selected slot before checking the animations.
        if (m_count >= m_SelectNum)
        {

            CancelInvoke("logic");
            bool bAllFinish = true;
            // Any effect still playing the Valkyrie clip keeps the skill in use, and UseOver
            // checks again on its next call.
            foreach (GameObject go in m_aimEffectObject)
            {
                if (go && go.animation.IsPlaying(Global.Animation_Valkyrie))
                {
                    bAllFinish = false;
                }
            }

            if (bAllFinish)
            {
                foreach (GameObject go in m_aimEffectObject)
                {
                    if (go)
                    {
                        // Effects without a StarExplode receiver are ignored.
                        go.SendMessage("StarExplode", SendMessageOptions.DontRequireReceiver);
                    }
                }
                State = SKILL_STATE.WAITED;
            }
        }

    }

    /// <summary>
    /// Handles only slot m_count. A null target is counted and the loop reaches the next slot at
    /// once, so a run of null slots is cleared in one call, while a real target gets an effect and
    /// ends the call.
    /// </summary>
    void logic()
    {
        for (int i = 0; i < m_aimObject.Length; i++)
        {
            if (m_count == i)
            {
                if (m_aimObject[i] == null)
                {
                    m_count++;
                }
                else if (m_targetEffectPrefab)
                {
                    GameObject effectGO = (GameObject)Instantiate(m_targetEffectPrefab, m_aimObject[i].transform.position, m_aimObject[i].transform.rotation);
                    Animation ani = effectGO.GetComponent(typeof(Animation)) as Animation;
                    if (ani)
                    {
                        m_aimEffectObject[i] = ani.gameObject;
                        ani.transform.parent = m_aimObject[i].transform;
                        ani.wrapMode = WrapMode.Once;
                        // The effect plays once at 0.6 speed; UseOver polls this clip to tell when
                        // it ends.
                        ani[Global.Animation_Valkyrie].speed = 0.6f;
                        ani.Play(Global.Animation_Valkyrie);

                        ValkyrieEffect valkyrie = m_aimEffectObject[i].GetComponent<ValkyrieEffect>();
                        if (valkyrie)
                        {
                            // Damage and user are passed to the effect only when the skill user
                            // has an Actor component.
                            Actor user = m_skillUser.GetComponent(typeof(Actor)) as Actor;
                            if (user)
                            {
                                valkyrie.SetDamage(m_damage);
                                valkyrie.SetUser(m_skillUser);
                                valkyrie.SetPlayHurt(true);
                            }
                        }
                        m_count++;
                        break;

                    }

                }
                else
                {

                    m_count++;

                }
            }
        }
    }
    public override void Destroy()
    {

        // Effects still present are destroyed along with the skill's own object.
        foreach (GameObject go in m_aimEffectObject)
        {
            if (go) Destroy(go);
        }
        Destroy(this.gameObject);
    }

}
