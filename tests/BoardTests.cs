/*
 * Tests the end-of-game leaderboard: saved best scores and names, board panels, summed statistics,
 * medals, resets, restarts, achievements and Game Center reporting. Games are ended through the
 * helpers below. They add points, spend all three ice-creams and, after a 0.1 s wait, press
 * BeginBoard so the board exists before the assertions read it. Saved values are read straight
 * from PlayerPrefs, and shown ones through Play.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests
{

	static void LoseAllIcecreams(scrHungryMonsterGM gm)
	{
		gm.MonsterGotIcecream();
		gm.MonsterGotIcecream();
		gm.MonsterGotIcecream();
	}

	static scrHungryMonsterGM GameOverWith(int points, int scene = 3, string platform = "desktop")
	{
		return Over(Play.Game(scene, platform), points);
	}

	/// <summary>
	/// The second AddPoints argument is what later reads back as a saved rainbows_all of 2. The 0.1
	/// s wait runs frames after the last life is gone, before BeginBoard is pressed.
	/// </summary>
	static scrHungryMonsterGM Over(scrHungryMonsterGM gm, int points)
	{
		gm.AddPoints(points, 2);
		LoseAllIcecreams(gm);
		Play.Do("wait 0.1", "press Leaderboard BeginBoard");
		return gm;
	}

	[Fact]
	public void BestScoreAndRainbowsAreKeptOnlyWhenHigher()
	{
		// On the default desktop platform, the best endless score of level 1 is expected under the
		// ipad-suffixed key.
		GameOverWith(500);
		Assert.Equal(500, PlayerPrefs.GetInt("score.01.0.ipad", 0));
		Assert.Equal(2, PlayerPrefs.GetInt("rainbows_all", 0));
		Assert.Equal("theme", Play.Playing);
		Program.Run("press Leaderboard DoContinue");
		scrHungryMonsterGM gm = Play.Next();
		// 200 points and 1 rainbow are both below the saved 500 and 2, so neither value is
		// replaced.
		gm.AddPoints(200, 1);
		LoseAllIcecreams(gm);
		Assert.Equal(500, PlayerPrefs.GetInt("score.01.0.ipad", 0));
		Assert.Equal(2, PlayerPrefs.GetInt("rainbows_all", 0));
	}

	[Theory]
	[InlineData(2000, 1)]
	[InlineData(950, 2)]
	[InlineData(50, 11)]
	public void RankNameEntryAndInsertion(int score, int rank)
	{
		scrHungryMonsterGM gm = Play.Game();
		// Seeds slots 1 to 10 with 1000 down to 100. A score of 2000 then ranks 1, and 950 falls
		// between 1000 and 900 and ranks 2. A score of 50 is below every slot, so rank 11 means
		// off the board and no name field is shown.
		for (int i = 1; i <= 10; i++) PlayerPrefs.SetInt("score.01.0." + i + ".score", 1100 - 100 * i);
		Over(gm, score);
		Assert.Equal(rank < 11, Play.Shown("NameField") && !Play.Get<UITextField>("NameField").hidden);
		if (rank < 11) Assert.Equal(rank + ".", Play.Text("Rank"));
		Play.Do("set NameField Bob", "press Leaderboard DoContinue");
		Assert.True(Play.Shown("BoardPanel"));
		int[] saved = Enumerable.Range(1, 10).Select(i => PlayerPrefs.GetInt("score.01.0." + i + ".score", 0)).ToArray();
		// The expected board is the seeded ten plus the new score, sorted high to low and cut to
		// ten. A score of 950 pushes out the old 100, while 50 changes nothing.
		int[] want = Enumerable.Range(1, 10).Select(i => 1100 - 100 * i).Append(score).OrderByDescending(x => x).Take(10).ToArray();
		Assert.Equal(want, saved);
		// For rank 11 this reads slot 10, whose unset name must still come back as the AAA
		// default.
		Assert.Equal(rank < 11 ? "Bob" : "AAA", PlayerPrefs.GetString("score.01.0." + System.Math.Min(rank, 10) + ".name", "AAA"));
	}

	[Fact]
	public void BoardPanelsStepAndToggle()
	{
		GameOverWith(100);
		Assert.True(Play.Shown("ScorePanel"));
		Play.Do("press Leaderboard NextPanel");
		Assert.True(Play.Shown("BoardPanel"));
		Play.Do("press Leaderboard NextPanel");
		Assert.True(Play.Shown("StatsPanel"));
		Play.Do("press Leaderboard PrevPanel");
		Assert.True(Play.Shown("BoardPanel"));
		Play.Do("press Leaderboard ToggleScoreStats");
		Assert.True(Play.Shown("StatsPanel"));
		Play.Do("press Leaderboard ToggleScoreStats");
		Assert.True(Play.Shown("BoardPanel"));
	}

	[Fact]
	public void StatsAreSummedAcrossGamesAndMedalsSaved()
	{
		scrHungryMonsterGM gm = Play.Game();
		foreach (int c in new[] { 0, 1, 2, 3 }) gm.MonsterAccepted(c);
		LoseAllIcecreams(gm);
		Play.Do("press Leaderboard BeginBoard");
		Assert.Equal(1, PlayerPrefs.GetInt("gold.01.monster", 0));
		gm = Play.Next();
		gm.MonsterAccepted(0);
		gm.MonsterAccepted(0);
		LoseAllIcecreams(gm);
		// Saved stats are sums over both games: 4 + 2 = 6 monsters, 1 + 2 = 3 under stat.pinkM for
		// colour 0, and a best multiplier of 2 from the two colour 0 monsters. The shown labels
		// give 2 for this game, and 4 and x1 for the all-time figures.
		Play.Do("press Leaderboard BeginBoard", "press Leaderboard NextPanel", "press Leaderboard NextPanel");
		Assert.Equal("2", Play.Text("stat.totalM"));
		Assert.Equal("4", Play.Text("stat.all.totalM"));
		Assert.Equal("x1", Play.Text("stat.all.maxMultiplier"));
		Assert.Equal(6, PlayerPrefs.GetInt("stat.totalM", 0));
		Assert.Equal(3, PlayerPrefs.GetInt("stat.pinkM", 0));
		Assert.Equal(2, PlayerPrefs.GetInt("stat.maxMultiplier", 0));
		gm = Play.Next(4);
		gm.SendMessage("GameOver");
		// Two lives left when the frenzy board opens save 2 gold ice-creams for level 1.
		// GoldIcecream1 is then shown while GoldIcecream2 stays hidden.
		Play.Board.i_lives = 2;
		Play.Do("press Leaderboard BeginBoard");
		Assert.Equal(2, PlayerPrefs.GetInt("gold.01.icecream", 0));
		Assert.False(Play.Get<PackedSprite>("GoldIcecream1").hidden);
		Assert.True(Play.Get<PackedSprite>("GoldIcecream2").hidden);
	}

	[Fact]
	public void ResetClearsSavedStatsScoresAndAchievements()
	{
		scrHungryMonsterGM gm = GameOverWith(300);
		Play.Do("set NameField Cy", "press Leaderboard DoContinue");
		// Keys for other levels, bonuses and trophies are planted so the reset is seen clearing
		// them too. With gold.01.hasplayed cleared, level select marks level 1 as New again.
		PlayerPrefs.SetInt("gold.01.hasplayed", 1);
		PlayerPrefs.SetInt("gold.03.monster", 5);
		PlayerPrefs.SetInt("bonus_ghost", 4);
		PlayerPrefs.SetInt("trophy_3goldicecreams.03", 1);
		Play.Do("press Leaderboard ResetSavedStats", "press GM ResetAchievements");
		Assert.Equal(0, PlayerPrefs.GetInt("score.01.0.1.score", -1));
		Assert.Equal("AAA", PlayerPrefs.GetString("score.01.0.1.name", ""));
		Assert.Equal(0, PlayerPrefs.GetInt("stat.maxMultiplier", -1));
		Assert.Equal(0, PlayerPrefs.GetInt("gold.03.monster", -1));
		Assert.Equal(0, PlayerPrefs.GetInt("bonus_ghost", -1));
		Assert.Equal(0, PlayerPrefs.GetInt("trophy_3goldicecreams.03", -1));
		Application.LoadLevel(2);
		Play.Do("wait 0.1");
		Assert.True(Play.Shown("New1"));
	}

	[Fact]
	public void RestartStartsScoreLivesMonstersAndClockAgain()
	{
		scrHungryMonsterGM gm = Play.Game();
		Play.Do("wait 5");
		gm.AddPoints(100, 1);
		gm.MonsterGotIcecream();
		Play.Do("press GM Restart", "wait 0.1");
		// Restart is expected to return the score to 0 and lives to 3, clear every monster, and
		// hold the clock paused at 0 until StartGame is pressed again.
		Assert.Equal(0, Play.Field(gm, "score"));
		Assert.Equal(3, Play.Field(gm, "lives"));
		Assert.True(Play.Shown("Life2"));
		Assert.Empty(Play.Monsters());
		Assert.True(Play.Clock.b_paused);
		Assert.Equal(0, Play.Clock.f_time);
		Assert.Equal("0", Play.Text("Rainbows"));
		Play.Do("press TimeKeeper StartGame", "wait 1");
		Assert.NotEmpty(Play.Monsters());
		// With the ice-cream disabled no life is lost, so the game runs 150 s and the difficulty
		// multiplier reaches 2; Restart returns it to 1.
		GameObject.Find("Icecream").active = false;
		Play.Do("wait 150");
		Assert.Equal(2f, gm.difficultyScoreMultiplier);
		Play.Do("press GM Restart", "wait 0.1");
		Assert.Equal(1f, gm.difficultyScoreMultiplier);

		// In the restarted frenzy game, fewer than 8 monsters are out 10 s after StartGame, and
		// Life0 is still absent 23 s in.
		Play.Game(4);
		GameObject.Find("Icecream").active = false;
		Play.Do("wait 50", "press GM Restart", "wait 0.1", "press TimeKeeper StartGame", "wait 10");
		Assert.True(Play.Monsters().Length < 8);
		Play.Do("wait 13");
		Assert.False(Play.Shown("Life0"));
	}

	[Fact]
	public void AchievementsAreAnnouncedOncePerKeyAndReportedOnIphone()
	{
		Play.Game(3, "iphone");
		// Argument 3 raises bonus_goldMonster.01, which is named in the panel and sent to Game
		// Center at 100. Repeating it only raises the saved count to 2 and shows no panel, while
		// argument 2, another key, shows the panel again.
		Play.Do("press GM IncrementAndCheckAchievement 3");
		Assert.Equal("Achievement: Golden MonstR!!!", Play.Text("Achievement"));
		Assert.Equal(100f, GameCenterBinding.achievements["bonus_goldMonster.01"]);
		Play.Do("wait 3.2");
		Assert.False(Play.Shown("AchievementPanel"));
		Play.Do("press GM IncrementAndCheckAchievement 3", "wait 0.1");
		Assert.False(Play.Shown("AchievementPanel"));
		Assert.Equal(2, PlayerPrefs.GetInt("bonus_goldMonster.01", 0));
		Play.Do("press GM IncrementAndCheckAchievement 2", "wait 0.1");
		Assert.True(Play.Shown("AchievementPanel"));
	}

	[Fact]
	public void GameCenterSignsInShowsBoardsAndStaysOffElsewhere()
	{
		Play.Boot("iphone");
		Assert.True(GameCenterBinding.authenticated);
		Play.Do("press GameCentre ShowLeaderboard");
		Assert.True(Play.Logged("GameCenter board rainbows_all"));
		GameCenterBinding.authenticated = false;
		// Signing out first shows that ending a game on iphone signs in again before the 700 score
		// and the 2 rainbows are sent.
		GameOverWith(700, 3, "iphone");
		Assert.True(GameCenterBinding.authenticated);
		Play.Do("press Leaderboard ShowGCLeaderboard");
		Assert.True(Play.Logged("GameCenter board score.01.0.iphone: 700"));
		Assert.Contains(new System.Collections.Generic.KeyValuePair<string, long>("rainbows_all", 2), GameCenterBinding.scores);
		Play.Boot();
		Assert.False(Play.Shown("GameCentre"));
		Assert.False(GameCenterBinding.authenticated);
	}

	[Fact]
	public void ScoreKeysFollowThePlatformAndScreen()
	{
		Play.Scene(3, "iphone");
		// At 1024 by 768 the iphone build files scores under the ipad suffix, and at 480 wide
		// under iphone. The later time of 50 is not reported, which leaves only 40 and 99 in Game
		// Center.
		Screen.width = 1024;
		Screen.height = 768;
		Application.LoadLevel(3);
		Play.Do("wait 0.1");
		scrScoreKeeper sk = Play.Get<scrScoreKeeper>("ScoreKeeper");
		sk.UpdateScore(2, 1, 40);
		sk.UpdateTime(12, 99);
		Assert.Equal(40, PlayerPrefs.GetInt("score.02.1.ipad", 0));
		Assert.Equal(99, PlayerPrefs.GetInt("time.12.ipad", 0));
		sk.UpdateTime(12, 50);
		Assert.Equal(new[] { 40L, 99L }, GameCenterBinding.scores.Select(s => s.Value));
		Screen.width = 480;
		Application.LoadLevel(3);
		Play.Do("wait 0.1");
		Play.Get<scrScoreKeeper>("ScoreKeeper").UpdateScore(2, 1, 30);
		Assert.Equal(30, PlayerPrefs.GetInt("score.02.1.iphone", 0));
	}
}
