/*
 * Shows an ending screen with a localized message over a background scaled to fit the screen; the
 * first press or key swaps the message, and the next press leaves to the next level or the shop,
 * chosen by the static m_action that other code sets beforehand.
 */
using UnityEngine;

public class Ending : MonoBehaviour {
	public enum EndingAction
	{
		Enter_Store,
		Enter_NextWave
	}


	/// <summary>
	/// Static, so it can be set before this scene's instance exists; it is read only on the second
	/// press.
	/// </summary>
	public static EndingAction m_action;
	private SpriteText m_endingText;
	private bool m_stepToNextScene;

	// Use this for initialization
	void Start () 
	{
		m_endingText = (SpriteText)transform.FindChild("EndingText").GetComponent(typeof(SpriteText));
		m_endingText.Text = DataTables.GetTextDataByID (282,UICharacterSelect.LanguageType);
		//Adjust the size of the background
		SimpleSprite m_spendingSprite = (SimpleSprite)transform.FindChild ("BG").GetComponent (typeof(SimpleSprite));
		if (m_spendingSprite != null)
		{
			m_spendingSprite.Start ();
			m_spendingSprite.PixelSize = Global.ScalePackedSpriteToFit (m_spendingSprite);
		}
		m_stepToNextScene = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The first press only changes the text, so a single tap cannot skip the screen.
		if(GameInput.OnPressed(0) || (JoystickCtrl.Active && JoystickCtrl.Active.PressAnyKey()))
		{
			if(!m_stepToNextScene)
			{
				m_stepToNextScene = true;
				m_endingText.Text = DataTables.GetTextDataByID(283,UICharacterSelect.LanguageType);
			}
			else
			{
				if(m_action==EndingAction.Enter_NextWave)
				{
					Global.LoadNextLevel();
				}
				else if(m_action==EndingAction.Enter_Store)
				{
					Global.LoadScene(Global.ShopSceneName);
				}
			}
		}
	}

	public static bool NeedShowEnding()
	{
		if (!DataCache.CurrentPlayerInfo.m_endStatus)
		{
			int level = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
			// Only the wave one past MAX_LEVEL counts, e.g. MAX_LEVEL 10 needs level 11, and only
			// right after a win.
			if (level == Global.MAX_LEVEL + 1 && Global.isJustWin)
			{
				return true;
			}
		}
		return false;
	}
}
