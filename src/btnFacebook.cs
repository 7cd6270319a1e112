/*
 * Opens a social page when the object is clicked. On iPhone the page appears in an in-app web
 * view, elsewhere in the default browser.
 */
using UnityEngine;

[System.Serializable]
public class btnFacebook : MonoBehaviour {
	public virtual void Update () {
	
	}
	
	public virtual void OnMouseUp() {
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					EtceteraBinding.showWebPage("http://www.facebook.com/examplestudio");
				} else {
					Application.OpenURL("http://www.facebook.com/examplestudio");
				}
	}
}
