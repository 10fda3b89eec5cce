/*
 * Decides whether the rating prompt is due: a just-won wave and no rating recorded. Either button
 * then moves on by m_action, to the next level or to the shop.
 */
using UnityEngine;

/// <summary>
/// 评价提示：赢下一波后，还没评价过的玩家会看到它；之后按 m_action 进入商店或下一波。
/// 选择评价后不再提示，选择“不”则下次赢了再提示。
/// </summary>
public class RateApp : MonoBehaviour
{
	public enum RateAppAction
	{
		Enter_Store,
		Enter_NextWave
	}

	/// <summary>
	/// This is static, so it must be set before the prompt appears. Its default is Enter_Store.
	/// </summary>
	public static RateAppAction m_action;

	public static bool NeedShowRateApp()
	{
		return !DataCache.CurrentPlayerInfo.m_rateStatus && Global.isJustWin;
	}

	public void TapOK()
	{
		DataCache.CurrentPlayerInfo.SetRateStatus();
		Continue();
	}

	public void TapNo()
	{
		Continue();
	}

	void Continue()
	{
		if (m_action == RateAppAction.Enter_NextWave)
		{
			Global.LoadNextLevel();
		}
		else
		{
			Global.LoadScene(Global.ShopSceneName);
		}
	}
}
