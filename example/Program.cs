// The start: plays the engine's part. Builds the scenes, runs frames at 60 a second and passes on the
// player's input, typed one command a line on standard input (see README).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "desktop");
		string line;
		while (!Host.quitRequested && (line = Console.ReadLine()) != null)
			Run(line);
		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>Boots scene 0 on the named platform: desktop, iphone or android.</summary>
	public static void Start(string platform)
	{
		Host.Reset();
		Application.platform = platform == "iphone" ? RuntimePlatform.IPhonePlayer : platform == "android" ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer;
		Host.sceneBuilder = Scenes.Build;
		Host.LoadLevelNow(0);
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Runs one command; each runs one frame unless it says otherwise.</summary>
	public static void Run(string line)
	{
		string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#")) return;
		switch (a[0])
		{
			case "wait":
				for (int i = (int)Math.Round(F(a[1]) * 60); i > 0 && !Host.quitRequested; i--) Host.Frame(1 / 60f);
				return;
			case "mouse": Input.mousePosition = new Vector3(F(a[1]), F(a[2])); break;
			case "down": Input.mouseHeld = true; break;
			case "up": Input.mouseHeld = false; Input.mouseReleased = true; break;
			case "touch":
				Input.touches.Add(new Touch { phase = Enum.Parse<TouchPhase>(a[1], true), position = new Vector2(F(a[2]), F(a[3])), tapCount = 1 });
				break;
			case "key":
				KeyCode k = Enum.Parse<KeyCode>(a[1], true);
				Input.keysHeld.Add(k);
				Input.keysPressed.Add(k);
				break;
			case "press":
			case "set":
				GameObject g = GameObject.Find(a[1]);
				if (g == null) { Console.WriteLine("no such object: " + a[1]); return; }
				if (a[0] == "set") Set(g, string.Join(" ", a.Skip(2)));
				else
				{
					UIStateToggleBtn toggle = g.GetComponent<UIStateToggleBtn>();
					if (toggle != null) toggle.ToggleState();
					if (a.Length > 3) g.SendMessage(a[2], int.Parse(a[3]));
					else g.SendMessage(a[2]);
				}
				break;
			case "show": Show(); return;
			default: Console.WriteLine("unknown command: " + a[0]); return;
		}
		Host.Frame(1 / 60f);
	}

	static void Set(GameObject g, string value)
	{
		UITextField field = g.GetComponent<UITextField>();
		if (field != null) field.Text = value;
		else g.GetComponent<UISlider>().Value = F(value);
	}

	/// <summary>The screen as text: every visible label, and every object that can be picked with its screen position.</summary>
	static void Show()
	{
		foreach (GameObject g in Host.ActiveObjects())
		{
			SpriteText t = g.GetComponent<SpriteText>();
			if (t != null && !t.hidden && t.Text != "") Console.WriteLine(g.name + ": " + t.Text);
		}
		GameObject cam = GameObject.Find("Main Camera");
		foreach (GameObject g in Host.ActiveObjects().Where(o => o.GetComponent<scrPathDrawReceiver>() != null))
		{
			Vector3 p = cam.camera.WorldToScreenPoint(g.transform.position);
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} at {1:F0} {2:F0}", g.name, p.x, p.y));
		}
	}
}
