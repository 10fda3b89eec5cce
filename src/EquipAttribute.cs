/*
 * Extends the base stat holder with a fix mode for each stat and a reference to the owner. The
 * constructor zeroes all nine values, so equipment that sets none of them adds nothing, whatever
 * the base-class defaults are.
 */
using UnityEngine;

/// <summary>
/// 装备属性基类：装备的属性是加到拥有者身上的附加值，
/// 每项属性按 FixMode 作为绝对值或按拥有者基础值的百分比叠加（见 Equipment.CalculationAttr）。
/// </summary>
public class EquipAttribute : Attribute
{
	public enum AttributeFixMode
	{
		ASM_VALUE,			// 绝对值
		ASM_PERCENTAGE,		// 百分比
	}

	public AttributeFixMode HpFixMod = AttributeFixMode.ASM_VALUE;
	public AttributeFixMode DefenceFixMod = AttributeFixMode.ASM_VALUE;
	public AttributeFixMode AttackPowerFixMod = AttributeFixMode.ASM_VALUE;
	public AttributeFixMode MoveSpeedFixMod = AttributeFixMode.ASM_VALUE;
	public AttributeFixMode RotationSpeedFixMod = AttributeFixMode.ASM_VALUE;
	public AttributeFixMode AttackIntervalFixMod = AttributeFixMode.ASM_VALUE;
	public AttributeFixMode AttackRadiusFixMod = AttributeFixMode.ASM_VALUE;
	public AttributeFixMode ACFixMod = AttributeFixMode.ASM_VALUE;
	public AttributeFixMode AlarmRadiusFixMod = AttributeFixMode.ASM_VALUE;

	[HideInInspector]
	public GameObject m_owner;	// 装备的拥有者

	/// <summary>
	/// When Unity loads the component, serialized values set on it replace these zeros.
	/// </summary>
	public EquipAttribute()
	{
		// 装备默认不附加任何属性
		m_hp = m_defence = m_attackPower = m_moveSpeed = m_rotationSpeed = 0.0f;
		m_attackInterval = m_attackRadius = m_ac = m_alarmRadius = 0.0f;
	}

	public void SetMyOwner(GameObject owner)
	{
		m_owner = owner;
	}
}
