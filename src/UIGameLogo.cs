/*
 * Runs the launch screen: Start fits the resolution and, unless Movies.isErrorDivece is set, keeps
 * the app running in the background, connects Tapjoy, starts the server-time coroutine and settles
 * the text language. The public logo methods swap splash images. Each one destroys the object in
 * m_logoObject and stores a freshly instantiated prefab there, so at most one logo from this class
 * exists at a time. The prefabs come from Resources paths or from the two inspector fields.
 */
using UnityEngine;
using System.Collections;

public class UIGameLogo : MonoBehaviour {
	
	/// <summary>
	/// The logo instance currently shown; each swap method destroys it before replacing it.
	/// </summary>
	private GameObject m_logoObject;	
	public GameObject m_SoundLogo;
	public GameObject m_BlackBg;
	public static TextDataEnum LanguageType = TextDataEnum.ENGLISH;
	// Use this for initialization
	void Start () {
		Global.CheckSetResolution();
		if(Movies.isErrorDivece)
			return;
		
		Application.runInBackground = true;
		TapjoyPlugin.SetCallbackHandler("NativeCodeListener");
		TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY");
		TapjoyPlugin.GetTapPoints();
	
		
		StartCoroutine("GetServerTime");
		
		InitLanguageType();
	}
	
	public void ShowGameLogo()
	{	
		Destroy(m_logoObject);		
		
		string pathRoot = "Splash";		
		m_logoObject = Resources.Load(pathRoot + "/GameLogo_Boat") as GameObject;
		
		// The cast test uses Unity's object truthiness, so a missing resource (null from
		// Resources.Load) skips instantiation and scaling.
		if((GameObject)m_logoObject)
			m_logoObject = (GameObject)Instantiate(m_logoObject);
		
		if((GameObject)m_logoObject)
		{
			PackedSprite logo = m_logoObject.GetComponent<PackedSprite>();
		
			if((PackedSprite)logo)
			{
				logo.Start();
				logo.PixelSize = Global.ScalePackedSpriteToFit(logo);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public static void InitLanguageType()
	{	
		int langType = DataCache.CurrentPlayerInfo.GetLanguage();
		
		// -1 means no language is stored yet, so the device language picks one, defaulting to
		// English when it matches none of the six listed.
		if(langType == -1)
		{
			LanguageType = TextDataEnum.ENGLISH;
			if(Utility.GetLanguage() ==Utility.LanguageId.Chinese)
			{
				LanguageType    = TextDataEnum.CHINESE;
			}
			if(Utility.GetLanguage() ==Utility.LanguageId.Korean)
			{
				LanguageType = TextDataEnum.KOREAN;
			}	
			
			if (Utility.GetLanguage() == Utility.LanguageId.Turkey)
			{
				LanguageType    = TextDataEnum.TURKEY;
			}
			if (Utility.GetLanguage() ==Utility.LanguageId.Arabic)
			{
				LanguageType    = TextDataEnum.ARABIC;
			}
			if (Utility.GetLanguage() ==Utility.LanguageId.ChineseTra)
			{
				LanguageType    = TextDataEnum.CHINESETRA;
			}
			if (Utility.GetLanguage() ==Utility.LanguageId.Japanese)
			{
				LanguageType    = TextDataEnum.JAPANESE;
			}
			// Storing the choice makes later launches take the else branch and keep it even if the
			// device language changes.
			DataCache.CurrentPlayerInfo.SetLanguage((int)LanguageType);
		}
		else
		{
			LanguageType = (TextDataEnum)langType;
		}
		
		// UICharacterSelect keeps its own copy, which ChangeLogoToSoundLogo reads for its text.
		UICharacterSelect.LanguageType = LanguageType;
	}
	
	public void ChangeLogoToNvidiaLogo()
	{
		Destroy(m_logoObject);		
		string pathRoot = "Splash/ChannelLogo";		
		m_logoObject = Resources.Load(pathRoot + "/NvidiaLogo") as GameObject;
		if((GameObject)m_logoObject)
		{
			m_logoObject = (GameObject)Instantiate(m_logoObject);
			if((GameObject)m_logoObject)
			{
				PackedSprite logo = m_logoObject.GetComponent<PackedSprite>();		
				if((PackedSprite)logo)
				{
					logo.Start();
					logo.PixelSize = Global.ScalePackedSpriteToFit(logo);
				}
			}
		}
	}
	
	public void ChangeLogoToVerzionLogo()
	{	
		Destroy(m_logoObject);		
		string pathRoot = "Splash/ChannelLogo";		
		m_logoObject = Resources.Load(pathRoot + "/VerizonLogo") as GameObject;
		if((GameObject)m_logoObject)
		{
			m_logoObject = (GameObject)Instantiate(m_logoObject);
			if((GameObject)m_logoObject)
			{
				PackedSprite logo = m_logoObject.GetComponent<PackedSprite>();		
				if((PackedSprite)logo)
				{
					logo.Start();					
					// Stretched 5 pixels past the screen in each dimension, e.g. 1280x720 becomes
					// 1285x725; the boat and Nvidia logos use ScalePackedSpriteToFit instead.
					logo.PixelSize = new Vector2(Screen.width+5f,Screen.height+5f);
				}
			}
		}
	}	
	public void ChangeLogoToPeakLogo()
	{	
		Destroy(m_logoObject);		
		string pathRoot = "Splash/ChannelLogo";		
		m_logoObject = Resources.Load(pathRoot + "/PeakLogo") as GameObject;
		if((GameObject)m_logoObject)
		{
			m_logoObject = (GameObject)Instantiate(m_logoObject);
			if((GameObject)m_logoObject)
			{
				PackedSprite logo = m_logoObject.GetComponent<PackedSprite>();		
				if((PackedSprite)logo)
				{
					logo.Start();					
					logo.PixelSize = new Vector2(Screen.width+5f,Screen.height+5f);
				}
			}
		}
	}
	public void ChangeLogoToTaiwanLogo()
	{	
		Destroy(m_logoObject);		
		string pathRoot = "Splash/ChannelLogo";		
		m_logoObject = Resources.Load(pathRoot + "/AuerLogo") as GameObject;
		if((GameObject)m_logoObject)
		{
			m_logoObject = (GameObject)Instantiate(m_logoObject);
			if((GameObject)m_logoObject)
			{
				PackedSprite logo = m_logoObject.GetComponent<PackedSprite>();		
				if((PackedSprite)logo)
				{
					logo.Start();					
					logo.PixelSize = new Vector2(Screen.width+5f,Screen.height+5f);
				}	
			}
		}
	}
	public void ChangeLogoToSoundLogo()
	{
		Destroy(m_logoObject);		
		m_logoObject = (GameObject)Instantiate(m_SoundLogo);
		// Takes the SpriteText on the instance's child named Text and fills it with text entry 377
		// in the current language.
		SpriteText soundLogoText = m_logoObject.transform.FindChild("Text").GetComponent<SpriteText>();
		if((SpriteText)soundLogoText)
		{
			soundLogoText.Text = DataTables.GetTextDataByID(377, UICharacterSelect.LanguageType);
		}
	}
	public void ChangeLogoToBlackLogo()
	{
		Destroy(m_logoObject);		
		m_logoObject = (GameObject)Instantiate(m_BlackBg);
		if((GameObject)m_logoObject)
		{
			SimpleSprite logo = m_logoObject.GetComponent<SimpleSprite>();		
			if((SimpleSprite)logo)
			{
				logo.Start();					
				logo.PixelSize = new Vector2(Screen.width+5f,Screen.height+5f);
			}	
		}
	}
	
	IEnumerator GetServerTime()
    {
		// The random t query value makes each request URL differ.
		WWW httpRequest = new WWW(Global.ServerDateUrl + "?t=" + Random.Range(0, 1234567890));
		yield return httpRequest;
		// On a network error Global.ServerDateTime keeps its previous value, but the coroutine
		// still goes on to the second request; on success the local Time.time is recorded with it.
		if (httpRequest.isDone && string.IsNullOrEmpty(httpRequest.error))
		{
			Global.ServerDateTime = httpRequest.text;
			Global.LocalTime = Time.time;
		}
		
		httpRequest = new WWW(Global.ServerInfoUrl + "?t=" + Random.Range(0, 1234567890));
		yield return httpRequest;
		if (httpRequest.isDone && string.IsNullOrEmpty(httpRequest.error))
		{
			// Splitting on '\n' keeps any '\r' and turns a trailing newline into an empty final
			// entry.
			string[] serverInfos = httpRequest.text.Split('\n');
			// Entries are appended and never cleared here, so a second run of the coroutine would
			// add them again.
			Global.ServerInfoList.AddRange(serverInfos);
			foreach(string s in Global.ServerInfoList)
			{
				Debug.Log("ServerInfo" + s);
			}
		}
	}
}
