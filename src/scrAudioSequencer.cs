/*
 * Every track change goes through Play, which stops the single music source, swaps in the clip and
 * pitch, reads the volume again and starts playback unless muted. Only level music keeps a pitch
 * of its own. ResumeLevelMusic uses it to return to the level after another track, while
 * PlayLevelMusic resets it to 1.
 */
using UnityEngine;

/**
	The music player: theme, level, rainbow, ghost, boom-box and game-over music.
	Kept across scene loads. Plays nothing while "bgmMute" is 1, at the volume "musicVol" holds.
**/

public class scrAudioSequencer : MonoBehaviour
{
	public AudioSource music;
	
	public AudioClip themeMusic;
	public AudioClip levelMusic;
	public AudioClip rainbowMusic;
	public AudioClip ghostMusic;
	public AudioClip boomBoxMusic;
	public AudioClip gameOverMusic;
	
	protected float levelPitch = 1.0f;
	
	void Awake ()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	void Start ()
	{
		PlayThemeMusic();
	}
	
	private void Play(AudioClip clip, float pitch)
	{
		music.Stop();
		music.clip = clip;
		music.pitch = pitch;
		// The volume is stored in tenths, so the default 3 gives 0.3.
		music.volume = PlayerPrefs.GetInt("musicVol", 3) / 10.0f;
		if (PlayerPrefs.GetInt("bgmMute", 0) == 0)
			music.Play();
	}
	
	public void PlayThemeMusic()
	{
		Play(themeMusic, 1.0f);
	}
	
	public void PlayLevelMusic()
	{
		levelPitch = 1.0f;
		Play(levelMusic, levelPitch);
	}
	
	public void SetLevelPitch(float pitch)
	{
		levelPitch = pitch;
		// While another track plays, only levelPitch changes; ResumeLevelMusic applies it later.
		if (music.clip == levelMusic)
			music.pitch = pitch;
	}
	
	public void ResumeLevelMusic()
	{
		Play(levelMusic, levelPitch);
	}
	
	public void PlayRainbowMusic()
	{
		Play(rainbowMusic, 1.0f);
	}
	
	public void PlayGhostMusic()
	{
		Play(ghostMusic, 1.0f);
	}
	
	public void PlayBoomBoxMusic()
	{
		Play(boomBoxMusic, 1.0f);
	}
	
	public void PlayGameOverMusic()
	{
		Play(gameOverMusic, 1.0f);
	}
	
	public void Stop()
	{
		music.Stop();
	}
}
