/*
 * Keeps an audio mute toggle in sync with a preference. The saved state is applied when the toggle
 * becomes visible. A press stores the toggle state, and for the music key it starts or stops the
 * theme through the sequencer on the "Persistent" object.
 */
using UnityEngine;

[System.Serializable]
public class togglebtngenstate : MonoBehaviour {
	
	private UIStateToggleBtn tgl;
	private scrAudioSequencer sMusic;
	private GameObject asq;
	
	public string audioPref;
	
	public virtual void Start () {
		tgl = GetComponent("UIStateToggleBtn") as UIStateToggleBtn;
		// The sequencer is only looked up when that object exists; MuteAudio checks the same
		// object before using it.
		asq = GameObject.Find("Persistent");
		if (asq != null) {
			sMusic = asq.GetComponent("scrAudioSequencer") as scrAudioSequencer;
		}
	}
	
	public virtual void OnBecameVisible() {
		tgl.SetToggleState(PlayerPrefs.GetInt(audioPref,0));
	}
	
	public virtual void MuteAudio() {
		// Saves the state first, so the check below reads the new value: 0 plays the theme and any
		// other value stops the music.
		PlayerPrefs.SetInt(audioPref,tgl.StateNum);
		if (audioPref == "bgmMute") {
			if (asq != null) {
				if (PlayerPrefs.GetInt("bgmMute",0) == 0) {
					sMusic.PlayThemeMusic();
				} else {
					sMusic.Stop();
				}
			}
		}
	}
}
