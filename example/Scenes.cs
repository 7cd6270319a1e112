// The scenes that the editor would hold, built in code by the index the scripts load, with blank
// placeholders for art and sound.
using System.Linq;
using UnityEngine;

/// <summary>
/// The scenes are addressed by the index passed to Build: 0 boot, 1 main menu, 2 level select, and
/// two scenes per level from 3 on.
/// </summary>
public static class Scenes
{
	public static readonly string[] colours = { "Pink", "Purple", "Blue", "Orange" };
	public static readonly string[] levelNames = { "Meadow", "Beach", "Glacier" };
	public static readonly string[] bonusKinds = { "CandyCane", "Music", "Ghost", "GoldMonster", "Qbism", "Rainbow", "ShakeBake", "SixPack", "Spring", "Vacuum" };

	/// <summary>
	/// Each level owns two consecutive scene indexes, with its type given by the parity of the
	/// index. For example, scene 3 gives Level(1, 0), scene 6 gives (6 - 3) / 2 + 1 = 2 and (6 - 3)
	/// % 2 = 1, so Level(2, 1), and scene 8 gives Level(3, 1). Only indexes 0 to 8 have a level
	/// name.
	/// </summary>
	public static void Build(int scene)
	{
		if (scene == 0) Boot();
		else if (scene == 1) MainMenu();
		else if (scene == 2) LevelSelect();
		else Level((scene - 3) / 2 + 1, (scene - 3) % 2);
	}

