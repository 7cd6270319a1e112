/*
 * Tests the level-select scene: the New marker on the first unplayed level, gold medals read from
 * PlayerPrefs, and the detail panel with each level's best endless and frenzy scores. It also
 * covers launching a game. Select reloads scene 2 and returns its zone, so prefs set before a call
 * are what it shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelSelectTests
{
	static scrLevelSelectZone Select()
	{
		Application.LoadLevel(2);
		Play.Do("wait 0.1");
		return Play.Get<scrLevelSelectZone>("LevelSelect");
	}

	[Fact]
	public void ShowsMedalsDetailAndLaunchesTheChosenLevel()
	{
		Play.Boot();
		PlayerPrefs.SetInt("gold.01.hasplayed", 1);
		PlayerPrefs.SetInt("gold.02.monster", 15);
		PlayerPrefs.SetInt("gold.02.icecream", 2);
		PlayerPrefs.SetString("score.02.0.1.name", "Ann");
		PlayerPrefs.SetInt("score.02.0.1.score", 12345);
		PlayerPrefs.SetInt("score.02.1.1.score", 7);
		scrLevelSelectZone zone = Select();
		Assert.Equal("theme", Play.Playing);
		// With only level 1 played, New2 is the marker shown. Two gold ice-creams for level 2 show
		// the first two sprites and hide the third.
		Assert.Equal(new[] { false, true, false }, new[] { "New1", "New2", "New3" }.Select(Play.Shown));
		Assert.False(zone.levelData[1].goldMonster.hidden);
		Assert.True(zone.levelData[0].goldMonster.hidden);
		Assert.Equal(new[] { false, false, true }, zone.levelData[1].goldIcecreams.Select(s => s.hidden));
		Play.Do("press Level2Button DoBtnPress");
		Assert.Equal("Beach", Play.Text("LevelName"));
		Assert.Equal("Medium", Play.Text("Difficulty"));
		// Scores get thousands separators, and the frenzy entry with no saved name reads aaa.
		Assert.Equal("Ann - 12,345", Play.Text("EndlessScore"));
		Assert.Equal("aaa - 7", Play.Text("FrenzyScore"));
		Assert.All(zone.medalRainbows, m => Assert.False(m.hidden));
		Assert.False(Play.Get<PackedSprite>("WindowGoldMonster2").hidden);
		Play.Do("press LevelSelect LaunchFrenzy");
		Assert.Equal(1, PlayerPrefs.GetInt("gold.02.hasplayed", 0));
		Assert.False(Play.Shown("DetailPanel"));
		// Launching marks level 2 as played and hides the panel at once. Scene 2 is still loaded
		// at 0.9 s, and scene 6 is loaded at 1.1 s.
		Play.Do("wait 0.9");
		Assert.Equal(2, Application.loadedLevel);
		Play.Do("wait 0.2");
		Assert.Equal(6, Application.loadedLevel);
	}

	[Fact]
	public void FirstUnplayedMarkGoesToTheFirstLevelNotPlayed()
	{
		Play.Boot();
		Select();
		Assert.Equal(new[] { true, false, false }, new[] { "New1", "New2", "New3" }.Select(Play.Shown));
		PlayerPrefs.SetInt("gold.01.hasplayed", 1);
		PlayerPrefs.SetInt("gold.02.hasplayed", 1);
		Select();
		Assert.Equal(new[] { false, false, true }, new[] { "New1", "New2", "New3" }.Select(Play.Shown));
	}

	[Fact]
	public void TenthLevelReadsItsOwnBestScores()
	{
		Play.Boot();
		scrLevelSelectZone zone = Select();
		// Level index 9 must read keys beginning score.10, not the zero-padded score.010, so the
		// decoy name must not be shown.
		zone.levelData = Enumerable.Range(0, 10).Select(i => zone.levelData[i % 3]).ToArray();
		PlayerPrefs.SetString("score.10.0.1.name", "Ten");
		PlayerPrefs.SetString("score.010.0.1.name", "Wrong");
		Play.Do("press LevelSelect ShowLevelZoneDetail 9");
		Assert.Equal("Ten - 0", Play.Text("EndlessScore"));
	}
}
