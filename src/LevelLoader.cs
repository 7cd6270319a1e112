/*
 * Maps menu, game and level-menu requests to scene build indices by adding a fixed step to a
 * shared offset. Awake sets the offset that the three load methods read.
 */
using UnityEngine;

[System.Serializable]
public class LevelLoader : MonoBehaviour {
	protected int levelOffset;
	
	public	LevelLoader() {
		// Awake replaces this value before any load method runs.
		levelOffset = 6;
	}
	
	public virtual void Awake() {
		// Writes the override flag as 1 and then reads it back. The offset is 0 on both paths.
		PlayerPrefs.SetInt("LevelOffsetOverride", 1);
		levelOffset = 0;
		if (PlayerPrefs.GetInt("LevelOffsetOverride",0) == 1) {
			levelOffset = 0;
		}

	}
	
	public virtual void LoadMainMenu() {
		Application.LoadLevel(levelOffset+1);
	}
	
	public virtual void LoadGame() {
		Application.LoadLevel(levelOffset+2);
	}
	
	public virtual void LoadLevelMenu(int group) {
		// Example: with offset 0, group 3 loads scene 0 + 2 + 3 = 5.
		Application.LoadLevel((levelOffset+2) + group);
	}
}
