/*
 * Resets saved progress and handles the volume options menu. Volumes are read from preferences
 * whenever the component is enabled, and a copy of those values is kept. The reset path writes
 * default records for every level named in a text asset and then restores the default volumes. The
 * cancel path puts back the copied volumes. Both paths then press the dismiss controls.
 */
using UnityEngine;
using System;

[System.Serializable]
public class btnResetScores : MonoBehaviour {
	
	public TextAsset levels;
	public btnPanelControl[] resetBtnsShow;
	public btnPanelControl[] resetBtnsDismiss;
	public float sfxVol;
	public float mVol;
	public UISlider sfxSlider;
	public UISlider mSlider;
	
	/// <summary>
	/// Copies taken in LoadOptions. DontResetScores restores them.
	/// </summary>
	private float sfxVolOld;
	private float mVolOld;
	
	public virtual void Awake() {
	}
	
	/// <summary>
	/// Reloads the values on each enable, so the copy matches the moment the menu opened.
	/// </summary>
	public virtual void OnEnable() {
		LoadOptions();
	}
	
	public virtual void Update() {
	}

	public virtual void ResetScores() {
		string[] levelNames;

		PlayerPrefs.SetInt("levelToLoad",0);
		PlayerPrefs.SetInt("storyLevel",0);
		PlayerPrefs.SetInt("resumeLevel",-1);
		PlayerPrefs.SetInt("freePlay",0);
		
		// The text is split on '>' into groups, each group on ':' into entries, and each entry
		// keeps only its part before the first '_'. Example: "a_1:b_2>c_3" gives keys a, b and c.
		levelNames = levels.text.Split('>');
		
		foreach (string levelGroup in levelNames) {
			string[] tmpLvlNames;
	
			tmpLvlNames = levelGroup.Split(':');
			
			foreach (string levelName in tmpLvlNames) {
				var lvl = levelName.Split('_')[0];
				PlayerPrefs.SetFloat(lvl+"_time", 1000);
				PlayerPrefs.SetInt(lvl+"_moves", 1000);
				PlayerPrefs.SetInt(lvl+"_spins", 1000);
				PlayerPrefs.SetInt(lvl+"_impossible", 1000);
				PlayerPrefs.SetInt(lvl+"_challenge", 1000);
				
				// Two tables (t = 0 and 1) of ten ranks each. Only table 1 stores an icecreams
				// field.
				for (int t = 0; t < 2; t++) {
					for (int r = 1; r <= 10; r++) {
						var row = "score."+lvl+"."+t+"."+r;
						PlayerPrefs.SetInt(row+".score", 0);
						PlayerPrefs.SetString(row+".name", "AAA");
						PlayerPrefs.SetInt(row+".wave", 0);
						if (t == 1) {
							PlayerPrefs.SetInt(row+".icecreams", 0);
						}
					}
				}
				PlayerPrefs.SetInt("gold."+lvl+".icecream", 0);
				PlayerPrefs.SetInt("gold."+lvl+".monster", 0);
				PlayerPrefs.SetInt("gold."+lvl+".hasplayed", 0);
			}
		}
		
		ResetOptions();

		foreach (btnPanelControl p in resetBtnsDismiss) {
			p.BtnPress();
		}
	}
	
	public virtual void DontResetScores() {
		mVol = mVolOld;
		sfxVol = sfxVolOld;
		SaveOptions();
		
		foreach (btnPanelControl p in resetBtnsDismiss) {
			p.BtnPress();
		}
	}
	
	public virtual void AreYouSureReset() {
		foreach (btnPanelControl p in resetBtnsShow) {
			p.BtnPress();
		}
	}
	
	public virtual void LoadOptions() {
		// Stored as ints, with defaults 3 and 6. Dividing the float by 10 maps them onto the 0–1
		// slider range: 3 gives 0.3.
		mVol = PlayerPrefs.GetInt("musicVol",3);
		mVolOld = mVol;		
		sfxVol = PlayerPrefs.GetInt("sfxVol",6);
		sfxVolOld = sfxVol;
		mSlider.Value = mVol / 10;
		sfxSlider.Value = sfxVol / 10;
	}
	
	public virtual void SaveOptions() {
		// The cast truncates: a slider at 0.35 gives 3.5, which is saved as 3.
		PlayerPrefs.SetInt("musicVol", (int)mVol);
		PlayerPrefs.SetInt("sfxVol", (int)sfxVol);
	}
	
	public virtual void ResetOptions() {
		PlayerPrefs.SetInt("musicVol", 3);
		PlayerPrefs.SetInt("sfxVol", 6);
		LoadOptions();
	}
	
	public virtual void SetVolumes() {
		mVol = mSlider.Value * 10;
		sfxVol = sfxSlider.Value * 10;
		SaveOptions();
	}
}
