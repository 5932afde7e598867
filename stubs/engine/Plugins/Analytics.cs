// Stand-in for the Google Analytics v3 plug-in: hits are recorded in GoogleAnalyticsV3.hits and printed, not sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public static List<string> hits = new List<string>();	// "Session", "Screen: name", "Event: category, action, label, value"

	public void StartSession() { Hit("Session"); }
	public void LogScreen(AppViewHitBuilder builder) { Hit("Screen: " + builder.screenName); }
	public void LogEvent(EventHitBuilder b) { Hit("Event: " + b.category + ", " + b.action + ", " + b.label + ", " + b.value); }
	static void Hit(string hit)
	{
		hits.Add(hit);
		Debug.Log("Analytics " + hit);
	}
}

public class AppViewHitBuilder
{
	public string screenName;
	public AppViewHitBuilder SetScreenName(string name) { screenName = name; return this; }
}

public class EventHitBuilder
{
	public string category, action, label;
	public long value;
	public EventHitBuilder SetEventCategory(string s) { category = s; return this; }
	public EventHitBuilder SetEventAction(string s) { action = s; return this; }
	public EventHitBuilder SetEventLabel(string s) { label = s; return this; }
	public EventHitBuilder SetEventValue(long v) { value = v; return this; }
}
