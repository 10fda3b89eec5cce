/*
 * Area skill whose centre is either the user's position or a ground point the player clicks near
 * the user. When it fires, each target of the chosen side within m_effectRadius of that centre can
 * take flat damage, receive m_SendbuffPerfab and be healed. An effect prefab is then spawned at
 * the centre.
 */
using UnityEngine;

public class RadiusSkill : Skill {

	
	public RadiusPointType m_RadiusPointType;
	public GameObject m_SendbuffPerfab;
	public TargetType m_tagetType = TargetType.Enemy;
	
	public float m_selectPointRadius = 1f; // Valid when m_RadiusPointType = UserSelectPoint

	public float m_effectRadius = 3f;
	public float m_damage;
	public float m_cure;
	
	/// <summary>
	/// Centre of the area, set in WaitingSelect and read in Using.
	/// </summary>
	private Vector3 m_UseSkillPoint = Vector3.zero;
	
	
	
	protected override void WaitingSelect ()
	{
		
		if(m_skillUser==null)
		{
			this.State = SKILL_STATE.WAITED;
			return;
		}
		
		base.WaitingSelect ();
		if(m_RadiusPointType == RadiusPointType.Myself)
		{
			this.State = SKILL_STATE.CASTING;
			m_UseSkillPoint = m_skillUser.gameObject.transform.position;
			// Setting m_curCast to m_castTime after the state change makes the next Casting call
			// fire at once, skipping the wind-up.
			m_curCast = m_castTime;
		}else
		{
			UserControlPlay.IsSomeThingOpertion = true;
			// Only a left-button press not taken by an IMGUI control counts, and the ray must hit
			// the background layer within 1000 units.
			if (Input.GetMouseButton (0) && 0 == GUIUtility.hotControl) 
			{
				Ray myRay  = Camera.main.ScreenPointToRay(Input.mousePosition);
				
				RaycastHit hit ;
				if(Physics.Raycast(myRay,out hit,1000f,1<< LayerMask.NameToLayer(Global.Bg_Layer)))
				{	
					// Comparing squared distances avoids a square root. With the default radius 1,
					// the click must lie under 1 unit from the user.
					if((hit.point - m_skillUser.gameObject.transform.position).sqrMagnitude < m_selectPointRadius*m_selectPointRadius)
					{
						State = SKILL_STATE.CASTING;
						m_UseSkillPoint = hit.point;
						m_curCast = m_castTime;
						UserControlPlay.IsSomeThingOpertion = false;
					}else{
						ScreenInfo.AddInfo("OUT OF RADIUS!!!");
					}
					
				}
			}
		}
		
	}
	
	
	
	protected override void Using ()
	{
		

		GameObject [] targets = null;
		
		if(this.m_tagetType == TargetType.Enemy)
		{
			targets = LevelInfo.Active.m_currentEnemyObjects.ToArray();
		}else if(this.m_tagetType == TargetType.Friend)
		{
			targets = LevelInfo.Active.m_currentCharObjects.ToArray();
		}
		
		foreach(GameObject forAttack in targets)
		{
			if(forAttack){
				// Distance is measured from each target's pivot, not its collider. For example,
				// radius 3 accepts a target 2.5 units away, since 6.25 <= 9.
				if((forAttack.transform.position-m_UseSkillPoint).sqrMagnitude <= m_effectRadius*m_effectRadius)
				{
					
					if(m_damage > 0f){
						if(forAttack.collider){
							forAttack.SendMessage("PlayHurtEffect",forAttack.collider.bounds.center);
						}
						else{
							forAttack.SendMessage("PlayHurtEffect",forAttack.transform.position);
						}
						
						forAttack.SendMessage("SetAttacker",m_skillUser);
						forAttack.SendMessage("OnApplyDamage",m_damage);
					}
					
					Buff.AddBuff(m_SendbuffPerfab,m_skillUser,forAttack);
					
					if(m_cure > 0f){
						forAttack.SendMessage("OnApplyHeal",m_cure);
					}
				}
			}
		}
		
		if(m_effectPerfab)
		{
			float yBias = 0;
			if(m_skillUser)
			{
				yBias = m_skillUser.gameObject.collider.bounds.center.y;
			}
			
			GameObject showEffect = (GameObject)Instantiate(m_effectPerfab,
			                                                m_UseSkillPoint,m_effectPerfab.transform.rotation) ;
			showEffect.transform.parent = this.transform;
			// Translate moves in the effect's own space, lifting it by the height of the user's
			// collider centre.
			showEffect.transform.Translate(new Vector3(0,yBias,0));
		}
		
		base.Using();
	}
	
	
	
	
	
	public override bool UseSkill (GameObject mySelf)
	{
		return base.UseSkill (mySelf);
	}
	
}
