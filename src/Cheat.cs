/*
 * Hidden developer menu: a press with y under 300 that lands within 300 pixels of the left edge,
 * and another within 300 pixels of the right edge, in either order and across any frames, toggles
 * the static isCheat flag. While that flag is set, OnGUI draws a column of buttons that edit the
 * current player's data through DataCache.CurrentPlayerInfo. Update only records corner hits and
 * OnGUI only reads isCheat, so the two communicate through that flag. Level unlocking keeps the
 * prior wave levels in instance fields so a later relock can restore them.
 */
using UnityEngine;

public class Cheat : MonoBehaviour
{
	public static bool isCheat;
	
	private bool isCheatSubmenu = false;
	
	/// <summary>
	/// Latches for corner presses; each stays true once hit, until the toggle in Update clears p1
	/// and p2.
	/// </summary>
	private bool p1 = false, p2 = false,p3 = false,p4 = false;
	
	public static bool IsCanSelectLevel = false;

	/// <summary>
	/// Wave levels saved by Unlock Level for Relock Level; they start at 1, so relocking before any
	/// unlock sets both modes to 1.
	/// </summary>
	private int m_nonCheatGunWaveLevel = 1;
	private int m_nonCheatExploadWaveLevel = 1;
	
	private void Start()
	{
	
       
	}

	private void Update ()
	{
		if (GameInput.OnPressed(0)) {
			if(GameInput.GetMousePoint(0).x < 300 ) {
			    if(GameInput.GetMousePoint(0).y < 300  ) {
				p1=true;
				}
			}
			if(GameInput.GetMousePoint(0).x > Screen.width - 300) {
				if(GameInput.GetMousePoint(0).y < 300) {
				p2=true;
				}
			}
			if(GameInput.GetMousePoint(0).x > Screen.width - 300) {
				if(GameInput.GetMousePoint(0).y > Screen.height-300) {
				p3=true;
				}
			}
			if(GameInput.GetMousePoint(0).x < 300) {
				if(GameInput.GetMousePoint(0).y > Screen.height-300) {
				p4=true;
				}
			}				
		}
		// Needs both latches, not a simultaneous press; after toggling, both reset, so the pair
		// must be hit again to toggle back.
		if(p1 && p2) {
				isCheat = !isCheat;
				p1=false;
				p2=false;
		}	
	}
	
	void OnGUI()
	{ 
		int firstX = 10;
		int firstY = 10;
        int width = 200;
		int height = 70;
		
		if (!isCheat)
		{
			return;
		}
		
		// Set before the check, so whenever isCheat is on, the full button column is drawn
		// directly.
		isCheatSubmenu = true;
		
		if (!isCheatSubmenu)
		{
			if (GUI.Button(new Rect(10, 10, 200, 70), "Cheat Menu"))
            {
                isCheatSubmenu = true;
            }
		}
		else
		{
			if (GUI.Button(new Rect(firstX, firstY, width, height), "Add Asset"))
			{
				DataCache.CurrentPlayerInfo.AddGold(5000000);
				DataCache.CurrentPlayerInfo.AddSilicon(50000);
			}
			
			// Each later button first advances firstY by height, so buttons sit at y = 10, 80,
			// 150, and so on, with the eighth at 10 + 7*70 = 500.
			if (GUI.Button(new Rect(firstX, firstY += height, width, height), "Clear Money"))
			{
				DataCache.CurrentPlayerInfo.SubGold(DataCache.CurrentPlayerInfo.GetRealGold());
				DataCache.CurrentPlayerInfo.SubSilicon(DataCache.CurrentPlayerInfo.GetRealSilicon());
			}
			
			if (GUI.Button(new Rect(firstX, firstY += height, width, height), "Unlock Level"))
			{
				// The current level is stored before being overwritten, so pressing twice records
				// 70, and Relock then restores 70.
				m_nonCheatGunWaveLevel = DataCache.CurrentPlayerInfo.GetWaveLevel(Global.GameModeCharMap.GameModeChar.GunMan_11);
				DataCache.CurrentPlayerInfo.SetWaveLevel(Global.GameModeCharMap.GameModeChar.GunMan_11, 70);
				
				m_nonCheatExploadWaveLevel = DataCache.CurrentPlayerInfo.GetWaveLevel(Global.GameModeCharMap.GameModeChar.Explosor_31);
				DataCache.CurrentPlayerInfo.SetWaveLevel(Global.GameModeCharMap.GameModeChar.Explosor_31, 70);
			}
			
			if (GUI.Button(new Rect(firstX, firstY += height, width, height), "Relock Level"))
			{
				DataCache.CurrentPlayerInfo.SetWaveLevel(Global.GameModeCharMap.GameModeChar.GunMan_11, m_nonCheatGunWaveLevel);
				DataCache.CurrentPlayerInfo.SetWaveLevel(Global.GameModeCharMap.GameModeChar.Explosor_31, m_nonCheatExploadWaveLevel);
			}
			
			if (GUI.Button(new Rect(firstX, firstY += height, width, height), "UnLockExploder"))
			{
				DataCache.CurrentPlayerInfo.SetCanSelectExpload(true);
			}
			
			if (GUI.Button(new Rect(firstX, firstY += height, width, height), "Reset Data"))
			{
				DataCache.CurrentPlayerInfo.ResetSaveData();
			}
			
			if (GUI.Button(new Rect(firstX, firstY += height, width, height), "Select Level"))
			{
				IsCanSelectLevel = true;
			}
			
			if (GUI.Button(new Rect(firstX, firstY += height, width, height), "Get All Blueprints"))
			{
				// Casts 0 to 3 to Global.CharIndex and marks every blueprint name for each.
				for (int i = 0; i < 4; i++)
				{
					for (int j = 0; j < Global.BlueprintNameList.Length; j++)
					{
					 	DataCache.CurrentPlayerInfo.SetBlueprintStatus((Global.CharIndex)i, Global.BlueprintNameList[j], true);
					}
				}
			}
		}
	}
}
