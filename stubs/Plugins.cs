// Stand-ins for the iOS plug-in bindings (global namespace, as the scripts name them): the native
// activity view and web view, and Game Center. No network and no device: each logs what it would show.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class EtceteraBinding
{
	public static void showActivityView() { Host.Log("EtceteraBinding.showActivityView"); }
	public static void hideActivityView() { Host.Log("EtceteraBinding.hideActivityView"); }
	public static void showWebPage(string url) { Host.Log("EtceteraBinding.showWebPage " + url); }
}

public enum GameCenterLeaderboardTimeScope { Today, Week, AllTime }

/// <summary>A plain stand-in for the sign-in service: available, not signed in until authenticateLocalPlayer.</summary>
public static class GameCenterBinding
{
	public static bool authenticated;
	public static List<KeyValuePair<string, long>> scores = new List<KeyValuePair<string, long>>();
	public static Dictionary<string, float> achievements = new Dictionary<string, float>();

	public static bool isGameCenterAvailable() { return true; }
	public static bool isPlayerAuthenticated() { return authenticated; }
	public static void authenticateLocalPlayer() { authenticated = true; Host.Log("GameCenter: signed in"); }
	public static void reportScore(long score, string category) { scores.Add(new KeyValuePair<string, long>(category, score)); }
	public static void reportAchievement(string identifier, float percentComplete) { achievements[identifier] = percentComplete; }
	public static void showLeaderboardWithTimeScopeAndCategory(GameCenterLeaderboardTimeScope scope, string category)
	{
		Host.Log("GameCenter board " + category + ": " + string.Join(", ", scores.Where(s => s.Key == category).Select(s => s.Value)));
	}
}

/// <summary>Empty: only a field of scrScoreKeeper names it.</summary>
public class OpenFeintFacade { }
