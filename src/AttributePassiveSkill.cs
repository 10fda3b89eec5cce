/*
 * Computes the passive bonus a skill adds to one actor attribute. The caller passes the
 * attribute's base value and gets back that value times the matching percentage field, so each
 * field is a fraction, not a whole percent.
 */
using UnityEngine;

public class AttributePassiveSkill : PassiveSkill {

	public float m_MaxHpPercentFix;
	
	public float m_DefencePercentFix;
	
	public float m_AttackPercentFix;
	
	public float m_MoveSpeedPercentFix;
	
	public float m_RotateSpeedPercentFix;
	
	public float m_AttackIntervalPercentFix;
	
	public float m_AttackRadiusPercentFix;
	
	public float m_AcPercentFix;
	
	
	
	/// <summary>
	/// Returns only the bonus, never base plus bonus. For example, base attack 100 with
	/// m_AttackPercentFix 0.2 gives 20, and a negative fraction gives a penalty. Attributes without
	/// a case return 0.
	/// </summary>
	public override float CalculationAttr(float baseValue, Attribute.AttributeEnum attrEnum)
	{
		float fixValue = 0f;
		
		switch(attrEnum){
			
		case Attribute.AttributeEnum.MaxHP:
			fixValue = baseValue * m_MaxHpPercentFix;
			break;
		
		case Attribute.AttributeEnum.DEFENCE:
			fixValue = baseValue * m_DefencePercentFix;
			break;


		case Attribute.AttributeEnum.ATTACK_POW:
			fixValue = baseValue * m_AttackPercentFix;
			break;
		
		case Attribute.AttributeEnum.MOVE_SPEED:
			fixValue = baseValue * m_MoveSpeedPercentFix;
			break;
		
		case Attribute.AttributeEnum.ROTAT_SPEED:
			fixValue = baseValue * m_RotateSpeedPercentFix;
			break;

		case Attribute.AttributeEnum.ATTACK_TAB:
			fixValue = baseValue * m_AttackIntervalPercentFix;
			break;

		case Attribute.AttributeEnum.ATTACK_RADIUS:
			fixValue = baseValue * m_AttackRadiusPercentFix;
			break;

		case Attribute.AttributeEnum.AC:
			fixValue = baseValue * m_AcPercentFix;
			break;
		
		}

		return fixValue;
	}
	
}
