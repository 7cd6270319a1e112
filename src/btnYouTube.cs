/*
 * Opens a video channel page on mouse release. iPhone builds show it in the in-app web view,
 * others in the browser.
 */
using UnityEngine;

[System.Serializable]
public class btnYouTube : MonoBehaviour {
	public virtual void OnMouseUp() {
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
		            EtceteraBinding.showWebPage("http://www.youtube.com/user/examplestudio");
				} else {
					Application.OpenURL("http://www.youtube.com/user/examplestudio");
				}
	}
}
