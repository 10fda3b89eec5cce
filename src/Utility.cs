/*
 * Picks the UI language from the device language, falling back to English when the matching Global
 * flag is off or the language is not handled.
 */
using UnityEngine;

public class Utility {

	public enum LanguageId
	{
		/// <summary>
		/// Values count up from English = 0, so Japanese is 6.
		/// </summary>
		English = 0,

		Chinese,

        Korean,

        Turkey,

		Arabic,

		ChineseTra,
		
		Japanese
    }

	/// <summary>
	/// Handles Korean, Chinese, Turkish, Arabic and Japanese; ChineseTra is never returned here,
	/// and any other system language gives English.
	/// </summary>
	public static Utility.LanguageId GetLanguage()
	{
		if (Application.systemLanguage == SystemLanguage.Korean)
		{
			if (Global.m_HaveLanguageKo)
			{
				return Utility.LanguageId.Korean;
			}
			else
			{
				return Utility.LanguageId.English;
			}
		}
		else if (Application.systemLanguage == SystemLanguage.Chinese)
		{
			if (Global.m_HaveLanguageCh)
			{
				return Utility.LanguageId.Chinese;
			}
			else
			{
				return Utility.LanguageId.English;
			}
		}
        else if (Application.systemLanguage == SystemLanguage.Turkish)
        {
			if (Global.m_HaveLanguageTu)
			{
            	return Utility.LanguageId.Turkey;
        	}
			else
			{
				return Utility.LanguageId.English;
			}
   		}
		else if (Application.systemLanguage == SystemLanguage.Arabic)
		{
			if (Global.m_HaveLanguageAr)
			{
				return Utility.LanguageId.Arabic;
			}
			else
			{
				return Utility.LanguageId.English;
			}
		}
		else if (Application.systemLanguage == SystemLanguage.Japanese)
		{
			if (Global.m_HaveLanguageJp)
			{
				return Utility.LanguageId.Japanese;
			}
			else
			{
				return Utility.LanguageId.English;
			}
		}
		else
		{
			return Utility.LanguageId.English;
		}
	}
}
