/*
 * Overrides only the hit step of Bullet and keeps its flight logic. Like the base class, it ends
 * by calling Finish.
 */
using UnityEngine;

/// <summary>
/// 爆炸子弹：命中或落地时爆炸，被直接命中的目标受全部伤害，
/// 爆炸半径内的其他对方角色受 m_explodeDamageProportion 比例的伤害；
/// 没有直接命中目标时（导弹落点、落地）范围内全部受全额伤害。
/// </summary>
public class ExplodeBullet : Bullet
{
	public float m_explodeRadius = 3.0f;				// 爆炸半径
	public float m_explodeDamageProportion = 0.3f;		// 爆炸波及的伤害比例

	protected override void OnHit(GameObject victim)
	{
		if (victim)
		{
			ApplyDamage(victim, m_damage);
		}

		foreach (GameObject go in GetVictims(transform.position, m_explodeRadius, VictimLayer()))
		{
			if (go != victim)
			{
				// Example with damage 100 and proportion 0.3: the unit struck takes 100 and every
				// other unit in the radius takes 30. The go != victim check keeps the struck unit
				// from being damaged twice.
				ApplyDamage(go, victim ? m_damage * m_explodeDamageProportion : m_damage);
			}
		}

		PlayHitEffect();
		Finish();
	}
}
