/*
 * Keeps best scores, times and rainbow counts in PlayerPrefs and, on the iPhone player with Game
 * Center available, reports them to leaderboards and achievements. Most report methods first try
 * to authenticate the local player. Score and time keys take the form "score.LL.T" or "time.LL",
 * with a device suffix added. When gcLogin is set and the game is not running on the iPhone
 * player, Start destroys the whole object.
 */
using UnityEngine;

public class scrScoreKeeper : MonoBehaviour {
	private OpenFeintFacade openFeint;
	
	public bool gcLogin = true;
	
	// get these from openfeint dash
    private string name= "Hungry MonstR";
	
	private string key = "YOUR_OPENFEINT_KEY";
	private string secret = "YOUR_OPENFEINT_SECRET";
	private string id = "YOUR_OPENFEINT_APP_ID";
	
	private int leaderboardBase = 677996;
			
    // Use this for initialization
    void Start()
    {
		// Counts as iPad only on the iPhone player with a screen of exactly 1024×768; every other
		// size is treated as iPhone.
		isIPad = Application.platform == RuntimePlatform.IPhonePlayer &&
					Screen.width == 1024 &&
					Screen.height == 768;
		
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			if(gcLogin && GameCenterBinding.isGameCenterAvailable() && !GameCenterBinding.isPlayerAuthenticated()) {
				GameCenterBinding.authenticateLocalPlayer();			
			}
		}
		else if (gcLogin) {
			// DestroyImmediate removes the entire GameObject, together with any other components
			// on it.
			DestroyImmediate(this.gameObject);
		}
    }
	
	private bool isIPad;
	bool tryToLogin;
				
	public void ShowLeaderboard() {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			if(GameCenterBinding.isGameCenterAvailable()) {
				if(!GameCenterBinding.isPlayerAuthenticated()) {
					GameCenterBinding.authenticateLocalPlayer();
				}
				// Uses the same category that UpdateRainbows reports to.
				GameCenterBinding.showLeaderboardWithTimeScopeAndCategory(GameCenterLeaderboardTimeScope.AllTime, "rainbows_all");
			}
		}
	}
	
	public void ShowLeaderboard(int level, int type) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			if(GameCenterBinding.isGameCenterAvailable()) {
				string l = "score.";
				// Levels below 10 get one leading zero: level 3, type 1 on an iPad gives
				// "score.03.1.ipad", while level 12 gives "score.12.1".
				if(level < 10)
					l += "0";
				l += "" + level + "." + type;
				// The suffix here depends on isIPad alone, whereas UpdateScore also writes ".ipad"
				// whenever the game is not on the iPhone player.
				if(isIPad) {
					l += ".ipad";
				}
				else {
					l += ".iphone";
				}
				GameCenterBinding.showLeaderboardWithTimeScopeAndCategory(GameCenterLeaderboardTimeScope.AllTime, l);
			}
		}
	}
	
	public void SetAchievement(string key) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			if(GameCenterBinding.isGameCenterAvailable()) {
				if(!GameCenterBinding.isPlayerAuthenticated()) {
					GameCenterBinding.authenticateLocalPlayer();
				}
				// 100 marks the achievement as fully complete.
				GameCenterBinding.reportAchievement(key, 100.0f);
			}
		}
	}
	
	public void UpdateScore(int level, int type, int score) {
		string l = "score.";
		if(level < 10)
			l += "0";
		l += "" + level + "." + type;
		if(!isIPad && Application.platform == RuntimePlatform.IPhonePlayer) {
			l += ".iphone";
		}
		else {
			l += ".ipad";
		}
		// The stored best only ever goes up, but the score is still reported to Game Center even
		// when it is not a new best.
		if(score > PlayerPrefs.GetInt(l, 0))
		{ PlayerPrefs.SetInt(l, score); }
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			if(GameCenterBinding.isGameCenterAvailable()) {
				if(!GameCenterBinding.isPlayerAuthenticated()) {
					GameCenterBinding.authenticateLocalPlayer();
				}
				GameCenterBinding.reportScore(score, l);
			}
		}
	}
	
	public void UpdateTime(int level, int time) {
		string l = "time.";
		if(level < 10)
			l += "0";
		l += "" + level;
		if(!isIPad && Application.platform == RuntimePlatform.IPhonePlayer) {
			l += ".iphone";
		}
		else {
			l += ".ipad";
		}
		// A larger time counts as a new best and is the only case that gets reported; no
		// authentication is attempted here.
		if(time > PlayerPrefs.GetInt(l, 0))
		{
			PlayerPrefs.SetInt(l, time); 
			if(Application.platform == RuntimePlatform.IPhonePlayer) {
				if(GameCenterBinding.isGameCenterAvailable()) {
					GameCenterBinding.reportScore(time, l);
				}
			}
		}
		
	}
	
	public void UpdateRainbows(int score) {
		// The best is kept under the same key as the rainbow leaderboard category.
		if(score > PlayerPrefs.GetInt("rainbows_all", 0))
		{ PlayerPrefs.SetInt("rainbows_all", score); }
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			if(GameCenterBinding.isGameCenterAvailable()) {
				if(!GameCenterBinding.isPlayerAuthenticated()) {
					GameCenterBinding.authenticateLocalPlayer();
				}
				GameCenterBinding.reportScore(score, "rainbows_all");
			}
		}
	}
}
