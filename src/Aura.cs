/*
 * Each unpaused frame the aura counts down its life and destroys itself at zero. Every m_interval
 * seconds it collects objects on the opposing layer within m_radius and passes each one to
 * Buff.AddBuff with its owner.
 */
using UnityEngine;

/// <summary>
/// 光环：留在地面一段时间，每隔 m_interval 秒给半径内对方阵营的角色附加 m_buffPrefab。
/// </summary>
public class Aura : MonoBehaviour
{
	public GameObject Owner;				// 光环的释放者
	public GameObject m_buffPrefab;			// 光环附加的buff
	public float m_radius = 3.0f;			// 光环半径
	public float m_interval = 1.0f;			// 作用间隔
	public float m_lifeTime = 10.0f;		// 持续时间

	/// <summary>
	/// Starts at zero, so the first application happens on the first unpaused frame. A missing
	/// owner skips applications but the lifetime still runs down.
	/// </summary>
	private float m_timer = 0;

	void Update()
	{
		if (LevelInfo.GAME_PAUSE)
		{
			return;
		}

		m_lifeTime -= Time.deltaTime;
		if (m_lifeTime <= 0)
		{
			Destroy(gameObject);
			return;
		}

		m_timer -= Time.deltaTime;
		Owner = Bullet.LivingOwner(Owner);
		if (m_timer > 0 || Owner == null || LevelInfo.Active == null)
		{
			return;
		}
		m_timer = m_interval;

		string layer = (Owner.tag == Global.ENEMY_TAG) ? Global.Char_Layer : Global.Enemy_Layer;
		foreach (GameObject go in LevelInfo.Active.OverlapSphere(transform.position, m_radius, LayerMask.NameToLayer(layer)))
		{
			Buff.AddBuff(m_buffPrefab, Owner, go);
		}
	}
}
