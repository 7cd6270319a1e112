/*
 * Opens a web page when the object is clicked. iPhone builds show it in an in-app view.
 */
using UnityEngine;

[System.Serializable]
public class btnBlowfish : MonoBehaviour {
	public virtual void OnMouseUp() {
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					EtceteraBinding.showWebPage("http://www.studio.example");
				} else {
					Application.OpenURL("http://www.studio.example");
				}
	}
}
