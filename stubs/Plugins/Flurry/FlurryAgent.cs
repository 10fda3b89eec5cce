// Stands in for the Flurry analytics agent: sessions and events are written to the log.
using UnityEngine;

public class FlurryAgent
{
	static FlurryAgent instance = new FlurryAgent();

	public static FlurryAgent Instance
	{
		get { return instance; }
	}

	public void onStartSession(string apiKey)
	{
		Debug.Log("[flurry] session start");
	}

	public void onEndSession()
	{
		Debug.Log("[flurry] session end");
	}

	public void logEvent(string eventId)
	{
		Debug.Log("[flurry] " + eventId);
	}

	public void logEvent(string eventId, string paramName, string paramValue)
	{
		Debug.Log("[flurry] " + eventId + " " + paramName + "=" + paramValue);
	}
}
