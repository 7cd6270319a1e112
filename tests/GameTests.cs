/*
 * Tests live play in the endless and frenzy scenes: spawning and waves, lost ice-creams and lives,
 * and flicks into portals by mouse, touch and keys. It also covers blocked portals, colour scoring
 * and rainbows, and the draggable bonuses. Most tests start a game through Play.Game and find a
 * calm monster with Play.Walker. They then advance time with waits and read private fields such as
 * score through Play.Field.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	static int Score(scrHungryMonsterGM gm) { return Play.Field(gm, "score"); }

	static void RunUntilGameOver(int seconds)
	{
		// Advances in one-second steps and stops early at game over. It fails if the clock has not
		// reported game over within the limit.
		for (int i = 0; i < seconds && !Play.Clock.b_gameOver; i++) Play.Do("wait 1");
		Assert.True(Play.Clock.b_gameOver);
	}

	[Fact]
	public void EndlessGameSpawnsWavesAndEndsAfterThreeIcecreams()
	{
		scrHungryMonsterGM gm = Play.Game();
		Assert.Equal("level", Play.Playing);
		Play.Do("wait 0.5");
		scrMonsterBehaviour m = Play.Monsters().Single();
		float far = m.transform.position.magnitude;
		Play.Do("wait 1");
		// The first monster, seen 0.5 s in, is expected to move toward the centre over the next
		// second.
		Assert.True(m.transform.position.magnitude < far);
		RunUntilGameOver(15);
		Assert.False(Play.Shown("Life0") || Play.Shown("Life1") || Play.Shown("Life2"));
		Assert.Equal("MonstR Win!", Play.Text("WinText"));
		Assert.Equal("gameover", Play.Playing);
		Play.Do("wait 1.1");
		Assert.True(Play.Shown("GameOverPanel"));
		Play.Game();
		// With the ice-cream disabled no life is lost, so the second game lasts past 15 s and
		// shows its second wave.
		GameObject.Find("Icecream").active = false;
		Play.Do("wait 15.1");
		Assert.Equal("Wave 2", Play.Text("Wave"));
	}

	[Fact]
	public void LosingTheIcecreamCostsALifeAndAMonsterRunsOff()
	{
		Play.Game();
		Play.Do("wait 1");
		scrMonsterBehaviour m = Play.Monsters().Single();
		// Placed at 0.5 on each axis, the monster is expected to have taken the ice-cream one 0.05
		// s step later: it is running, carrying the ice-cream, and Life2 is gone.
		m.transform.position = new Vector3(0.5f, 0.5f, 0.5f);
		Play.Do("wait 0.05");
		Assert.True(m.running);
		Assert.False(m.icecream.hidden);
		Assert.False(Play.Shown("Life2"));
		Assert.True(Play.Shown("Life1"));
		Assert.Equal("Ice-cream eaten!", Play.Text("MessageFloater(Clone)"));
		Play.Do("wait 2");
		Assert.False(m.gameObject.active);
	}

	[Fact]
	public void FrenzyEveryFourthWaveGoldIcecreamAndEndAfterWaveTwelve()
	{
		scrHungryMonsterGM gm = Play.Game(4);
		Assert.False(Play.Shown("Life0"));
		GameObject icecream = GameObject.Find("Icecream");
		icecream.active = false;
		// With no ice-cream to lose, 47.2 s reaches the frenzy wave. Another 25 s of it without a
		// loss brings the Flawless Frenzy message and the extra Life0.
		Play.Do("wait 47.2");
		Assert.Equal("MonstR Frenzy", Play.Text("Wave"));
		Play.Do("wait 25");
		Assert.Equal("Flawless Frenzy!", Play.Text("Wave"));
		Assert.True(Play.Shown("Life0"));
		icecream.active = true;
		RunUntilGameOver(200);
		Assert.True(Play.Field(gm, "wave") > 12);
		Assert.Empty(Play.Monsters());
		// gold counts the lives still shown, from 0 to 3, and indexes the win messages: 0 gives
		// Imperfect Win and 3 gives Flawless Victory!!!. The leaderboard's i_lives must agree with
		// it.
		int gold = new[] { "Life0", "Life1", "Life2" }.Count(Play.Shown);
		Assert.Equal(new[] { "Imperfect Win", "Ambushed!", "Oh So Close!!", "Flawless Victory!!!" }[gold], Play.Text("WinText"));
		Assert.Equal(gold, Play.Board.i_lives);
	}

	[Theory]
	[InlineData("desktop")]
	[InlineData("iphone")]
	public void DragFlicksAMonsterIntoItsPortal(string platform)
	{
		scrHungryMonsterGM gm = Play.Game(3, platform);
		scrMonsterBehaviour m = Play.Walker();
		Vector3 to = gm.portalObjects[m.colourIndex].transform.position - m.transform.position;
		// The drag step is twice the monster's offset to its own portal, taken as screen units, so
		// the flick aims past the portal. On iphone the same path is sent as touches.
		Play.Drag(m, to.x * 2, to.y * 2, platform == "iphone");
		Assert.True(m.inAir != 0);
		Play.Do("wait 3");
		Assert.False(m.alive);
		Assert.True(Score(gm) > 0);
		Assert.Equal(1, Play.Board.i_monsterCount[m.colourIndex]);
	}

	[Fact]
	public void PortalHoldsAWrongColourSpitsTheNextAndLetsGoAfterFiveSeconds()
	{
		scrHungryMonsterGM gm = Play.Game();
		scrMonsterBehaviour held = Play.Walker();
		// (colour + 1) % 4 is always a different corner; for example, colour 3 picks corner 0. The
		// portal therefore refuses the monster and holds it.
		int corner = (held.colourIndex + 1) % 4;
		held.FlickToCorner(corner);
		scrPortalCollider portal = gm.portalObjects[corner];
		for (int i = 0; i < 400 && portal.blocked == -1; i++) Play.Do("wait 0.02");
		Assert.Equal(held.colourIndex, portal.blocked);
		Assert.False(held.gameObject.active);
		Assert.True(portal.blockSmoke.emit);
		float blockedAt = Play.Clock.f_time;
		scrMonsterBehaviour spat = Play.Walker();
		spat.FlickToCorner(corner);
		for (int i = 0; i < 400 && spat.inAir != 0; i++) Play.Do("wait 0.02");
		Assert.Equal(0, spat.inAir);
		Assert.Equal(portal.spitDir, spat.runDir);
		Assert.False(held.gameObject.active);
		// Waits out the rest of 5.1 s counted from when the block began. After that the held
		// monster is released toward spitDir and the portal reads -1 again.
		Play.Do("wait " + (5.1f - Play.Clock.f_time + blockedAt));
		Assert.True(held.gameObject.active);
		Assert.Equal(-1, portal.blocked);
		Assert.Equal(portal.spitDir, held.runDir);
	}

	[Fact]
	public void HoverTintsAndKeysFlickToTheirCorners()
	{
		scrHungryMonsterGM gm = Play.Game();
		// Keys k and k + 4 aim at the same corner, k % 4: Q and Keypad7 at portal 0, E and Keypad9
		// at 1, D and Keypad6 at 2, and A and Keypad4 at 3.
		string[] keys = { "Q", "E", "D", "A", "Keypad7", "Keypad9", "Keypad6", "Keypad4" };
		for (int k = 0; k < keys.Length; k++)
		{
			scrMonsterBehaviour m = Play.Walker();
			Play.Hover(m);
			// Hover tints the red channel to 0.65, and moving the mouse away returns it to 0.5.
			Assert.Equal(0.65f, m.GetComponent<PackedSprite>().renderer.material.color.r);
			Play.Do("key " + keys[k]);
			Vector3 want = gm.portalObjects[k % 4].transform.position - m.transform.position;
			Assert.True(Vector3.Angle(new Vector3(m.pdr.aveVel.x, m.pdr.aveVel.y), new Vector3(want.x, want.y)) < 5, keys[k]);
			Play.Do("mouse 0 0");
			Assert.Equal(0.5f, m.GetComponent<PackedSprite>().renderer.material.color.r);
			Play.Do("wait 0.5");
		}
	}

	[Fact]
	public void SameColourMultipliesAndRainbowsPayAndDropBonuses()
	{
		scrHungryMonsterGM gm = Play.Game();
		foreach (int c in new[] { 0, 0, 0 }) gm.MonsterAccepted(c);
		// Three colour 0 monsters in a row score a total of 14, written as 1 + 4 + 9.
		// ResetMultiplier then starts a fresh run for each next sequence.
		Assert.Equal(1 + 4 + 9, Score(gm));
		gm.ResetMultiplier();
		foreach (int c in new[] { 1, 2, 3, 0 }) gm.MonsterAccepted(c);
		Assert.Equal(1, Play.Board.i_rainbowCount[0]);
		Assert.Equal(1, Play.Field(gm, "rainbows"));
		Assert.Equal("SINGLE RAINBOW", Play.Text("MessageFloater(Clone)"));
		gm.ResetMultiplier();
		// Two of each colour in turn counts as a double rainbow in slot 1 and raises rainbows from
		// 1 to 11, so it pays 10.
		foreach (int c in new[] { 2, 2, 1, 1, 0, 0, 3, 3 }) gm.MonsterAccepted(c);
		Assert.Equal(1, Play.Board.i_rainbowCount[1]);
		Assert.Equal(1 + 10, Play.Field(gm, "rainbows"));
		Assert.True(Play.Shown("RainbowBonus"));
		gm.ResetMultiplier();
		// Six monsters of one colour show the six-pack bonus and set the best multiplier to 6.
		foreach (int c in new[] { 3, 3, 3, 3, 3, 3 }) gm.MonsterAccepted(c);
		Assert.True(Play.Shown("SixPackBonus"));
		Assert.Equal(6, Play.Board.i_maxMultiplier);
	}

	[Fact]
	public void BrokenSequencesMakeNoRainbow()
	{
		scrHungryMonsterGM gm = Play.Game();
		foreach (int c in new[] { 0, 1, 3, 2, 0, 0, 1, 2, 2, 3, 3, 0, 0 }) gm.MonsterAccepted(c);
		Assert.Equal(0, Play.Board.i_rainbowCount.Sum());
		Assert.False(Play.Shown("RainbowBonus"));
		gm.ResetMultiplier();
		// Three of each colour in turn is expected to count once, as a triple rainbow in slot 2.
		foreach (int c in new[] { 0, 0, 0, 1, 1, 1, 2, 2, 2, 3, 3, 3 }) gm.MonsterAccepted(c);
		Assert.Equal(1, Play.Board.i_rainbowCount[2]);
	}

	static scrDraggableBonusBehaviour DragBonus(int kind)
	{
		Play.Do("press GM DropBonus " + kind);
		// The bonus object is named from Scenes.bonusKinds plus Bonus. A 20-pixel drag uses it,
		// after which it must be inactive.
		scrDraggableBonusBehaviour b = Play.Get<scrDraggableBonusBehaviour>(Scenes.bonusKinds[kind] + "Bonus");
		Play.Drag(b, 20, 0);
		Assert.False(b.gameObject.active);
		return b;
	}

	[Fact]
	public void DraggedBonusesGiveTheirEffects()
	{
		scrHungryMonsterGM gm = Play.Game();
		Play.Walker();
		DragBonus(1);
		Assert.Equal("boombox", Play.Playing);
		Assert.True(GameObject.Find("MusicParticlesLeft").GetComponent<ParticleEmitter>().emit);
		Assert.True(Play.Board.i_bonusCount[3] > 0);
		Play.Do("wait 10.1");
		Assert.Equal("level", Play.Playing);
		Play.Walker();
		DragBonus(2);
		Assert.Equal("ghost", Play.Playing);
		Assert.True(Play.Monsters().All(m => m.scared || m.inAir != 0));
		DragBonus(5);
		Assert.Equal("rainbow", Play.Playing);
		scrMonsterBehaviour w = Play.Walker();
		// Under the rainbow bonus, a monster flicked to the opposite corner, (colour + 2) % 4, is
		// still taken. Bonus 0 below pays in whole multiples of 500.
		w.FlickToCorner((w.colourIndex + 2) % 4);
		for (int i = 0; i < 400 && w.alive; i++) Play.Do("wait 0.02");
		Assert.False(w.alive);
		int before = Score(gm);
		DragBonus(0);
		Assert.True(Score(gm) > before && (Score(gm) - before) % 500 == 0);
	}

	[Fact]
	public void VacuumAndAnvilClearMonsters()
	{
		scrHungryMonsterGM gm = Play.Game();
		Play.Walker();
		DragBonus(9);
		scrMonsterBehaviour[] sucked = Play.Monsters().Where(m => m.autoSuck).ToArray();
		Assert.NotEmpty(sucked);
		// Every monster caught by bonus 9 has the same colour, and i_bonusCount[0] counts them.
		Assert.Single(sucked.Select(m => m.colourIndex).Distinct());
		Assert.Equal(sucked.Length, Play.Board.i_bonusCount[0]);
		for (int i = 0; i < 400 && sucked.Any(m => m.alive); i++) Play.Do("wait 0.02");
		Assert.All(sucked, m => Assert.False(m.alive));
		Play.Do("wait 2");
		Play.Walker();
		int before = Score(gm);
		scrMonsterBehaviour[] squashed = new scrMonsterBehaviour[0];
		// Bonus 8 is dropped up to 20 times until at least one monster is squashed. Each squashed
		// monster is expected to add 150 points.
		for (int i = 0; i < 20 && squashed.Length == 0; i++)
		{
			DragBonus(8);
			squashed = Play.Monsters().Where(m => m.squashMe).ToArray();
		}
		Assert.Equal(before + 150 * squashed.Length, Score(gm));
		Play.Do("wait 4.1");
		Assert.All(squashed, m => Assert.False(m.gameObject.active));
		Assert.True(GameObject.Find("AnvilSmoke").GetComponent<ParticleEmitter>().emitted > 0);
	}
}
