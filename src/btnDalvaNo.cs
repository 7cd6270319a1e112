/*
 * Opens a web page on mouse release. iPhone builds use the in-app web view and other platforms use
 * the system browser.
 */
using UnityEngine;

[System.Serializable]
public class btnDalvaNo : MonoBehaviour {
	public virtual void OnMouseUp() {
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
		            EtceteraBinding.showWebPage("http://examplemusic.bandcamp.com/");
				} else {
					Application.OpenURL("http://examplemusic.bandcamp.com/");
				}
	}
}
