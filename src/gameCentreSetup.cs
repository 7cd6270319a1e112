/*
 * On iPhone, Start signs the local player into Game Center if it is available and no one is signed
 * in. ShowLeaderboard then opens one all-time leaderboard. On other platforms Start destroys this
 * object at once.
 */
using UnityEngine;
using System;

[System.Serializable]
public class gameCentreSetup : MonoBehaviour {
	public virtual void Start () {
	    if (Application.platform == RuntimePlatform.IPhonePlayer) {
			if (GameCenterBinding.isGameCenterAvailable()) {
				if (!GameCenterBinding.isPlayerAuthenticated()) {
					GameCenterBinding.authenticateLocalPlayer();
				}
			}
		} else {
			// Removes the object immediately, so on these platforms nothing stays to call
			// ShowLeaderboard.
			UnityEngine.Object.DestroyImmediate(gameObject);
		}
	}

	public virtual void ShowLeaderboard() {
		if (GameCenterBinding.isGameCenterAvailable()) {
			GameCenterBinding.showLeaderboardWithTimeScopeAndCategory(GameCenterLeaderboardTimeScope.AllTime, "rainbows_all");
		}
	}
}
