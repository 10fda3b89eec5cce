/*
 * Draws a save-slot menu with immediate-mode GUI, switching on m_state in each OnGUI call. The
 * state starts at DataSelect_Init, its first enum value, which loads the game data list and moves
 * on to a menu that offers a new save, the list of saved users, or wiping PlayerPrefs. Starting or
 * selecting a save sets the current user in DataCache, initialises its data and loads the shop
 * scene. Update only keeps LevelInfo.m_showGUI switched off each frame.
 */
using UnityEngine;

public class UIDataSelect : MonoBehaviour {
	
	public GUISkin m_skin;
	
	private PlayerInfo m_playerInfo;
	
	private string[] userDate;
	
	public enum UIDataState
	{
		DataSelect_Init,
		DataSelect_Logic,
		DataSelect_NewStar,
		DataSelect_Continue
	}
	
	private UIDataState m_state;
	
	/// <summary>
	/// Starting text of the new-save name field; edits are kept here between OnGUI calls.
	/// </summary>
	private string userName = "NewGcUserName";
	
	// Use this for initialization
	void Start () {
		m_playerInfo = new PlayerInfo(Global.DefalutSaveName);
	}
	
	// Update is called once per frame
	void Update () {
		DataSelectLogic();
	}
	
	void OnGUI()
	{
		GUI.skin = m_skin;
		
		DataSelectGUI();		
	}
	
	private void DataSelectGUI()
	{
		// Centres a 120-pixel column: on an 800-pixel-wide screen baseX is 340, so buttons span
		// 340 to 460.
		int baseX = Screen.width / 2 - 60;
		int baseY = 30;
		int width = 120;
		int height = 60;
		int downVal = 70;
		int sliderVal = 20;

		switch(m_state)
		{
		case UIDataState.DataSelect_Init:
			{
				DataCache.LoadGameDataList();
				// The Init case draws nothing, so the buttons appear from the next OnGUI call.
				m_state = UIDataState.DataSelect_Logic;				
			}
			break;
		case UIDataState.DataSelect_Logic:
			{
				if(GUI.Button(new Rect(baseX, baseY, width, height), "New Star"))
				{
					m_state = UIDataState.DataSelect_NewStar;
				}
				
				if(GUI.Button(new Rect(baseX, baseY + downVal, width, height), "Continue"))
				{
					// The user list is reloaded on every press, so names saved since the last
					// visit appear.
					userDate = m_playerInfo.LoadAllUser();
					m_state = UIDataState.DataSelect_Continue;
				}
				
				if(GUI.Button(new Rect(baseX, baseY + downVal * 2, width, height), "Clear All Data"))
				{
					PlayerPrefs.DeleteAll();
					userDate = null;
				}
			}
			break;
		case UIDataState.DataSelect_NewStar:
			{
				userName = GUI.TextField(new Rect(baseX, baseY, width * 2, height), userName, 30); 
		
				if(GUI.Button(new Rect(baseX, baseY + downVal, width, height), "Star"))
				{		
					// create data
					m_playerInfo.GameCenter	= userName;
					DataCache.SetCurGcUser(userName);
					m_playerInfo.SaveAllUser();
					DataCache.InitData();
					Application.LoadLevel(Global.ShopSceneName);
				}
				
				if(GUI.Button(new Rect(baseX + width + sliderVal, baseY + downVal, width, height), "back"))
				{
					m_state = UIDataState.DataSelect_Logic;
				}
			}
			break;
		case UIDataState.DataSelect_Continue:
			{
				if(userDate != null)
				{
					int i = 0;
					foreach(string dataName in userDate)
					{
						// Row i sits at y = 30 + 70i, so the third name (i = 2) is drawn at 170,
						// and the name box starts one column left of baseX.
						GUI.Box(new Rect(baseX - width, baseY + i * downVal, width * 2, height), dataName); 
						
						if(GUI.Button(new Rect(baseX + width + sliderVal, baseY + i * downVal, width, height), "Reset"))
						{		
							m_playerInfo.GameCenter	= dataName;
							m_playerInfo.ResetSaveData();
						}
						
						if(GUI.Button(new Rect(baseX + (width + sliderVal) * 2, baseY + i * downVal, width, height), "Select"))
						{		
							DataCache.SetCurGcUser(dataName);
							DataCache.InitData();
							Application.LoadLevel(Global.ShopSceneName);
						}
						
						i++;
					}
					
					// After the loop i equals the number of names, which puts BACK on the row
					// below the last one.
					if(GUI.Button(new Rect(baseX, baseY + i * downVal, width, height), "BACK"))
					{		
						m_state = UIDataState.DataSelect_Logic;
					}
				}
				else
				{
					GUI.Box(new Rect(baseX, baseY, width * 2, height), "There Is No Data");
		
					if(GUI.Button(new Rect(baseX, baseY + downVal, width, height), "BACK"))
					{		
						m_state = UIDataState.DataSelect_Logic;
					}
				}
			}
			break;
		}
	}
	
	void DataSelectLogic()
	{
		LevelInfo.m_showGUI = false;
	}
}
