/*
 * Shows queued text messages one at a time on a panel. AddNewInfo appends to the list held by the
 * single Active instance. Update takes the oldest entry, brings the panel in with a pop-up sound
 * and holds it for four seconds once that transition ends. It then dismisses the panel and shows
 * the next message only after the dismiss transition has finished.
 */
using UnityEngine;
using System.Collections.Generic;
using StriveEnums;

public class MessageManger : MonoBehaviour
{
    private SpriteText text = null;
    private UIPanel messagePanel = null;
    public static MessageManger Active;
    private List<string> m_messageList = null;
    private int m_state;
    private float m_waitTime;
    public AudioSource m_popUp;
    public int m_Hight = 50;

    void Start()
    {
        // Only the first instance initializes. A later instance leaves messagePanel null, so its
        // Update does nothing.
        if (Active == null)
        {
            PackedSprite bg = gameObject.transform.FindChild("Bg").GetComponent<PackedSprite>();
            bg.Start();
            // Stretches the background to the full screen width and m_Hight pixels tall, with a
            // default of 50.
            bg.PixelSize = new Vector2(Screen.width, m_Hight);
            text = gameObject.transform.FindChild("Text").GetComponent<SpriteText>();
            messagePanel = gameObject.GetComponent<UIPanel>();
            m_messageList = new List<string>();
            m_messageList.Clear();
            m_state = 0;
            Active = this;
        }
    }

    void Update()
    {
        if (messagePanel)
        {
            // State 0 waits for an idle panel and a queued message, and state 1 counts the display
            // time down.
            switch (m_state)
            {
            case 0:
                // The IsTransitioning check also holds back the next message until the previous
                // dismiss transition is over.
                if (!messagePanel.IsTransitioning && m_messageList.Count > 0)
                {
                    text.Text = m_messageList[0];
                    messagePanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
                    m_messageList.RemoveAt(0);
                    m_state = 1;
                    m_waitTime = 4.0f;
                    AudioManager.PlaySfx(m_popUp, m_popUp.clip);
                }
                break;
            case 1:
                if (!messagePanel.IsTransitioning)
                {
                    // The countdown starts only after the bring-in transition ends, so the four
                    // seconds is time fully on screen.
                    m_waitTime -= Time.deltaTime;
                    if (m_waitTime < 0.0f)
                    {
                        messagePanel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
                        m_state = 0;
                    }
                }
                break;
            }
        }
    }

    public void OnDestroy()
    {
        Active = null;
    }

    public static void AddNewInfo(string info)
    {
        // Input is dropped when no instance is active or when info is null or empty.
        if (Active && info != null && info != string.Empty)
        {
            Active.m_messageList.Add(info);
        }
    }
}