	/// <summary>
	/// Setting active to false during a scene build fires no Awake or OnEnable, because Host.Build
	/// wakes only objects active in the hierarchy once the builder returns. An object made inactive
	/// here wakes only when something activates it later, and so does every child under it.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject g = new GameObject(name, parent);
		g.active = active;
		return g;
	}

	/// <summary>
	/// The component lands on a fresh object of its own, so the object's name is the one later
	/// passed to GameObject.Find or the "press" and "set" commands.
	/// </summary>
	static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	/// <summary>
	/// Labels are SpriteText components, and Program.Show prints every active, unhidden label whose
	/// text is not empty. A label created with the default "" text stays out of that listing until
	/// a script fills it.
	/// </summary>
	static SpriteText Label(string name, GameObject parent, string text = "")
	{
		SpriteText t = Add<SpriteText>(name, parent);
		t.Text = text;
		return t;
	}

	/// <summary>
	/// Names are numbered from 0: Sprites("Life", hud, 3) gives Life0, Life1 and Life2, all under
	/// the same parent.
	/// </summary>
	static PackedSprite[] Sprites(string name, GameObject parent, int count)
	{
		return Enumerable.Range(0, count).Select(i => Add<PackedSprite>(name + i, parent)).ToArray();
	}

	/// <summary>
	/// Panels start inactive as children of their manager, so nothing on a panel is awake or
	/// findable until the manager brings that panel in.
	/// </summary>
	static UIPanel Panel(UIPanelManager manager, string name)
	{
		return Add<UIPanel>(name, manager.gameObject, false);
	}

	/// <summary>
	/// Omitted bringin or panels become empty arrays rather than null, matching what the engine's
	/// serialiser leaves in a public array field. The dismiss argument has no default and must
	/// always be passed, even if empty.
	/// </summary>
	static scrPanelControl Control(string name, GameObject parent, UIPanelManager[] dismiss, UIPanelManager[] bringin = null, UIPanel[] panels = null)
	{
		scrPanelControl c = Add<scrPanelControl>(name, parent);
		c.dismiss = dismiss;
		c.bringin = bringin ?? new UIPanelManager[0];
		c.panels = panels ?? new UIPanel[0];
		return c;
	}

	/// <summary>
	/// Same wiring as Control, but on btnPanelControl, the component used for the credits and
	/// confirm buttons.
	/// </summary>
	static btnPanelControl Button(string name, GameObject parent, UIPanelManager[] dismiss, UIPanelManager[] bringin = null, UIPanel[] panels = null)
	{
		btnPanelControl c = Add<btnPanelControl>(name, parent);
		c.dismiss = dismiss;
		c.bringin = bringin ?? new UIPanelManager[0];
		c.panels = panels ?? new UIPanel[0];
		return c;
	}

	/// <summary>
	/// The delays and controls are stored as given. For example, WaveSequence receives delays 0 and
	/// 2 with the controls WaveIn and WaveOut, in that order.
	/// </summary>
	static scrPanelControlSequencer Sequence(string name, GameObject parent, float[] delays, params scrPanelControl[] controls)
	{
		scrPanelControlSequencer s = Add<scrPanelControlSequencer>(name, parent);
		s.delays = delays;
		s.panelControls = controls;
		return s;
	}

	static BoxCollider Box(GameObject g, Vector3 size, bool trigger)
	{
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.size = size;
		b.isTrigger = trigger;
		return b;
	}

	/// <summary>
	/// The clip carries only a name, which is all these scenes provide for any sound.
	/// </summary>
	static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	/// <summary>
	/// The name "Main Camera" matters because Program.Show and scrDraggableBonusBehaviour look the
	/// camera up by that name. Its z of -100 is the first stop in the menu's scrollVectors.
	/// </summary>
	static Camera MainCamera()
	{
		Camera c = Add<Camera>("Main Camera");
		c.transform.position = new Vector3(0, 0, -100);
		return c;
	}

	/// <summary>
	/// Scene 0 builds only the Persistent sound object and a loader for scene 1.
	/// </summary>
	static void Boot()
	{
		// scrAudioSequencer's Awake marks this object to be kept across loads, so the scrAudioMute
		// beside it survives too, and Level later finds it with FindObjectOfType.
		GameObject p = Obj("Persistent");
		scrAudioSequencer music = p.AddComponent<scrAudioSequencer>();
		music.music = p.AddComponent<AudioSource>();
		music.music.loop = true;
		music.themeMusic = Clip("theme");
		music.levelMusic = Clip("level");
		music.rainbowMusic = Clip("rainbow");
		music.ghostMusic = Clip("ghost");
		music.boomBoxMusic = Clip("boombox");
		music.gameOverMusic = Clip("gameover");
		scrAudioMute fx = p.AddComponent<scrAudioMute>();
		fx.sfxSource = p.AddComponent<AudioSource>();
		fx.specialSource = p.AddComponent<AudioSource>();
		// This makes thirteen clips named sfx0 to sfx12, so PlaySFX and PlaySpecial take indexes 0
		// to 12.
		fx.clips = Enumerable.Range(0, 13).Select(i => Clip("sfx" + i)).ToArray();
		Add<scrLoadLevelAuto>("Loader").levelToLoad = 1;
	}

	static void MainMenu()
	{
		Camera cam = MainCamera();
		// The time keeper starts by itself in both menu scenes; in Level, b_autoStart is left at
		// its default.
		Add<scrTimeKeeper>("TimeKeeper").b_autoStart = true;
		// MainPanel, OptionsPanel and CreditsPanel share one manager, so the buttons below switch
		// among them by naming menu as bringin.
		UIPanelManager menu = Add<UIPanelManager>("MenuManager");
		UIPanel main = Panel(menu, "MainPanel"), options = Panel(menu, "OptionsPanel"), credits = Panel(menu, "CreditsPanel");
		UIPanelManager logo = Add<UIPanelManager>("LogoManager");
		UIPanel logoPanel = Panel(logo, "LogoPanel");
		Label("Title", logoPanel.gameObject, "Feed the monsters");

		scrStartupAnimator animator = Add<scrStartupAnimator>("StartupAnimator");
		animator.bringin = new[] { menu };
		animator.panels = new[] { main };
		startUpAnimate animate = Add<startUpAnimate>("StartUpAnimate");
		animate.bringin = new[] { logo };
		animate.panels = new[] { logoPanel };

		GameObject m = main.gameObject;
		// The "Play" label is a child of the LevelLoader object, so showing or hiding the button
		// carries its label along.
		Label("Play", Add<LevelLoader>("PlayButton", m).gameObject, "Play");
		// Scene 2 is the level select.
		Add<scrLoadLevel>("LevelsButton", m).levelToLoad = 2;
		Add<scrLoadLevelPlayerPrefs>("ContinueButton", m);
		Add<btnFacebook>("FacebookButton", m);
		Add<btnTwitter>("TwitterButton", m);
		Add<btnYouTube>("YouTubeButton", m);
		// Help starts inactive. InfoButton hides the logo panel and shows Help, and HelpBack
		// undoes the swap, so only one of the two is visible at a time.
		GameObject help = Obj("Help", null, false);
		Label("HelpText", help, "Flick each monster into the portal of its colour");
		btnGeneralShow info = Add<btnGeneralShow>("InfoButton", m);
		info.hide = new[] { logoPanel.gameObject };
		info.show = new[] { help };
		btnGeneralShow helpBack = Add<btnGeneralShow>("HelpBack", help);
		helpBack.hide = new[] { help };
		helpBack.show = new[] { logoPanel.gameObject };
		// OptionsButton dismisses nothing itself. It brings in the options panel, and its child
		// LogoOut dismisses the logo manager.
		scrPanelControl optionsIn = Control("OptionsButton", m, new UIPanelManager[0], new[] { menu }, new[] { options });
		optionsIn.children = new[] { Control("LogoOut", m, new[] { logo }) };
		btnPanelControl creditsIn = Button("CreditsButton", m, new UIPanelManager[0], new[] { menu }, new[] { credits });
		creditsIn.children = new[] { Button("CreditsLogoOut", m, new[] { logo }) };

		GameObject c = credits.gameObject;
		Label("Credits", c, "Credits");
		Add<btnBlowfish>("StudioButton", c);
		Add<btnDalvaNo>("MusicButton", c);
		Add<btnTorveRex>("PublisherButton", c);
		// Each back button returns the menu manager to MainPanel, while its child brings the logo
		// panel back in.
		btnPanelControl creditsBack = Button("CreditsBack", c, new UIPanelManager[0], new[] { menu }, new[] { main });
		creditsBack.children = new[] { Button("CreditsLogoIn", c, new UIPanelManager[0], new[] { logo }, new[] { logoPanel }) };

		GameObject o = options.gameObject;
		Label("Options", o, "Options");
		scrPanelControl optionsBack = Control("OptionsBack", o, new UIPanelManager[0], new[] { menu }, new[] { main });
		optionsBack.children = new[] { Control("LogoIn", o, new UIPanelManager[0], new[] { logo }, new[] { logoPanel }) };
		// The confirm manager is at the scene root, not under the options panel, so it is not
		// deactivated along with the options panel.
		UIPanelManager confirm = Add<UIPanelManager>("ConfirmManager");
		UIPanel sure = Panel(confirm, "AreYouSurePanel");
		Label("AreYouSure", sure.gameObject, "Reset all scores?");
		btnResetScores reset = Add<btnResetScores>("ResetScores", o);
		// File.ReadAllText throws if levels.txt is not beside the program, so the main menu scene
		// cannot be built without that file.
		reset.levels = new TextAsset { text = System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "levels.txt")) };
		reset.mSlider = Add<UISlider>("MusicSlider", o);
		reset.sfxSlider = Add<UISlider>("SfxSlider", o);
		// ShowAreYouSure brings in the confirm panel, and HideAreYouSure dismisses the confirm
		// manager.
		reset.resetBtnsShow = new[] { Button("ShowAreYouSure", o, new UIPanelManager[0], new[] { confirm }, new[] { sure }) };
		reset.resetBtnsDismiss = new[] { Button("HideAreYouSure", o, new[] { confirm }) };
		GameObject musicToggle = Obj("MusicToggle", o);
		musicToggle.AddComponent<UIStateToggleBtn>();
		// These preference keys are the ones scrAudioSequencer and scrAudioMute read. Program's
		// "press" command calls ToggleState on the UIStateToggleBtn before sending the message.
		musicToggle.AddComponent<togglebtngenstate>().audioPref = "bgmMute";
		GameObject sfxToggle = Obj("SfxToggle", o);
		sfxToggle.AddComponent<UIStateToggleBtn>();
		sfxToggle.AddComponent<togglebtngenstate>().audioPref = "sfxMute";

		scrMenuCameraControl scroll = Add<scrMenuCameraControl>("MenuCamera");
		scroll.scrollCamera = cam;
		// The two stops put the camera at y = 0 and y = -20, with z kept at -100 as set by
		// MainCamera.
		scroll.scrollVectors = new[] { new Vector3(0, 0, -100), new Vector3(0, -20, -100) };
		scroll.scrollTimes = new[] { 1.0f, 1.0f };
		Add<gameCentreSetup>("GameCentre");
	}

	static void LevelSelect()
	{
		MainCamera();
		Add<scrTimeKeeper>("TimeKeeper").b_autoStart = true;
		scrLevelSelectZone zone = Add<scrLevelSelectZone>("LevelSelect");
		zone.mdelay = 1;
		UIPanelManager window = Add<UIPanelManager>("WindowManager");
		UIPanel detail = Panel(window, "DetailPanel");
		GameObject d = detail.gameObject;
		// Control's first argument is the list of managers to dismiss. ShowDetail dismisses none
		// and brings the detail window in, while HideDetail dismisses the window manager.
		zone.showZoneDetails = new[] { Control("ShowDetail", zone.gameObject, new UIPanelManager[0], new[] { window }, new[] { detail }) };
		zone.launchZoneLevel = new[] { Control("HideDetail", zone.gameObject, new[] { window }) };
		// There are four rainbow medals and three gold ice creams, the same counts the leaderboard
		// uses for go_rainbows and go_lives.
		zone.medalRainbows = Sprites("RainbowMedal", d, 4);
		zone.goldIcecreams = Sprites("GoldIcecream", d, 3);
		zone.goldMonster = Add<PackedSprite>("GoldMonster", d);
		zone.labelLevelName = Label("LevelName", d);
		zone.labelDifficulty = Label("Difficulty", d);
		zone.labelEndlessTitle = Label("EndlessTitle", d, "Endless");
		zone.labelEndlessScore = Label("EndlessScore", d);
		zone.labelFrenzyTitle = Label("FrenzyTitle", d, "Frenzy");
		zone.labelFrenzyScore = Label("FrenzyScore", d);
		// A Renderer matters in this host: the render step sends OnBecameVisible only to objects
		// that have one.
		zone.windowBackgrounds = new[] { Add<Renderer>("Window", d).gameObject };
		zone.windowBackgroundsOutline = new[] { Add<Renderer>("WindowOutline", d).gameObject };
		string[] difficulty = { "Easy", "Medium", "Hard" };
		// Each entry's levelIndex is the scene of the level's first type. For n = 1 this is 3 + 2
		// = 5, which Build turns into Level(2, 0), the Beach.
		zone.levelData = Enumerable.Range(0, 3).Select(n =>
		{
			// The level objects sit at the scene root, named Level1 to Level3, with the level name
			// as their label text.
			scrLevelInfo info = Label("Level" + (n + 1), null, levelNames[n]).gameObject.AddComponent<scrLevelInfo>();
			info.levelName = levelNames[n];
			info.difficulty = difficulty[n];
			info.levelIndex = 3 + 2 * n;
			info.goldIcecreams = Sprites("GoldIcecream", info.gameObject, 3);
			info.goldMonster = Add<PackedSprite>("GoldMonster", info.gameObject);
			info.miniMap = Add<PackedSprite>("MiniMap", info.gameObject);
			info.exclamationMark = Label("New" + (n + 1), info.gameObject, "!").gameObject;
			info.windowMaterial = new Material();
			info.windowOutlineMaterial = new Material();
			// The numbered window gold monsters live on the shared detail panel, not under their
			// level, so all three appear or hide with that panel.
			info.windowGoldMonster = Add<PackedSprite>("WindowGoldMonster" + (n + 1), d);
			scrLevelSelectPopup popup = Add<scrLevelSelectPopup>("Level" + (n + 1) + "Button");
			// levelToLoad holds the same n that picks this entry of levelData (0 to 2), not a
			// scene index like levelIndex.
			popup.levelToLoad = n;
			popup.lsz = zone;
			return info;
		}).ToArray();
		Add<LevelLoader>("BackButton");
	}

	static void Level(int level, int type)
	{
		Camera cam = MainCamera();
		// Time keeper without autostart; see the note on b_autoStart above.
		scrTimeKeeper tk = Add<scrTimeKeeper>("TimeKeeper");
		scrScoreKeeper sk = Add<scrScoreKeeper>("ScoreKeeper");
		// The Game Center login flag is set only when Program.Start was given "iphone".
		sk.gcLogin = Application.platform == RuntimePlatform.IPhonePlayer;
		scrPathDrawManager pdm = Add<scrPathDrawManager>("PathDrawManager");
		pdm.keyboardInput = true;
		// Layer 8 is the layer given below to each monster and bonus, and the one
		// scrIcecreamCollider checks, so these are the objects the picker can take.
		pdm.pickerLayer = 8;
		scrHungryMonsterGM gm = Add<scrHungryMonsterGM>("GM");
		// Level numbers start at 1, so level 1 reads levelNames[0], "Meadow".
		gm.levelName = levelNames[level - 1];
		gm.levelIndex = level;
		gm.levelType = type;

		GameObject hud = Obj("HUD");
		tk.labelGameTime = Label("GameTime", hud);
		gm.lblScore = Label("Score", hud).gameObject.AddComponent<scrScoreScroller>();
		// The scroller writes through the SpriteText on its own object, which Label created just
		// before.
		gm.lblScore.lblScore = gm.lblScore.GetComponent<SpriteText>();
		gm.lblRainbows = Label("Rainbows", hud);
		gm.lblWinText = Label("WinText", hud);
		gm.sprLives = Sprites("Life", hud, 3).Select(s => s.gameObject).ToArray();
		gm.sprFrenzyIndicator = Add<PackedSprite>("FrenzyIndicator", hud);
		// Both floaters start inactive and are not under the HUD.
		gm.lblMessage = Floater("MessageFloater");
		gm.lblMisc = Floater("MiscFloater");

		UIPanelManager banner = Add<UIPanelManager>("BannerManager");
		UIPanel wavePanel = Panel(banner, "WavePanel");
		gm.lblWave = Label("Wave", wavePanel.gameObject);
		gm.pcsWaveStart = Sequence("WaveSequence", hud, new[] { 0.0f, 2.0f },
			Control("WaveIn", hud, new UIPanelManager[0], new[] { banner }, new[] { wavePanel }), Control("WaveOut", hud, new[] { banner }));
		UIPanelManager award = Add<UIPanelManager>("AchievementManager");
		UIPanel awardPanel = Panel(award, "AchievementPanel");
		gm.lblAchievement = Label("Achievement", awardPanel.gameObject);
		gm.pcsAchievement = Sequence("AchievementSequence", hud, new[] { 0.0f, 3.0f },
			Control("AchievementIn", hud, new UIPanelManager[0], new[] { award }, new[] { awardPanel }), Control("AchievementOut", hud, new[] { award }));

		UIPanelManager start = Add<UIPanelManager>("StartManager");
		UIPanel startPanel = Panel(start, "StartPanel");
		// StartPanel is the only panel brought in while the scene is built. GameStartSequence
		// dismisses it again through StartOut.
		start.BringIn(startPanel);
		Label("TapToStart", startPanel.gameObject, "Tap to start");
		scrPanelControl startOut = Control("StartOut", hud, new[] { start });
		startOut.hideSpinner = true;
		tk.pcsGameStart = Sequence("GameStartSequence", hud, new[] { 0.5f }, startOut);
		UIPanelManager pause = Add<UIPanelManager>("PauseManager");
		UIPanel pausePanel = Panel(pause, "PausePanel");
		Label("Paused", pausePanel.gameObject, "Paused");
		tk.spcPauseOn = Control("PauseOn", hud, new UIPanelManager[0], new[] { pause }, new[] { pausePanel });
		tk.spcPauseOff = Control("PauseOff", hud, new[] { pause });

		GameObject icecream = Obj("Icecream");
		icecream.AddComponent<scrIcecreamCollider>();
		// A depth of 400 makes the trigger reach 200 units either side of the object in z, so
		// depth never keeps a monster out of it.
		Box(icecream, new Vector3(2, 2, 400), true);

		// Portal c sits at corners[c]: Pink at (-14, 9), Purple at (14, 9), Blue at (14, -9) and
		// Orange at (-14, -9).
		Vector3[] corners = { new Vector3(-14, 9), new Vector3(14, 9), new Vector3(14, -9), new Vector3(-14, -9) };
		gm.portalObjects = Enumerable.Range(0, 4).Select(c =>
		{
			scrPortalCollider p = Add<scrPortalCollider>("Portal" + colours[c]);
			p.transform.position = corners[c];
			p.colourIndex = c;
			p.pColour = colours[c];
			// spitDir points from the portal back toward the centre; for Pink it is (14, -9).
			p.spitDir = -corners[c];
			p.blockSmoke = Add<ParticleEmitter>("Smoke", p.gameObject);
			p.gameObject.AddComponent<SuperSprite>();
			Box(p.gameObject, new Vector3(6, 6, 400), true);
			return p;
		}).ToArray();

		gm.objSpawns = new[] { new Vector3(0, 10), new Vector3(0, -10), new Vector3(-15, 0), new Vector3(15, 0) }
			.Select((v, i) => { GameObject s = Obj("Spawn" + i); s.transform.position = v; return s; }).ToArray();
		// One inactive anvil object is shared by every monster as anvilOrigin.
		GameObject anvil = Add<PackedSprite>("Anvil", null, false).gameObject;
		Transform[] portals = gm.portalObjects.Select(p => p.transform).ToArray();
		// The sound object is looked up, not built here. It exists only if scene 0 ran earlier in
		// this run; otherwise the cast gives null.
		scrAudioMute fx = Object.FindObjectOfType(typeof(scrAudioMute)) as scrAudioMute;
		// This builds four groups of three inactive monsters, each named after its colour. For
		// example, GroupBlue holds three objects named "Blue", which GameObject.Find will not find
		// while they are inactive.
		gm.objMonsterGroups = Enumerable.Range(0, 4).Select(c =>
		{
			GameObject group = Obj("Group" + colours[c]);
			for (int i = 0; i < 3; i++)
			{
				GameObject m = Obj(colours[c], group, false);
				m.tag = "Monster";
				m.layer = 8;
				// A solid box, not a trigger, so the portal and ice cream triggers register the
				// monster.
				Box(m, new Vector3(2, 2, 2), false);
				scrMonsterBehaviour mb = m.AddComponent<scrMonsterBehaviour>();
				mb.pdr = m.AddComponent<scrPathDrawReceiver>();
				mb.sprite = m.AddComponent<SuperSprite>();
				mb.icecream = Add<PackedSprite>("IcecreamCone", m);
				mb.mainCamera = cam;
				mb.sTK = tk;
				mb.soundFx = fx;
				mb.colourIndex = c;
				mb.portalObjects = portals;
				mb.goalObject = icecream.transform;
				mb.anvilOrigin = anvil;
			}
			return group;
		}).ToArray();

		// Bonus k gets bonusType k in bonusKinds order. MusicBonus is 1 and RainbowBonus is 5,
		// which GiveBonus turns into DoBonusMusic and DoBonusRainbow.
		gm.bonus_sprites = Enumerable.Range(0, bonusKinds.Length).Select(k =>
		{
			GameObject b = Add<PackedSprite>(bonusKinds[k] + "Bonus", null, false).gameObject;
			b.layer = 8;
			Box(b, new Vector3(2, 2, 2), false);
			scrDraggableBonusBehaviour d = b.AddComponent<scrDraggableBonusBehaviour>();
			d.bonusType = k;
			d.pdr = b.AddComponent<scrPathDrawReceiver>();
			return b;
		}).ToArray();
		// At z = -20 the bonuses spawn between the camera at -100 and the monsters at 0.
		gm.bonusSpawns = new[] { new Vector3(-6, 4, -20), new Vector3(6, -4, -20) }
			.Select((v, i) => { GameObject s = Obj("BonusSpawn" + i); s.transform.position = v; return s; }).ToArray();
		gm.bonusGhostParticle = Add<ParticleEmitter>("GhostParticles");
		gm.bonusMusicParticle = new[] { Add<ParticleEmitter>("MusicParticlesLeft"), Add<ParticleEmitter>("MusicParticlesRight") };
		gm.bonusAnvilParticle = Add<ParticleEmitter>("AnvilSmoke", null, false);

		Leaderboard();
		Add<scrReloadLevel>("Reload");
		Add<LevelLoader>("LevelLoader");
	}

	/// <summary>
	/// A floater is an inactive SpriteText at the scene root carrying scrSpriteTextFloater, and the
	/// game script receives its object.
	/// </summary>
	static GameObject Floater(string name)
	{
		SpriteText t = Add<SpriteText>(name, null, false);
		t.gameObject.AddComponent<scrSpriteTextFloater>();
		return t.gameObject;
	}

	/// <summary>
	/// Each name must match a public field of scrLeaderboard. For a name with no such field,
	/// GetField returns null and the SetValue call throws while the level is built.
	/// </summary>
	static readonly string[] stats = { "maxMultiplier", "blown", "squashed", "scared", "tranced", "blueM", "pinkM", "purpleM", "orangeM", "totalM", "singleR", "doubleR", "tripleR", "quadR", "flickHighscore" };

	static void Leaderboard()
	{
		scrLeaderboard lb = Add<scrLeaderboard>("Leaderboard");
		GameObject root = lb.gameObject;
		lb.toggleStats = root.AddComponent<UIStateToggleBtn>();
		// The stats toggle starts in state 1.
		lb.toggleStats.StateNum = 1;
		lb.scoreHighlight = new Color(1, 1, 0);
		lb.levelHighlight = new Color(0.5f, 0.5f, 1);
		lb.levelName = Label("BoardLevelName", root);
		lb.changeColours = new[] { Add<Renderer>("Backdrop", root).gameObject };

		UIPanelManager over = Add<UIPanelManager>("GameOverManager", root);
		UIPanel overPanel = Panel(over, "GameOverPanel");
		Label("GameOver", overPanel.gameObject, "Game Over - tap to continue");
		// Both game over sequences hold a single control: the first brings the panel in with a
		// delay of 1, and the second dismisses the manager with a delay of 0.
		lb.pcsGameOverSequence = Sequence("GameOverSequence", root, new[] { 1.0f }, Control("GameOverIn", root, new UIPanelManager[0], new[] { over }, new[] { overPanel }));
		lb.pcsGameOverSequenceOut = Sequence("GameOverSequenceOut", root, new[] { 0.0f }, Control("GameOverOut", root, new[] { over }));

		lb.epmTitle = Add<UIPanelManager>("TitleManager", root);
		lb.pnlTitle = Panel(lb.epmTitle, "TitlePanel");
		Label("BoardTitle", lb.pnlTitle.gameObject, "Results");
		lb.epmWindow = Add<UIPanelManager>("BoardWindowManager", root);
		lb.pnlScore = Panel(lb.epmWindow, "ScorePanel");
		lb.pnlBoard = Panel(lb.epmWindow, "BoardPanel");
		lb.pnlStats = Panel(lb.epmWindow, "StatsPanel");
		lb.epmButtons = Add<UIPanelManager>("ButtonsManager", root);
		lb.pnlButtons = Panel(lb.epmButtons, "ButtonsPanel");
		Label("Retry", lb.pnlButtons.gameObject, "Retry");
		lb.epmButtons2 = Add<UIPanelManager>("Buttons2Manager", root);
		lb.pnlButtons2 = Panel(lb.epmButtons2, "Buttons2Panel");
		Label("Menu", lb.pnlButtons2.gameObject, "Menu");

		GameObject s = lb.pnlScore.gameObject;
		lb.go_score = Label("GameOverScore", s);
		lb.go_rb01 = Label("SingleRainbows", s);
		lb.go_rb02 = Label("DoubleRainbows", s);
		lb.go_rb03 = Label("TripleRainbows", s);
		lb.go_rb04 = Label("QuadRainbows", s);
		lb.go_wave = Label("GameOverWave", s);
		lb.go_rank = Label("Rank", s);
		// These are one-element arrays: one highscore label and one badge, named HighscoreBadge0.
		lb.st_highscore = new[] { Label("NewHighscore", s, "New high score! Your name:") };
		lb.ps_highscore = Sprites("HighscoreBadge", s, 1);
		lb.go_lives = Sprites("GoldIcecream", s, 3);
		lb.go_rainbows = Sprites("RainbowMedal", s, 4);
		lb.edtName = Add<UITextField>("NameField", s);

		// This builds ten rows, Row1 to Row10, whose rank labels read "1." to "10.". Ice cream
		// objects are named with both indexes, such as Icecream3.0 for row 3.
		lb.rows = Enumerable.Range(1, 10).Select(i =>
		{
			scrLeaderboardRow r = Add<scrLeaderboardRow>("Row" + i, lb.pnlBoard.gameObject);
			r.lblRank = Label("Rank" + i, r.gameObject, i + ".");
			r.lblName = Label("Name" + i, r.gameObject);
			r.lblScore = Label("Score" + i, r.gameObject);
			r.lblWave = Label("Wave" + i, r.gameObject);
			r.objIcecreams = Enumerable.Range(0, 3).Select(k => Add<Renderer>("Icecream" + i + "." + k, r.gameObject).gameObject).ToArray();
			return r;
		}).ToArray();

		foreach (string stat in stats)
			typeof(scrLeaderboard).GetField(stat).SetValue(lb, Label("stat." + stat, lb.pnlStats.gameObject));
		// The global labels, stat.all.blown and so on, follow the order of stats, so
		// globalStats[i] pairs with stats[i].
		lb.globalStats = stats.Select(stat => Label("stat.all." + stat, lb.pnlStats.gameObject)).ToArray();
	}
}
