using UnityEngine;

/// <summary>
/// 调试信息输出
/// </summary>
public class ScreenInfo
{
	public static void AddInfo(string info)
	{
		Debug.Log(info);
	}
}
