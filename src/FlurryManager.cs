/*
 * Static wrappers forward analytics events to FlurryAgent.Instance and skip the call when no agent
 * instance exists. The four timed-event methods have empty bodies.
 */
using UnityEngine;

public class FlurryManager
{
    public static void LogEvent(string eventName)
    {
        if (FlurryAgent.Instance != null)
        {
            FlurryAgent.Instance.logEvent(eventName);
        }
    }

    public static void LogEventWithPara(string eventName, string paraValue, string paraName)
    {
        if (FlurryAgent.Instance != null)
        {
            // The parameters arrive as value then name but are passed to logEvent as name then
            // value.
            FlurryAgent.Instance.logEvent(eventName, paraName, paraValue);
        }
    }

    public static void LogTimedEvent(string eventName)
    {
    }

    public static void LogTimedEventWithPara(string eventName, string paraValue, string paraName)
    {
    }

    public static void EndTimedEvent(string eventName)
    {
    }

    public static void EndTimedEventWithPara(string eventName, string paraValue, string paraName)
    {
    }
}
