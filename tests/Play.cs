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
	public static scrAudioSequencer Music => Get<scrAudioSequencer>("Persistent");
	public static string Playing => Music.music.isPlaying ? Music.music.clip.name : "silent";
}
