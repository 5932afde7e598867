// Stand-in for the plug-ins' device side: their answers come on a later frame, as from the phone; Reset and the test switches.
using System;
using System.Collections.Generic;
using UnityEngine;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

public class PluginStandIn : MonoBehaviour
{
	public static bool signInFails;	// tests: Google sign-in and Facebook login answer failed
	static PluginStandIn runner;
	static List<(float at, Action answer)> queue = new List<(float, Action)>();

	// an answer on a later frame, after `seconds` of game time (a sign-in takes a moment)
	internal static void Later(Action answer, float seconds = 0)
	{
		if (runner == null)
		{
			queue.Clear();
			var go = new GameObject("PluginStandIn");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<PluginStandIn>();
		}
		queue.Add((Time.time + seconds, answer));
	}

	void Update()
	{
		var now = queue.FindAll(q => q.at <= Time.time);
		queue.RemoveAll(q => q.at <= Time.time);
		foreach (var q in now) q.answer();
	}

	/// <summary>Tests: forget every plug-in's state, recordings and subscribers.</summary>
	public static void Reset()
	{
		runner = null;
		queue.Clear();
		signInFails = false;
		PlayGameServices.signedIn = FacebookCombo.session = GoogleIAB.paid = false;
		PlayGameServices.recorded.Clear();
		GoogleIAB.owned.Clear();
		foreach (var manager in new[] { typeof(GPGManager), typeof(FacebookManager), typeof(GoogleIABManager), typeof(GoogleCloudMessagingManager) })
			foreach (var e in manager.GetFields()) e.SetValue(null, null);	// the managers hold only their events
		EtceteraAndroid.scheduled.Clear();
		GoogleAnalyticsV3.hits.Clear();
		AdMobAndroid.isBannerShown = false;
	}
}

// Stand-in for the AdMob plug-in: only the banner's shown/hidden state.
public static class AdMobAndroid
{
	public static bool isBannerShown;
	public static void hideBanner(bool shouldHide) { isBannerShown = !shouldHide; }
}
