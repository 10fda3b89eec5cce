/*
 * Holds one item's settings and spends it. UseItem refuses passive items, items with no uses left
 * and a null user. It charges MP only when a UserPack is active, then puts m_buffPrefab on the
 * user and uses up one charge. ItemCare answers false unless a subclass overrides it.
 */
using UnityEngine;

/// <summary>
/// 道具：UserPack 的道具列表中的一项（类型值即在列表中的序号）。
/// 主动道具使用时消耗MP，给使用者附加 m_buffPrefab；被动道具不能主动使用，由 ItemCare 提供效果。
/// </summary>
public class Item : MonoBehaviour
{
	public enum ItemType
	{
		NONE = -1,
	}

	public enum ItemCareEnum
	{
	}

	public ItemType m_itemType = ItemType.NONE;
	public string UI_NAME = string.Empty;		// 界面中道具按钮的名字
	public int m_itemNum = 1;					// 可使用的次数
	public int m_mpCost = 10;					// 使用消耗的MP
	public bool m_isPassive = false;			// 被动道具
	public GameObject m_buffPrefab;				// 使用时附加给使用者的buff

	public ItemType GetItemType()
	{
		return m_itemType;
	}

	public int GetItemNum()
	{
		return m_itemNum;
	}

	public bool IsPassive()
	{
		return m_isPassive;
	}

	public bool UseItem(GameObject user)
	{
		if (m_isPassive || m_itemNum <= 0 || user == null)
		{
			return false;
		}

		// With no active UserPack the item costs no MP. The MP check comes before the deduction,
		// so a refused use costs nothing.
		if (UserPack.Active)
		{
			if (UserPack.Active.GetItemMp() < m_mpCost)
			{
				return false;
			}
			UserPack.Active.SubItemMp(m_mpCost);
		}

		Buff.AddBuff(m_buffPrefab, user, user, true);
		m_itemNum--;
		return true;
	}

	// 被动道具的特殊关心，同 Buff.BuffCare
	public virtual bool ItemCare(ItemCareEnum careType, ref float[] param)
	{
		return false;
	}
}
