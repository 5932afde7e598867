// Stand-in for the push plug-ins (cloud messaging, Etcetera's local notifications): a made-up token; scheduled ids kept, nothing shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GoogleCloudMessagingManager
{
	public static Action<string> registrationSucceededEvent, notificationReceivedEvent;

	/// <summary>Host and tests: the player taps a notification that carried extraData.</summary>
	public static void RaiseNotificationClick(string extraData) { notificationReceivedEvent?.Invoke(extraData); }
}

public static class GoogleCloudMessaging
{
	public static void register(string senderId)
	{
		PluginStandIn.Later(() => GoogleCloudMessagingManager.registrationSucceededEvent?.Invoke("local-push-token"));
	}
}

public static class EtceteraAndroid
{
	public static HashSet<int> scheduled = new HashSet<int>();	// ids scheduled and not cancelled
	static int lastId;

	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode)
	{
		scheduled.Add(++lastId);
		Debug.Log("Notification " + lastId + " in " + secondsFromNow + " s: " + subtitle + " (" + extraData + ")");
		return lastId;
	}
	public static void cancelNotification(int notificationId) { scheduled.Remove(notificationId); }
}
