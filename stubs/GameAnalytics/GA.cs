// Stand-in for the GameAnalytics plug-in: design events are logged, not sent.
using UnityEngine;

public class GA
{
	public static GA_API API { get; } = new GA_API();
}

public class GA_API
{
	public GA_Design Design { get; } = new GA_Design();
}

public class GA_Design
{
	public void NewEvent(string eventName) { Debug.Log("GA design event: " + eventName); }
}
