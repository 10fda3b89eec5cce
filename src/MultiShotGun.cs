/*
 * Fires m_shotNumber bullets per shot through the base Gun, each turned about the vertical axis.
 */
using UnityEngine;

/// <summary>
/// 多发枪：每次射击在水平面上呈扇形同时发出 m_shotNumber 发子弹。
/// </summary>
public class MultiShotGun : Gun
{
	public int m_shotNumber = 3;			// 每次发射的子弹数
	public float m_spreadAngle = 30.0f;		// 扇形的总角度

	public override void Start()
	{
		base.Start();
		m_type = Type.MultiShotGun;
	}

	public override void SendBullets(Vector3 direction)
	{
		for (int i = 0; i < m_shotNumber; i++)
		{
			// Example: 3 shots over 30 degrees give -15, 0 and 15. A single shot goes straight
			// ahead.
			float angle = (m_shotNumber > 1) ? (-m_spreadAngle / 2 + m_spreadAngle * i / (m_shotNumber - 1)) : 0;
			base.SendBullets(Quaternion.Euler(0, angle, 0) * direction);
		}
	}
}
