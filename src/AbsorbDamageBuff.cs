/*
 * A damage shield buff: each ABSORB_DAMAGE query takes what it can of the damage in param[0] from
 * its pool, and ends the buff once the pool is empty.
 */
using UnityEngine;

/// <summary>
/// 护盾buff：吸收受到的伤害，吸收总量达到上限后护盾破碎（buff提前结束）。
/// </summary>
public class AbsorbDamageBuff : Buff
{
	public int m_maxAbsorbDamage = 100;		// 最多吸收的伤害
	private float m_absorbLeft;				// 剩余可吸收的伤害

	public void SetMaxAbsorbDamage(int hp)
	{
		m_maxAbsorbDamage = hp;
	}

	public override void InitBuffForChild(GameObject sender, GameObject accepter)
	{
		// The pool refills from the cap here, so SetMaxAbsorbDamage must come before init.
		m_absorbLeft = m_maxAbsorbDamage;
		base.InitBuffForChild(sender, accepter);
	}

	// param[0] 传入受到的伤害，返回吸收后剩余的伤害
	public override bool BuffCare(BuffCareEnum care, ref GameObject go, ref float[] param)
	{
		if (care != BuffCareEnum.ABSORB_DAMAGE || m_buffOver)
		{
			return false;
		}

		// Example: 150 damage with 100 left absorbs 100, param[0] becomes 50, and the pool
		// empties.
		float absorb = Mathf.Min(param[0], m_absorbLeft);
		m_absorbLeft -= absorb;
		param[0] -= absorb;

		if (m_absorbLeft <= 0)
		{
			m_buffOver = true;
			BuffFadeOver();
			Destroy();
		}
		return true;
	}
}
