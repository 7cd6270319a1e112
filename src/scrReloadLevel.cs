using UnityEngine;

public class scrReloadLevel : MonoBehaviour {
	
	// This function is called when skip live button is cliked in the gui
	void ReloadLevel() {
		// The iOS spinner is shown before the reload and stays up until hideActivityView is
		// called.
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			EtceteraBinding.showActivityView();
		}
		
		Application.LoadLevel(Application.loadedLevel);
	}
}
