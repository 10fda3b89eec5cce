/*
 * Base skill component and its per-frame state machine. UseSkill starts a ready, off-cooldown
 * skill by setting STAR_USE. Update then advances one state per frame through StarUse,
 * WaitingSelect and Casting, which after m_castTime seconds spawns the use effect and calls Using.
 * Using starts the cooldown and sets USE_OVER, and UseOver returns to WAITED. Subclasses override
 * these steps, and the cooldown counts down in Update unless the level is paused.
 */
using UnityEngine;
using System;

public class Skill : MonoBehaviour {
	
	public enum TargetType
	{
		Friend,
		Enemy,
	}
	
	public enum SKILL_TYPE
	{
		NONE	=	-1,
		
		VALKYRIE		,//  女武神
		ENERGYORB		,//  能量球
		FASTRELOAD		,//  快速重装
		MINE		,//  地雷
		ADRENALINE		,//  肾上腺激素
		BLACK_HOLE		,//
		TIME_FREEZE		,//  时间冻结
		DEFLECTION_SHIELD,//     反射护盾
		STRENGTHEN,//     冷却缩短
		VACUUM,//吸取金币
			
		MAX_NUM,

	}
	
	
	public enum SKILL_STATE{
		WAITED	,//冷却结束，可使用
		STAR_USE ,//技能刚刚被选中
		WAITING_SELECT,//等待玩家选择释放目标
		CASTING	, //技能前摇
		USING	,//正在释放中
		USE_OVER,//释放结束
		PASSIVE	,//被动技能 一直使用
	}
	
	public enum RadiusPointType{
		Myself,
		UserSelectPoint,
	}
	
	public enum  SkillCareEnum{
		AUTO_PICKUP,
		SKILL_CD,
	}
	
	public enum SKILL_CARE{
		ALL_COOL_DOWN,	
	}
	
	
	
	
	
	
	public GameObject m_effectPerfab;
	public string UI_NAME = "Skill_Girl_Summon";
	public float		m_castTime; // 使用技能之前的前摇时间
	
	public string		m_useAnimation = "skill";
	public string		m_useEndAnimation = "skill_end";
	public Global.CharIndex	m_SkillOwnerType;
	public SKILL_TYPE	m_skillType;
	
	public int			m_unlockLevel = 1;
	public int			m_describeId;
	public int			m_nameTextId;
	
	public int			m_Order;
	public bool  		m_isPassiveSkill;
	
	
	/// <summary>
	/// Seconds spent casting so far; reset to 0 on entering CASTING and set to -1 once the skill
	/// has fired.
	/// </summary>
	protected float m_curCast;
	protected GameObject m_skillUser;
	
	private SKILL_STATE m_state;
	

	/// <summary>
	/// True in every state but WAITED, passive skills included.
	/// </summary>
	public bool IsUsing()
	{
		if (State != SKILL_STATE.WAITED)
		{
			return true;
		}
		return false;
	}

	public SKILL_STATE State
	{
		get{
			return m_state;
		}
		// Entering CASTING always restarts the cast timer, so overrides that want a shorter
		// wind-up must adjust m_curCast after setting the state.
		set{
			m_state = value;
			if(m_state == SKILL_STATE.CASTING){
				m_curCast = 0f;
			}
		}
	}
	
	/// <summary>
	/// Seconds left before reuse; 0 means ready, and UpdateCoolDown never leaves it below 0.
	/// </summary>
	private float m_coolDown;


	/// <summary>
	/// Base cooldown length in seconds, before actor adjustments.
	/// </summary>
	public float m_coolDownTime;

	void Awake(){
		
	}
	
	public virtual void Start(){
	}
	
	public void SetUser(GameObject user){
		m_skillUser = user;
	}
	
	/// <summary>
	/// Only character users are adjusted. If the actor's SKILL_CD care query succeeds, param[0] is
	/// used as a fraction of the base, so 10 s with -0.2 gives 8 s.
	/// </summary>
	public float GetCurrentCoolDown(){
		float rtnCoolDown = m_coolDownTime;
		if(m_skillUser && m_skillUser.tag == Global.CHARACTER_TAG)
		{
			Actor myActor = m_skillUser.GetComponent<Actor>();
			if(myActor)
			{
				float [] param = new float[Global.CARE_PARAM_NUM];
				if(myActor.ActorSkillCare(SkillCareEnum.SKILL_CD,ref param))
				{
					rtnCoolDown += rtnCoolDown * param[0];
				}
				
			}
		}
		
		return rtnCoolDown;
	}
	
	protected void SetCoolDown(float coolDown){
		m_coolDownTime = coolDown;
	}
	
	protected void ResetCoolDown(){
		m_coolDown = GetCurrentCoolDown();
	}
	
	public void UpdateCoolDown(float time){
		float oldValue = m_coolDown;
		
		m_coolDown -= time;
		if(oldValue > 0f && m_coolDown <= 0f)
		{
			if(m_skillUser && m_skillUser.tag == Global.CHARACTER_TAG)
			{
				Actor myActor = (m_skillUser.GetComponent(typeof(Actor)) as Actor);
				if(myActor)
				{
					for (int i=0;i<Actor.GetSkillSize();i++)
					{
						Skill skill = myActor.GetSkill(i);
						if(skill && skill.gameObject.GetInstanceID() == gameObject.GetInstanceID())
						{
							break;
						}
					}
				}
			}
		}
		if(m_coolDown <0){
			m_coolDown = 0;
		}
	}
	
