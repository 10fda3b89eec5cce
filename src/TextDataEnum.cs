/// <summary>
/// 显示语言。数值存进存档（PlayerInfo.SetLanguage），也是文字表里该语言所在的列，-1 表示还没选。
/// </summary>
public enum TextDataEnum
{
	ENGLISH = 1,
	CHINESE,
	KOREAN,
	TURKEY,
	ARABIC,
	CHINESETRA,
	JAPANESE,
}
