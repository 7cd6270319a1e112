using UnityEngine;

/**
	Sound effects by index. Plays nothing while "sfxMute" is 1, at the volume "sfxVol" holds.
**/

public class scrAudioMute : MonoBehaviour
{
	public AudioSource sfxSource;
	public AudioSource specialSource;
	
	public AudioClip[] clips;
	
	private bool Muted()
	{
		return PlayerPrefs.GetInt("sfxMute", 0) == 1;
	}
	
	// plays over whatever plays
	public void PlaySFX(int i)
	{
		if (Muted())
			return;
		sfxSource.volume = PlayerPrefs.GetInt("sfxVol", 6) / 10.0f;
		sfxSource.PlayOneShot(clips[i]);
	}
	
	// cuts off the special before it
	public void PlaySpecial(int i)
	{
		if (Muted())
			return;
		specialSource.Stop();
		specialSource.clip = clips[i];
		specialSource.volume = PlayerPrefs.GetInt("sfxVol", 6) / 10.0f;
		specialSource.Play();
	}
}
