// Drives the game as the player and the engine do: the example's scenes, its typed commands and frames.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	/// <summary>Boots scene 0 on the platform and runs to the main menu.</summary>
	public static void Boot(string platform = "desktop")
	{
		Program.Start(platform);
		Do("wait 0.1");
	}

	/// <summary>Boots, then loads the scene as Application.LoadLevel does.</summary>
	public static void Scene(int scene, string platform = "desktop")
	{
		Boot(platform);
		Application.LoadLevel(scene);
		Do("wait 0.1");
	}

	/// <summary>An endless (scene 3) or frenzy (scene 4) game of level 1, started.</summary>
	public static scrHungryMonsterGM Game(int scene = 3, string platform = "desktop")
	{
		Scene(scene, platform);
		Do("press TimeKeeper StartGame");
		return Get<scrHungryMonsterGM>("GM");
	}

	/// <summary>Loads and starts another game, keeping what is saved.</summary>
	public static scrHungryMonsterGM Next(int scene = 3)
	{
		Application.LoadLevel(scene);
		Do("wait 0.1", "press TimeKeeper StartGame");
		return Get<scrHungryMonsterGM>("GM");
	}

	public static void Do(params string[] lines)
	{
		foreach (string line in lines) Program.Run(line);
	}

	public static T Get<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	public static string Text(string name) { return Get<SpriteText>(name).Text; }
	public static bool Shown(string name) { return GameObject.Find(name) != null; }
	public static int Field(object o, string name) { return (int)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o); }
	public static bool Logged(string text) { return Host.log.Any(l => l.Contains(text)); }
	public static scrMonsterBehaviour[] Monsters()
	{
		return GameObject.FindGameObjectsWithTag("Monster").Select(g => g.GetComponent<scrMonsterBehaviour>()).ToArray();
	}

	/// <summary>Waits for a monster walking on the ground, away from the edges.</summary>
	public static scrMonsterBehaviour Walker()
	{
		for (int i = 0; i < 600; i++)
		{
			scrMonsterBehaviour m = Monsters().FirstOrDefault(x => x.alive && x.inAir == 0 && !x.running && !x.scared
				&& Mathf.Max(x.transform.position.x * 0.66f, x.transform.position.y) < 7 && Mathf.Min(x.transform.position.x * 0.66f, x.transform.position.y) > -7);
			if (m != null) return m;
			Do("wait 0.05");
		}
		throw new System.Exception("no monster came");
	}

	public static Vector3 OnScreen(Component c) { return Get<Camera>("Main Camera").WorldToScreenPoint(c.transform.position); }

	/// <summary>Puts the mouse over the object, so that it hovers.</summary>
	public static void Hover(Component c)
	{
		Vector3 p = OnScreen(c);
		Do("mouse " + (int)p.x + " " + (int)p.y);
	}

	/// <summary>Drags the object by mouse (or by finger) along the screen step, in three moves, and lets go.</summary>
	public static void Drag(Component c, float dx, float dy, bool touch = false)
	{
		Vector3 p = OnScreen(c);
		for (int i = 0; i <= 4; i++)
		{
			string at = (int)(p.x + dx * System.Math.Min(i, 3) / 3) + " " + (int)(p.y + dy * System.Math.Min(i, 3) / 3);
			string phase = i == 0 ? "Began" : i == 4 ? "Ended" : "Moved";
			if (touch) Do("touch " + phase + " " + at);
			else Do("mouse " + at, i == 0 ? "down" : i == 4 ? "up" : "wait 0");
		}
	}

	public static scrTimeKeeper Clock => Get<scrTimeKeeper>("TimeKeeper");
	public static scrLeaderboard Board => Get<scrLeaderboard>("Leaderboard");
	public static scrAudioSequencer Music => Get<scrAudioSequencer>("Persistent");
	public static string Playing => Music.music.isPlaying ? Music.music.clip.name : "silent";
}
