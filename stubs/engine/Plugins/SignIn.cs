// Stand-in for the sign-in plug-ins (Play Games services, Facebook): one local player, no real service; shows and unlocks recorded.
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

namespace Prime31
{
	public class P31Error { public string message; }
}

public class GPGPlayerInfo
{
	public string name = "Local Player", playerId = "g1000001", avatarUrl = "";
}

public static class GPGManager
{
	public static Action<string> authenticationSucceededEvent, authenticationFailedEvent;
}

public static class PlayGameServices
{
	internal static bool signedIn;
	public static List<string> recorded = new List<string>();	// "leaderboards", "achievements", "unlocked <id>"

	public static void init(string clientId, bool a, bool b, bool c) { }
	public static void authenticate()
	{
		PluginStandIn.Later(() => {
			signedIn = !PluginStandIn.signInFails;
			if (signedIn) GPGManager.authenticationSucceededEvent?.Invoke(getLocalPlayerInfo().playerId);
			else GPGManager.authenticationFailedEvent?.Invoke("sign-in failed");
		}, 0.5f);
	}
	public static void attemptSilentAuthentication() { authenticate(); }
	public static bool isSignedIn() { return signedIn; }
	public static void signOut() { signedIn = false; }
	public static GPGPlayerInfo getLocalPlayerInfo() { return new GPGPlayerInfo(); }
	public static void showLeaderboards() { Record("leaderboards"); }
	public static void showAchievements() { Record("achievements"); }
	public static void unlockAchievement(string achievementId, bool showsCompletionNotification) { Record("unlocked " + achievementId); }
	static void Record(string what)
	{
		recorded.Add(what);
		Debug.Log("Play Games: " + what);
	}
}

public class FacebookMeResult
{
	public string name = "Local Friend", id = "1000002";
}

public class Facebook
{
	public static Facebook instance = new Facebook();
	public void getMe(Action<P31Error, FacebookMeResult> completion)
	{
		// Always succeeds here with the same fixed result, without any request or open session,
		// where the real plugin queries the service and can fail.
		PluginStandIn.Later(() => completion(null, new FacebookMeResult()));
	}
}

public static class FacebookManager
{
	public static Action sessionOpenedEvent;
	public static Action<P31Error> loginFailedEvent;
}

public static class FacebookCombo
{
	internal static bool session;

	public static void init() { }
	public static void loginWithReadPermissions(string[] permissions)
	{
		PluginStandIn.Later(() => {
			session = !PluginStandIn.signInFails;
			if (session) FacebookManager.sessionOpenedEvent?.Invoke();
			else FacebookManager.loginFailedEvent?.Invoke(new P31Error { message = "login failed" });
		});
	}
	public static bool isSessionValid() { return session; }
	public static void logout() { session = false; }
	/// <summary>
	/// A fixed string whether or not a session is open, where the real plugin hands back the token
	/// of the open session.
	/// </summary>
	public static string getAccessToken() { return "local-facebook-token"; }
}
