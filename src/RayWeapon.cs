/*
 * Start chooses the ray effect and creates it under the weapon. Each attack damages the target
 * unless its FlashEnemy owner cannot deal damage, records the target once, applies the buffs and
 * aims the ray. LeechHpBack stops the ray, sends one blood drop to each recorded target that is
 * still valid and forgets them all.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 吸血射线：攻击时从武器向目标吸血（伤害不会致死，由 Actor.OnApplyLimitedSilenceDamage 记录给吸血怪），
/// 射线特效由 LeechRay 表现；拥有者死亡时把血滴（LeechRay.m_dropHpEffect）送回被吸血的目标。
/// </summary>
public class RayWeapon : Weapon
{
	public GameObject m_effectPrefab;			// 射线特效（带 LeechRay）
	protected LeechRay m_leechRay;
	protected List<GameObject> m_leechedObjects = new List<GameObject>();	// 被吸过血的目标

	public override void Start()
	{
		base.Start();

		// An enemy's m_userPrefab replaces the inspector prefab. With no prefab at all, m_leechRay
		// stays null and every ray call is skipped.
		Enemy enemy = m_owner.GetComponent<Enemy>();
		if (enemy && enemy.m_userPrefab)
		{
			m_effectPrefab = enemy.m_userPrefab;
		}

		if (m_effectPrefab)
		{
			GameObject effectObject = (GameObject)Instantiate(m_effectPrefab);
			effectObject.transform.parent = transform;
			m_leechRay = effectObject.GetComponent<LeechRay>();
		}
	}

	// 持续武器：拥有者每次攻击冷却结束时设定目标和伤害（FlashEnemy.UpdateAttack），射线随即作用
	public override void SetDamage(float damage)
	{
		base.SetDamage(damage);
		// Setting the damage also starts an attack right away.
		UpdateAttack();
	}

	public override void UpdateAttack(GameObject target, float damage)
	{
		FlashEnemy flashEnemy = m_owner.GetComponent<FlashEnemy>();
		if (flashEnemy == null || !flashEnemy.CannotDamage())
		{
			target.SendMessage("PlayHurtEffect", Global.GetClosestPoint(transform.position, target));
			target.SendMessage("SetAttacker", m_owner);
			target.SendMessage("OnApplyLimitedSilenceDamage", damage);
			// Each target is kept once, so it gets one drop however many times it was hit.
			if (!m_leechedObjects.Contains(target))
			{
				m_leechedObjects.Add(target);
			}
		}

		// Buffs are applied even when the FlashEnemy owner cannot deal damage.
		Buff.AddBuffViaWeapon(buffPrefab, m_owner, target);
		foreach (GameObject skillBuff in m_skillSendBuff)
		{
			Buff.AddBuff(skillBuff, m_owner, target);
		}

		if (m_leechRay)
		{
			m_leechRay.m_handTrans = transform;
			m_leechRay.m_targetTrans = target.transform;
			m_leechRay.StartCircle();
		}
	}

	public void StopEffect()
	{
		if (m_leechRay)
		{
			m_leechRay.StopCircle();
		}
	}

	// 把吸取的血滴送回受害者
	public void LeechHpBack()
	{
		StopEffect();
		if (m_leechRay && m_leechRay.m_dropHpEffect)
		{
			foreach (GameObject go in m_leechedObjects)
			{
				if (Global.IsValidObject(go))
				{
					GameObject drop = (GameObject)Instantiate(m_leechRay.m_dropHpEffect, transform.position, Quaternion.identity);
					DropHpAi dropAi = drop.GetComponent<DropHpAi>();
					if (dropAi)
					{
						dropAi.Target = go;
					}
				}
			}
		}
		// The list is cleared even without a drop effect, so recorded targets are forgotten after
		// each call.
		m_leechedObjects.Clear();
	}

	public override void Destroy()
	{
		if (m_leechRay)
		{
			m_leechRay.DestroyCircle();
		}
		base.Destroy();
	}
}
