/*
 * Serves as the shared game clock: f_time and f_deltaTime advance only while unpaused, and
 * f_deltaTime is zero while paused. The game time also stops at game over. Pause toggles the
 * animations on every Monster-tagged object, switches the music and runs the pause panels. On
 * Android, Escape is debounced and depends on the loaded scene.
 */
using UnityEngine;

public class scrTimeKeeper : MonoBehaviour {
	
	public float f_time;
	public float f_deltaTime;
	public bool b_paused;
	public bool b_gameOver;
	private bool initialised;
	
	private float f_gameTime;
	
	private scrAudioSequencer sMusic;
	
	public bool b_autoStart;
	private int debounce;

	// Use this for initialization
	void Start () {
		// The game starts paused unless b_autoStart is set.
		b_paused = !b_autoStart;
		f_time = 0.0f;
		f_deltaTime = 0.0f;
		b_gameOver = false;
		initialised = false;
		
		f_gameTime = 0;
		
		sMusic = FindObjectOfType(typeof(scrAudioSequencer)) as scrAudioSequencer;
	}
	
	public void Restart() {
		b_paused = !b_autoStart;
		f_time = 0.0f;
		f_deltaTime = 0.0f;
		b_gameOver = false;
		initialised = false;
		
		f_gameTime = 0;
	}
	
	public SpriteText labelGameTime;
	public scrPanelControl spcPauseOn;
	public scrPanelControl spcPauseOff;
	public scrPanelControlSequencer pcsGameStart;
		
	public void Pause() {
		b_paused = !b_paused;
		GameObject[] gL = GameObject.FindGameObjectsWithTag("Monster");
		foreach(GameObject g in gL) {
			SuperSprite sS = g.GetComponent("SuperSprite") as SuperSprite;
			if(sS != null) {
				if(b_paused) {
					sS.PauseAnim();
				}
				else {
					sS.UnpauseAnim();
				}
			}
			PackedSprite pS = g.GetComponent("PackedSprite") as PackedSprite;
			if(pS != null) {
				if(b_paused) {
					pS.PauseAnim();
				}
				else {
					pS.UnpauseAnim();
				}
			}
		}
		
		if(b_paused) {
			f_deltaTime = 0.0f;
			if(sMusic != null) {
				sMusic.PlayThemeMusic();
			}
			spcPauseOn.DoPanelControl();
		}
		else {
			if(sMusic != null) {
				sMusic.ResumeLevelMusic();
			}
			spcPauseOff.DoPanelControl();
		}
	}
	
	public void StartGame() {
		f_gameTime = 0.0f;
		// Gives a small non-zero delta until the next Update replaces it with the real frame time.
		f_deltaTime = 0.001f;
		b_paused = false;
		pcsGameStart.TriggerSequence();
	}
	
	public int GetGameTime() {
		// Converts to hundredths: 12.345 s becomes 1234.
		return (int)(f_gameTime * 100);
	}
	
	/// <summary>
	/// Digits are floored rather than rounded: 75.3 gives "1m 15.3s" and 9.87 gives "9.8s".
	/// </summary>
	public string FormatTime(float t) {
		string rS = string.Empty;
		
		if(Mathf.FloorToInt(t / 60.0f) > 0) {
			int lm = Mathf.FloorToInt(t/60);
			int s = Mathf.FloorToInt(t - lm*60);
			int ds = Mathf.FloorToInt((t - s - lm*60)*10);
			rS = string.Format("{0:D}m {1:D}.{2:D}s", lm, s,ds);
		}
		else {
			int s = Mathf.FloorToInt(t);
			int ds = Mathf.FloorToInt((t - s)*10);
			rS = string.Format("{0:D}.{1:D}s", s,ds);
		}
		
		return rS;
	}	

	// Update is called once per frame
	void Update () {
		if(!initialised) {
			initialised = true;
		}
		if(Input.GetKeyDown(KeyCode.Escape) && Application.platform == RuntimePlatform.Android) {
			// debounce keeps the key from acting again for the next frames
			if(debounce <= 0)
			{
				// Scene 1 quits and scene 2 loads scene 1. In any other scene, a running game
				// pauses and a paused or finished game loads scene 2.
				if(Application.loadedLevel == 1) {
					Application.Quit();
				}
				else if(Application.loadedLevel == 2) {
					Application.LoadLevel(1);
				}
				else if(!b_paused && !b_gameOver) { Pause(); }
				else {
					Application.LoadLevel(2);
				}
			}
			// The debounce resets on every Escape press, even one that was ignored, and counts 120
			// frames, not seconds.
			debounce = 120;
		}
		
		if (debounce > 0)
		    debounce--;
		
		if(!b_paused) {
			f_time += Time.deltaTime;
			f_deltaTime = Time.deltaTime;
			if(!b_gameOver) {
				f_gameTime += Time.deltaTime;
			}
			if(labelGameTime != null) {
				labelGameTime.Text = FormatTime(f_gameTime);
			}
		}
		else {
			f_deltaTime = 0.0f;	
		}
	}
}
