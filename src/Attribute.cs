/*
 * Holds nine float base stats on a MonoBehaviour; each stat is a public field with a property that
 * reads and writes that field directly, so setting either one changes the same value. The defaults
 * give a unit 100 maximum hit points, attack power 10, move speed 4, rotation speed 360, a
 * one-second attack interval, attack radius 5 and alarm radius 15, with no defence and no AC.
 */
using UnityEngine;

/// <summary>
/// 属性基类：角色(Actor)与装备(EquipAttribute)共有的九项基础属性。
/// 这里只保存基础值；装备、buff、技能的加成在 Actor.GetActorAttr 里临时叠加，
/// 所以 buff 结束（从 buff 列表中消失）后属性自然恢复。
/// </summary>
public class Attribute : MonoBehaviour
{
	/// <summary>
	/// The entries follow the same order as the nine fields below, one entry per stat.
	/// </summary>
	public enum AttributeEnum
	{
		MaxHP,			// 最大生命值
		DEFENCE,		// 防御
		ATTACK_POW,		// 攻击力
		MOVE_SPEED,		// 移动速度
		ROTAT_SPEED,	// 旋转速度
		ATTACK_TAB,		// 攻击间隔
		ATTACK_RADIUS,	// 攻击半径
		AC,				// 小怪攻击距离半径
		ALARMRADIUS,	// 小怪的警戒范围
	}

	/// <summary>
	/// This is the maximum hit points, read through MaxHitpoint, not the current hit points.
	/// </summary>
	public float m_hp = 100.0f;
	public float m_defence = 0.0f;
	public float m_attackPower = 10.0f;
	public float m_moveSpeed = 4.0f;
	public float m_rotationSpeed = 360.0f;
	public float m_attackInterval = 1.0f;
	public float m_attackRadius = 5.0f;
	public float m_ac = 0.0f;
	public float m_alarmRadius = 15.0f;

	public float MaxHitpoint
	{
		get { return m_hp; }
		set { m_hp = value; }
	}

	public float Defence
	{
		get { return m_defence; }
		set { m_defence = value; }
	}

	public float AttackPower
	{
		get { return m_attackPower; }
		set { m_attackPower = value; }
	}

	public float MoveSpeed
	{
		get { return m_moveSpeed; }
		set { m_moveSpeed = value; }
	}

	public float RotationSpeed
	{
		get { return m_rotationSpeed; }
		set { m_rotationSpeed = value; }
	}

	public float AttackInterval
	{
		get { return m_attackInterval; }
		set { m_attackInterval = value; }
	}

	public float AttackRadius
	{
		get { return m_attackRadius; }
		set { m_attackRadius = value; }
	}

	public float AC
	{
		get { return m_ac; }
		set { m_ac = value; }
	}

	public float AlarmRadius
	{
		get { return m_alarmRadius; }
		set { m_alarmRadius = value; }
	}
}
