/*
 * Tests moment-to-moment play: pausing, the Android back key, message floaters and the counting
 * score display, music that follows game state, the corner a flick chooses, and the statistics
 * labels. Games start through the Play helpers. FlickDirection sets the monster's drag record by
 * hand and reads the private cornerTarget chosen one 0.02 s frame later.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{

	[Fact]
	public void PauseFreezesTimeAndMonstersAndResumes()
	{
		Play.Game();
		Play.Do("wait 1");
		scrMonsterBehaviour m = Play.Monsters().First();
		Play.Do("press TimeKeeper Pause");
		Vector3 at = m.transform.position;
		float t = Play.Clock.f_time;
		Assert.True(m.GetComponent<PackedSprite>().paused);
		Assert.True(Play.Shown("PausePanel"));
		Assert.Equal("theme", Play.Playing);
		Play.Do("wait 1");
		// While paused, a one-second wait moves neither the monster nor the clock, and the theme
		// plays in place of the level music.
		Assert.Equal(at, m.transform.position);
		Assert.Equal(t, Play.Clock.f_time);
		Play.Do("press TimeKeeper Pause", "wait 0.5");
		Assert.False(m.GetComponent<PackedSprite>().paused);
		Assert.False(Play.Shown("PausePanel"));
		Assert.Equal("level", Play.Playing);
		Assert.NotEqual(at, m.transform.position);
		Assert.True(Play.Clock.f_time > t);
	}

	[Fact]
	public void AndroidBackKeyQuitsLeavesOrPauses()
	{
		Play.Scene(3, "android");
		Play.Do("press TimeKeeper StartGame", "key Escape");
		Assert.True(Play.Clock.b_paused);
		// On Android, Escape pauses a game, and another press 1 s later leaves scene 3 loaded.
		// Presses 2.1 s apart then step from scene 3 to 2 to 1 and finally request quit. On
		// desktop, Escape does not pause.
		Play.Do("wait 1", "key Escape");
		Assert.Equal(3, Application.loadedLevel);
		Play.Do("wait 2.1", "key Escape");
		Assert.Equal(2, Application.loadedLevel);
		Play.Do("wait 2.1", "key Escape");
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(Host.quitRequested);
		Play.Do("wait 2.1", "key Escape");
		Assert.True(Host.quitRequested);
		Play.Scene(3);
		Play.Do("press TimeKeeper StartGame", "key Escape");
		Assert.False(Play.Clock.b_paused);
	}

	[Fact]
	public void FloatersRiseFadeAndGoAndTheScoreCountsUp()
	{
		scrHungryMonsterGM gm = Play.Game();
		gm.MonsterGotIcecream();
		Play.Do("wait 0.05");
		GameObject f = GameObject.Find("MessageFloater(Clone)");
		float y = f.transform.position.y;
		Play.Do("wait 0.75");
		Assert.True(f.transform.position.y > y);
		// 0.8 s after it appears, the floater has risen and is half faded, and by 1.1 s it is
		// destroyed.
		Assert.InRange(f.renderer.material.color.a, 0.3f, 0.7f);
		Play.Do("wait 0.3");
		Assert.True(f == null);
		gm.AddPoints(1005, 0);
		Play.Do("wait 0.1");
		int shown = int.Parse(Play.Text("Score").Replace(",", ""));
		// The display counts up toward 1005 over time, so 0.1 s in it shows a value strictly
		// between 0 and 1005.
		Assert.InRange(shown, 1, 1004);
		Play.Do("wait 10");
		Assert.Equal("1,005", Play.Text("Score"));
	}

	[Fact]
	public void MusicFollowsTheGameState()
	{
		Play.Scene(2);
		Assert.Equal("theme", Play.Playing);
		scrHungryMonsterGM gm = Play.Next();
		Assert.Equal("level", Play.Playing);
		GameObject.Find("Icecream").active = false;
		Play.Do("wait 60.2");
		// Pitch is expected at 1.01 after 60 s of play and at 1.02 after the 15 s rainbow tune,
		// compared to three decimals.
		Assert.Equal(1.01f, Play.Music.music.pitch, 3);
		gm.DoBonusRainbow();
		Assert.Equal("rainbow", Play.Playing);
		Play.Do("wait 15.1");
		Assert.Equal("level", Play.Playing);
		Assert.Equal(1.02f, Play.Music.music.pitch, 3);
		gm.SendMessage("GameOver");
		Assert.Equal("gameover", Play.Playing);
		Play.Do("press Leaderboard BeginBoard");
		Assert.Equal("theme", Play.Playing);
	}

	/// <summary>
	/// Each row gives a monster position x, y, a flick velocity and the expected portal. Velocity
	/// (-1, 1) picks 0, (1, 1) picks 1, (1, -1) picks 2 and (-1, -1) picks 3, and a monster at x =
	/// 10 flicked straight up picks 1.
	/// </summary>
	[Theory]
	[InlineData(4, 4, -1, 1, 0)]
	[InlineData(4, 4, 1, 1, 1)]
	[InlineData(4, 4, 1, -1, 2)]
	[InlineData(4, 4, -1, -1, 3)]
	[InlineData(10, 0, 0, 1, 1)]
	[InlineData(-10, 0, 0, -1, 3)]
	[InlineData(0, 6, 1, 0, 1)]
	[InlineData(0, -6, -1, 0, 3)]
	[InlineData(8, 0, 0.5f, -1, 2)]
	public void FlickDirectionChoosesTheCorner(float x, float y, float vx, float vy, int corner)
	{
		scrHungryMonsterGM gm = Play.Game();
		scrMonsterBehaviour m = Play.Walker();
		m.transform.position = new Vector3(x, y, y);
		m.pdr.avePos = Play.OnScreen(m);
		m.pdr.aveVel = new Vector3(vx, vy, 0);
		m.pdr.avePhase = TouchPhase.Ended;
		m.held = true;
		Play.Do("wait 0.02");
		Vector3 target = (Vector3)typeof(scrMonsterBehaviour).GetField("cornerTarget", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(m);
		Vector3 portal = gm.portalObjects[corner].transform.position;
		Assert.Equal(new Vector2(portal.x, portal.y), new Vector2(target.x, target.y));
	}

	[Fact]
	public void StatisticsShowTheirNumbers()
	{
		Play.Boot();
		scrStatistics s = new GameObject("Statistics").AddComponent<scrStatistics>();
		foreach (var f in typeof(scrStatistics).GetFields().Where(f => f.FieldType == typeof(SpriteText)))
			f.SetValue(s, new GameObject(f.Name).AddComponent<SpriteText>());
		s.i_maxMultiplier = 4;
		s.i_flickHighscore = 81;
		s.i_bonusCount = new[] { 1, 2, 3, 4 };
		s.i_bonusMax = new[] { 5, 6, 7, 8 };
		s.i_monsterCount = new[] { 1, 2, 3, 4 };
		s.i_rainbowCount = new[] { 9, 8, 7, 6 };
		s.UpdateStatStrings();
		// totalM is the sum 1 + 2 + 3 + 4 = 10. The bonus labels pair count and max, as in 1/5.
		// The colour labels show index 2 as blue, 0 as pink, 1 as purple and 3 as orange.
		Assert.Equal(new[] { "x4", "1/5", "2/6", "3/7", "4/8", "3", "1", "2", "4", "10", "9", "8", "7", "6", "81" },
			new[] { s.maxMultiplier, s.blown, s.squashed, s.scared, s.tranced, s.blueM, s.pinkM, s.purpleM, s.orangeM, s.totalM, s.singleR, s.doubleR, s.tripleR, s.quadR, s.flickHighscore }.Select(l => l.Text));
	}
}