	public bool IsCoolDown(){
		if(m_coolDown <= 0f){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Truncates toward zero, so 2.7 s left reads as 2.
	/// </summary>
	public int GetLeftCoolDown(){
		int leftSec = (int)m_coolDown;
		return leftSec;
	}
	public void InitSkillData(int dataId){
		
	}
	
	protected virtual void Waited()
	{
		
	}
	protected virtual void StarUse()
	{
		State = SKILL_STATE.WAITING_SELECT;
	}
	protected virtual void WaitingSelect()
	{
		State = SKILL_STATE.CASTING;
	}
	
	private void PlayUseEffect()
	{
		if(m_effectPerfab)
		{
			GameObject showEffect = (GameObject)Instantiate(m_effectPerfab,
			                                                m_skillUser.transform.position,m_skillUser.transform.rotation) ;
			showEffect.transform.parent = m_skillUser.transform;
		}
	}
	
	private void PlayGeneralEffect()
	{

		
	}
	
	
	protected virtual void Casting()
	{
		// -1 marks a cast that already fired, so the effect and Using run once per cast.
		if(m_curCast != -1f){
			if(m_curCast >= m_castTime)
			{
				m_curCast = -1f;
				
				PlayGeneralEffect();
				StartAnimationAndEffect();

			}else{
				m_curCast += Time.deltaTime;
			}
		}
		
	}
	
	protected void StartAnimationAndEffect(){
		if(m_skillUser)
		{
			PlayUseEffect();
			Using ();
		}else{
			State = SKILL_STATE.USING;
		}
	}
	
	protected virtual void Using()
	{
		// Cooldown starts when the skill takes effect, not when it is requested.
		ResetCoolDown();
		State = SKILL_STATE.USE_OVER;
	}
	
	protected virtual void UseOver()
	{
		State = SKILL_STATE.WAITED;
		
	}
	
	
	public virtual void PassiveUpdate()
	{
		
	}
	
	/// <summary>
	/// The user is stored before IsCanUse so overrides can inspect it. A skill not in WAITED is
	/// reported as in use.
	/// </summary>
	public virtual bool UseSkill(GameObject mySelf)
	{
		if(State == SKILL_STATE.PASSIVE)
		{
			ScreenInfo.AddInfo("THIS IS A PASSIVE SKILL !!!");
			return false;
		}
		
		if(IsCoolDown())
		{
			m_skillUser = mySelf;
			if(IsCanUse())
			{
				if(State == SKILL_STATE.WAITED)
				{
					State = SKILL_STATE.STAR_USE;
					return true;
				}
				else{
					ScreenInfo.AddInfo("IN USING");	
				}
			}
		}
		else 
		{
			ScreenInfo.AddInfo("NOT COOL DOWN!!!");
		}
		return false;
	}
	
	protected virtual bool IsCanUse()
	{
		return true;
	}
	
	public virtual bool SkillCare(SkillCareEnum careType,ref float [] param)
	{
		return false;
	}
	
	/// <summary>
	/// The base version adds nothing to any attribute; AttributePassiveSkill returns real bonuses.
	/// </summary>
	public virtual  float CalculationAttr(float baseValue,Attribute.AttributeEnum attrEnum)
	{
		float rtnAttrCalculationValue = 0f;
		
		switch(attrEnum)
		{
		
		case Attribute.AttributeEnum.MaxHP:
			break;
			
		case Attribute.AttributeEnum.DEFENCE:
			break;
		
		case Attribute.AttributeEnum.ATTACK_POW:
			break;
		
		case Attribute.AttributeEnum.MOVE_SPEED:
			break;
		
		case Attribute.AttributeEnum.ROTAT_SPEED:
			break;
		
		case Attribute.AttributeEnum.ATTACK_TAB:
			break;
		
		case Attribute.AttributeEnum.ATTACK_RADIUS:
			break;
		
		case Attribute.AttributeEnum.AC:
			break;
			
		}
			
		return rtnAttrCalculationValue;
	}
	
	
	void Update(){
		
		// While paused, neither cooldowns nor states advance.
		if (LevelInfo.GAME_PAUSE)
			return;
		
		UpdateCoolDown(Time.deltaTime);
		SkillUpdate();
		
		
	}
	
	
	
	public virtual void SkillUpdate(){
		switch(State)
		{
		case SKILL_STATE.WAITED:		
			Waited();
			break;
			
		case SKILL_STATE.STAR_USE:
			StarUse();
			break;
			
		case SKILL_STATE.WAITING_SELECT:			
			WaitingSelect();		
			break;
			
		case SKILL_STATE.CASTING:
			Casting();		
			break;
			
		case SKILL_STATE.USING:		
			Using();		
			break;
			
		case SKILL_STATE.USE_OVER:		
			UseOver();		
			break;
		case SKILL_STATE.PASSIVE:
			PassiveUpdate();
			break;
		}
		
	}
	
	
	/// <summary>
	/// Removes the whole game object, not just this component.
	/// </summary>
	public virtual void Destroy(){
		Destroy(gameObject);
	}
	
}
