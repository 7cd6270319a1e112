/*
 * Opens a web page when DoUrl is called, not on a mouse event. iPhone uses the in-app view.
 */
using UnityEngine;

[System.Serializable]
public class btnTorveRex : MonoBehaviour {
	
	public virtual void DoUrl () {
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					EtceteraBinding.showWebPage("http://www.publisher.example");
				} else {
					Application.OpenURL("http://www.publisher.example");
				}
	}
}
