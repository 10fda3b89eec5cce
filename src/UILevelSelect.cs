/*
 * Draws a scene picker with Unity's immediate-mode GUI each frame: a button for the selected
 * character's current wave, a slider-scrolled column of Wave_ buttons, and a Store button. Wave
 * buttons set LevelInfo.m_showGUI before Global.LoadScene, while Store only loads the shop scene.
 */
using UnityEngine;

public class UILevelSelect : MonoBehaviour 
{
	public GUISkin m_skin;
	
	private float m_SliderListValue = 0;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		LevelSelectLogic();
	}
	
	void OnGUI()
	{
		GUI.skin = m_skin;
		LevelSelectGUI();
	}
	
	private void LevelSelectGUI()
	{
		// The current-wave button's top-left corner sits at screen centre, raised by half a button
		// height.
		int buttonWidth = Screen.width / 2;
		int buttonHeigth = Screen.height / 2;
		
		int buttonW = 200;
		int buttonH = 70;
		int positionY = -(buttonH / 2);
		
		string selectSceneName = "Wave_" + DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
		if(GUI.Button(new Rect(buttonWidth,
					buttonHeigth + positionY,
					buttonW,
					buttonH), selectSceneName))
		{
			LevelInfo.m_showGUI = true;
			Global.LoadScene(selectSceneName);
	
		}

        Rect rect = new Rect(Screen.width-220, 10, 30, Screen.height-150);
        m_SliderListValue = GUI.VerticalSlider(rect, m_SliderListValue, 0, Application.levelCount - 4);
        buttonWidth = Screen.width-210;
        buttonHeigth = 10;

        // Each slider step moves the column up 80 pixels, which is the same spacing the buttons
        // use. For example, a value of 2.5 moves the first button from y 10 to y -190.
        int moveRate = (int)(m_SliderListValue * 80);

		for (int i = 0; i < Application.levelCount - 6; i++)
		{
            string mapName = ("Wave_" + (i+1));
			if (GUI.Button(new Rect(buttonWidth, 
									buttonHeigth-moveRate,
									buttonW,
									buttonH), mapName))
			{
				LevelInfo.m_showGUI = true;
				Global.LoadScene(mapName);
			}
			
			buttonHeigth += 80;
			
		}
		
		if(GUI.Button(new Rect(200, 
				Screen.height-100, 
				100,
				100), "Store"))
		{
			Global.LoadScene(Global.ShopSceneName);
		}
	}
	
	private void LevelSelectLogic()
	{
		
	}
}
