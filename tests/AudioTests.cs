/*
 * Boots the game and checks that the music sequencer switches tracks and restores the level pitch
 * after the rainbow track. It also checks that the volume and mute preferences reach the music,
 * and that sound effects stop once sfxMute is set.
 */
using UnityEngine;
using Xunit;

public class AudioTests
{
	[Fact]
	public void MusicPlayerSwitchesAndKeepsTheLevelPitch()
	{
		Play.Boot();
		Assert.Equal("theme", Play.Playing);
		scrAudioSequencer m = Play.Music;
		m.PlayLevelMusic();
		m.SetLevelPitch(1.2f);
		m.PlayRainbowMusic();
		Assert.Equal("rainbow", Play.Playing);
		Assert.Equal(1.0f, m.music.pitch);
		m.ResumeLevelMusic();
		Assert.Equal("level", Play.Playing);
		Assert.Equal(1.2f, m.music.pitch);
		m.PlayLevelMusic();
		Assert.Equal(1.0f, m.music.pitch);
		PlayerPrefs.SetInt("musicVol", 5);
		m.PlayGameOverMusic();
		Assert.Equal("gameover", Play.Playing);
		Assert.Equal(0.5f, m.music.volume);
		PlayerPrefs.SetInt("bgmMute", 1);
		m.PlayThemeMusic();
		Assert.Equal("silent", Play.Playing);
	}

	[Fact]
	public void EffectsPlayUnlessMuted()
	{
		Play.Boot();
		scrAudioMute fx = Play.Get<scrAudioMute>("Persistent");
		fx.PlaySFX(3);
		fx.PlaySpecial(10);
		fx.PlaySpecial(12);
		Assert.Equal("sfx3", fx.sfxSource.oneShots[0].name);
		Assert.Equal("sfx12", fx.specialSource.clip.name);
		Assert.True(fx.specialSource.isPlaying);
		PlayerPrefs.SetInt("sfxMute", 1);
		// Stopping first makes the isPlaying check below show whether the muted PlaySpecial(10)
		// started the special source again.
		fx.specialSource.Stop();
		fx.PlaySFX(3);
		fx.PlaySpecial(10);
		// The one shot recorded before muting stays, so a single entry means the muted PlaySFX
		// added nothing.
		Assert.Single(fx.sfxSource.oneShots);
		Assert.False(fx.specialSource.isPlaying);
	}
}
