/*
 * Opens a social profile page on click. It uses the in-app web view on iPhone and the default
 * browser on any other platform.
 */
using UnityEngine;

[System.Serializable]
public class btnTwitter : MonoBehaviour {
	public virtual void Update () {
	
	}
	
	public virtual void OnMouseUp() {
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					EtceteraBinding.showWebPage("http://twitter.com/examplestudio");
				} else {
					Application.OpenURL("http://twitter.com/examplestudio");
				}
	}
}
