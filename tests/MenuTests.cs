/*
 * Tests the menu scenes: the boot and loader buttons with the scene each loads, the timed intro,
 * panel controls, and the sequencer's use of game time. It also covers link buttons per platform,
 * show and hide, options with volumes and resets, mute toggles and the menu camera. Menu boots and
 * waits 3.5 s so the intro has brought the main panel in before buttons are pressed.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	static void Menu(string platform = "desktop")
	{
		Play.Boot(platform);
		Play.Do("wait 3.5");
	}

	[Fact]
	public void BootAndLoadersLoadTheirScenes()
	{
		Play.Boot();
		Assert.Equal(1, Application.loadedLevel);
		Play.Do("wait 3.5", "press LevelsButton DoBtnPress");
		Assert.Equal(2, Application.loadedLevel);
		// Each return to the main menu is followed by the same 3.5 s intro wait before its buttons
		// are pressed.
		Play.Do("press BackButton LoadMainMenu", "wait 3.5", "press PlayButton LoadLevelMenu 1");
		Assert.Equal(3, Application.loadedLevel);
		scrHungryMonsterGM before = Play.Get<scrHungryMonsterGM>("GM");
		Play.Do("press Reload ReloadLevel");
		Assert.Equal(3, Application.loadedLevel);
		// A reloaded scene gives a new GM. The old reference compares equal to null once its
		// object is destroyed, as Unity objects do.
		Assert.True(before == null && Play.Get<scrHungryMonsterGM>("GM") != null);
		Play.Do("press LevelLoader LoadGame");
		Assert.Equal(2, Application.loadedLevel);
		Play.Do("press BackButton LoadMainMenu", "wait 3.5", "press ContinueButton DoBtnPress");
		Assert.Equal(2, Application.loadedLevel);
		// Continue loads scene 2 until LevelToLoad is saved, and then loads the saved scene 6.
		PlayerPrefs.SetInt("LevelToLoad", 6);
		Play.Do("press BackButton LoadMainMenu", "wait 3.5", "press ContinueButton DoBtnPress");
		Assert.Equal(6, Application.loadedLevel);
	}

	[Fact]
	public void IntroBringsItsPanelsInOnceAfterTheDelay()
	{
		Play.Boot();
		// The logo appears between 1.5 and 1.7 s and the main panel by 3.0 s, by which time the
		// startup animator is gone.
		Play.Do("wait 1.5");
		Assert.False(Play.Shown("LogoPanel"));
		Play.Do("wait 0.2");
		Assert.True(Play.Shown("LogoPanel"));
		Assert.False(Play.Shown("MainPanel"));
		Play.Do("wait 1.3");
		Assert.True(Play.Shown("MainPanel"));
		Assert.False(Play.Shown("StartupAnimator"));
		Play.Do("press OptionsButton DoPanelControl", "wait 4");
		Assert.False(Play.Shown("MainPanel"));
		Assert.False(Play.Shown("LogoPanel"));
	}

	[Fact]
	public void PanelControlsDismissAndBringInWithTheirChildren()
	{
		Menu();
		Play.Do("press CreditsButton BtnPress");
		Assert.True(Play.Shown("CreditsPanel"));
		Assert.False(Play.Shown("MainPanel"));
		Assert.False(Play.Shown("LogoPanel"));
		Play.Do("press CreditsBack BtnPress");
		Assert.True(Play.Shown("MainPanel"));
		Menu();
		Play.Do("press OptionsButton DoPanelControl");
		Assert.True(Play.Shown("OptionsPanel"));
		Assert.False(Play.Shown("MainPanel"));
		Assert.False(Play.Shown("LogoPanel"));
		Play.Do("press OptionsBack DoPanelControl");
		Assert.True(Play.Shown("MainPanel"));
		Assert.False(Play.Shown("OptionsPanel"));
	}

	[Fact]
	public void SequencerRunsItsControlsOnGameTime()
	{
		Play.Game();
		Play.Do("wait 0.3");
		// The start panel outlasts a full second spent paused and leaves 0.3 s after resuming, so
		// its sequencer counts game time rather than real time.
		Assert.True(Play.Shown("StartPanel"));
		Play.Do("press TimeKeeper Pause", "wait 1");
		Assert.True(Play.Shown("StartPanel"));
		Play.Do("press TimeKeeper Pause", "wait 0.3");
		Assert.False(Play.Shown("StartPanel"));
	}

	[Theory]
	[InlineData("desktop", "OpenURL ")]
	[InlineData("iphone", "EtceteraBinding.showWebPage ")]
	public void LinkButtonsOpenTheirAddresses(string platform, string opener)
	{
		Menu(platform);
		// The credits panel is brought in before the studio, music and publisher buttons are
		// pressed. On iphone every address goes through EtceteraBinding.showWebPage, and OpenURL
		// is never logged.
		Play.Do("press FacebookButton OnMouseUp", "press TwitterButton OnMouseUp", "press YouTubeButton OnMouseUp",
			"press CreditsButton BtnPress", "press StudioButton OnMouseUp", "press MusicButton OnMouseUp", "press PublisherButton DoUrl");
		foreach (string url in new[] { "http://www.facebook.com/examplestudio", "http://twitter.com/examplestudio", "http://www.youtube.com/user/examplestudio",
			"http://www.studio.example", "http://examplemusic.bandcamp.com/", "http://www.publisher.example" })
			Assert.True(Play.Logged(opener + url), url);
		Assert.Equal(platform == "iphone", !Play.Logged("OpenURL"));
	}

	[Fact]
	public void GeneralShowHidesAndShowsItsObjects()
	{
		Menu();
		Assert.False(Play.Shown("Help"));
		Play.Do("press InfoButton OnMouseUp");
		Assert.True(Play.Shown("Help"));
		Assert.False(Play.Shown("LogoPanel"));
	}

	[Fact]
	public void OptionsSaveResetAndRestoreTheVolumes()
	{
		Menu();
		PlayerPrefs.SetInt("musicVol", 7);
		PlayerPrefs.SetInt("score.02.1.10.score", 5);
		PlayerPrefs.SetInt("gold.03.hasplayed", 1);
		Play.Do("press OptionsButton DoPanelControl");
		Assert.False(Play.Shown("AreYouSurePanel"));
		// Volumes are stored as tenths: a saved musicVol of 7 shows as 0.7, and slider values of
		// 0.8 and 0.2 are saved as 8 and 2.
		Assert.Equal(0.7f, Play.Get<UISlider>("MusicSlider").Value);
		Assert.Equal(0.6f, Play.Get<UISlider>("SfxSlider").Value);
		Play.Do("set MusicSlider 0.8", "set SfxSlider 0.2", "press ResetScores SetVolumes");
		Assert.Equal(8, PlayerPrefs.GetInt("musicVol", 0));
		Assert.Equal(2, PlayerPrefs.GetInt("sfxVol", 0));
		Play.Do("press ResetScores AreYouSureReset");
		Assert.True(Play.Shown("AreYouSurePanel"));
		Play.Do("press ResetScores DontResetScores");
		Assert.False(Play.Shown("AreYouSurePanel"));
		// Declining the reset is expected to put back the volumes the panel opened with, 7 and 6,
		// and to leave scores alone.
		Assert.Equal(7, PlayerPrefs.GetInt("musicVol", 0));
		Assert.Equal(6, PlayerPrefs.GetInt("sfxVol", 0));
		Assert.Equal(5, PlayerPrefs.GetInt("score.02.1.10.score", 0));
		Play.Do("press ResetScores SetVolumes", "press ResetScores AreYouSureReset", "press ResetScores ResetScores");
		Assert.False(Play.Shown("AreYouSurePanel"));
		// Confirming the reset sets music volume to 3 and the 03_time and 01_moves records to
		// 1000. It also sets board slots to 0 with the AAA name, and played flags to 0.
		Assert.Equal(3, PlayerPrefs.GetInt("musicVol", 0));
		Assert.Equal(1000f, PlayerPrefs.GetFloat("03_time", 0));
		Assert.Equal(1000, PlayerPrefs.GetInt("01_moves", 0));
		Assert.Equal(0, PlayerPrefs.GetInt("score.02.1.10.score", -1));
		Assert.Equal("AAA", PlayerPrefs.GetString("score.02.1.10.name", ""));
		Assert.Equal(0, PlayerPrefs.GetInt("gold.03.hasplayed", -1));
	}

	[Fact]
	public void MuteTogglesStopMusicAndEffects()
	{
		Menu();
		PlayerPrefs.SetInt("sfxMute", 1);
		Play.Music.PlayThemeMusic();
		Play.Do("press OptionsButton DoPanelControl");
		// A saved sfxMute of 1 puts the effects toggle in state 1.
		Assert.Equal(1, Play.Get<UIStateToggleBtn>("SfxToggle").StateNum);
		Play.Do("press MusicToggle MuteAudio");
		Assert.Equal("silent", Play.Playing);
		Play.Do("press MusicToggle MuteAudio");
		Assert.Equal("theme", Play.Playing);
		Play.Do("press SfxToggle MuteAudio");
		// The effects toggle flips sfxMute to 0. Pressed again it mutes, and PlaySFX then queues
		// no one-shot.
		Assert.Equal(0, PlayerPrefs.GetInt("sfxMute", 1));
		Play.Do("press SfxToggle MuteAudio");
		scrAudioMute fx = Play.Get<scrAudioMute>("Persistent");
		fx.PlaySFX(1);
		Assert.Empty(fx.sfxSource.oneShots);
	}

	[Fact]
	public void MenuCameraScrollsDownAndUp()
	{
		Menu();
		Transform cam = GameObject.Find("Main Camera").transform;
		Play.Do("press MenuCamera ScrollCameraDown", "wait 0.5");
		// Scrolling down takes about 1.1 s to reach y = -20, passing between -15 and -5 at the
		// halfway point.
		Assert.InRange(cam.position.y, -15, -5);
		Play.Do("wait 0.6");
		Assert.Equal(new Vector3(0, -20, -100), cam.position);
		Play.Do("press MenuCamera ScrollCameraUp", "wait 1.1");
		Assert.Equal(new Vector3(0, 0, -100), cam.position);
	}
}
