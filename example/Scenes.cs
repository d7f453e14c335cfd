// The scenes, built when Application.LoadLevel asks for them, as the Unity scene files would hold them.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Scenes
{
	/// <summary>Scenes beyond the game's own, added by whoever drives the host (the tests add their probes here).</summary>
	public static readonly Dictionary<string, Action> Extra = new Dictionary<string, Action>();

	/// <summary>
	/// The level index 0–5 picks the word that fills {0} in Stories[0]. For example, Level3 has
	/// index 2 and reads "Exam paper three".
	/// </summary>
	static readonly string[] Papers = { "one", "two", "three", "four", "five", "six" };

	/// <summary>The levels' story lines; the first names the level's own paper.</summary>
	public static readonly string[] Stories = {
		"Exam paper {0}. Drive with the stick; the turret fires by itself.",
		"More cubes are coming. Keep moving!",
		"Something is charging its beam. Dodge the line!" };

	/// <summary>
	/// Both Comments and the score thresholds set in Level have nine entries.
	/// </summary>
	public static readonly string[] Comments = {
		"Blank paper. Did you fall asleep?", "You barely wrote your name.", "Failed, but you tried.", "Almost a pass...",
		"Passed, just.", "Good work.", "Very good work.", "Excellent!", "A perfect paper, top of the class!" };

	/// <summary>
	/// Shots of the player skip the player, player effects and enemy shots. Enemy shots skip
	/// enemies and player effects.
	/// </summary>
	static Scenes()
	{
		// The project's layer collision settings.
		Host.IgnoreCollision(Kit.PlayerShots, Kit.PlayerLayer);
		Host.IgnoreCollision(Kit.PlayerShots, Kit.PlayerEffects);
		Host.IgnoreCollision(Kit.PlayerShots, Kit.EnemyShots);
		Host.IgnoreCollision(Kit.EnemyShots, Kit.Enemies);
		Host.IgnoreCollision(Kit.EnemyShots, Kit.PlayerEffects);
	}

	public static void Use() { Host.SceneBuilder = Build; }

	/// <summary>
	/// Prefabs.Reset runs first, so no cached prefab outlives its scene. Extra is checked before
	/// the built-in names, so an entry can replace one of them. A level name must be "Level" plus
	/// one digit from 1 to 6. "Level4" gives index 3, while "Level7" and "Level10" fall through to
	/// the ArgumentException.
	/// </summary>
	public static void Build(string name)
	{
		Prefabs.Reset();
		Action extra;
		if (Extra.TryGetValue(name, out extra)) extra();
		else if (name == "OpeningScene") Opening();
		else if (name == "LevelSelection") LevelChoice();
		else if (name == "AbilitySelection") AbilityChoice();
		else if (name == "Help") Help();
		else if (name.StartsWith("Level") && name.Length == 6 && name[5] >= '1' && name[5] <= '6') Level(name[5] - '1');
		else throw new ArgumentException("no scene named " + name);
	}

	public static GameObject Camera()
	{
		// Unity's Camera.main finds the camera by the "MainCamera" tag, and InputDriver.Tap
		// returns false without it.
		GameObject cam = Kit.Obj("Main Camera", null, 0, 0, -10);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		return cam;
	}

	static void HiddenPlayer()
	{
		// Menu scenes still hold a "Player"-tagged object, marked as not meant to exist in this
		// scene.
		GameObject g = Kit.Obj("Player");
		g.tag = "Player";
		g.AddComponent<Player1>().isPlayerShouldExistInThisScene = false;
	}

	static SoundSwitch Sound(GameObject parent, float x, float y, float z)
	{
		// The sound switch is a 1.5 × 1.5 button with a "SoundCross" child.
		GameObject g = Kit.Button("SoundSwitch", parent, x, y, z, 1.5f, 1.5f);
		SoundSwitch s = g.AddComponent<SoundSwitch>();
		s.soundCross = Kit.Obj("SoundCross", g);
		return s;
	}

	static Animation Marker(string name)
	{
		// Marker places an animated object at z −0.5, in front of the buttons' z −1 plane.
		return Kit.Obj(name, null, 0, 0, -0.5f).AddComponent<Animation>();
	}

	static void Opening()
	{
		Camera();
		HiddenPlayer();
		OpeningManager m = Kit.Obj("OpeningManager").AddComponent<OpeningManager>();
		m.soundGenerator = m.gameObject.AddComponent<AudioSource>();
		m.tankBody = Prefabs.TankBody();
		m.tankTower = Prefabs.TankTower();
		// The three buttons at x −8, 0 and 8 line up with nextSceneForLoad below: level choice,
		// ability choice, help.
		m.buttons = new GameObject[] { Kit.Button("Button1", null, -8, 2, -1, 5, 2), Kit.Button("Button2", null, 0, 2, -1, 5, 2), Kit.Button("Button3", null, 8, 2, -1, 5, 2) };
		GameObject cube = Kit.Obj("CubeForShow");
		cube.layer = Kit.Buttons;
		Kit.Box(cube, 1.5f, 1.5f, 0.5f);
		CubeForShow show = cube.AddComponent<CubeForShow>();
		show.speed = 3;
		show.lifeTime = 12;
		m.cubeForShow = Kit.Prefab(show).transform;
		m.generateTime = 1.5f;
		m.fade = Prefabs.Fade();
		m.nextSceneForLoad = new string[] { "LevelSelection", "AbilitySelection", "Help" };
		m.buttonSound = Kit.Clip("button");
		m.turnPage = Kit.Clip("turnPage");
		m.hideLocation = new Vector3(0, -20, -2);
		m.showLocation = new Vector3(0, -3, -2);
		m.showBox = Kit.Obj("ShowBox", null, 0, -20, -2);
		Kit.Button("InfoButton", null, -12, -8, -1, 2, 2);
		Kit.Button("ExitButton", null, 12, -8, -1, 2, 2);
	}

	static void LevelChoice()
	{
		Camera();
		HiddenPlayer();
		LevelSelection s = Kit.Obj("LevelSelection").AddComponent<LevelSelection>();
		s.soundGenerator = s.gameObject.AddComponent<AudioSource>();
		s.tankBody = Prefabs.TankBody();
		s.tankTower = Prefabs.TankTower();
		s.fade = Prefabs.Fade();
		s.selectionIndex = Marker("SelectionIndex").gameObject;
		s.levelDestription = Kit.Text("LevelDescription", null, 0, -6, 0);
		s.startButton = Kit.Button("StartButton", null, 8, -8.5f, -1);
		s.button = Kit.Clip("button");
		s.pageTurningR2L = Kit.Clip("pageTurningR2L");
		for (int i = 0; i < 6; i++)
		{
			s.nextSceneForLoad[i] = "Level" + (i + 1);
			// The six buttons form a 3 × 2 grid: x = −8 + 8·(i % 3), y = 5 − 6·(i / 3). For
			// example, i = 4 gives (0, −1).
			GameObject g = Kit.Button("LevelSelectionButton", null, -8 + 8 * (i % 3), 5 - 6 * (i / 3), -1, 6, 4);
			LevelSelectionButton b = g.AddComponent<LevelSelectionButton>();
			b.buttonIndex = i;
			b.buttonBoundary = Kit.Sprite("Boundary", g);
			b.cover = Kit.Obj("Cover", g);
			b.scoreText = Kit.Text("LevelScore" + (i + 1), g);
			b.levelDescription = "Exam paper " + (i + 1) + ": survive the waves and score high.";
			// The last paper names a visitor. Any other paper names paper i, which in 1-based
			// numbering is the one before it.
			b.unlockCondition = i == 5 ? "Locked: defeat a visitor to open this paper." : "Locked: grade 60 or more on paper " + i + " opens it.";
		}
		Kit.Button("ExitButton", null, -12, -8.5f, -1, 2, 2);
		Sound(null, 12, 8.5f, -1);
	}

	static void AbilityChoice()
	{
		GameObject cam = Camera();
		HiddenPlayer();
		AbilitySelectionManager m = Kit.Obj("AbilitySelectionManager").AddComponent<AbilitySelectionManager>();
		m.soundGenerator = m.gameObject.AddComponent<AudioSource>();
		m.tankBodys = Prefabs.TankBody();
		m.tankTowers = Prefabs.TankTower();
		m.selectionIndex = Marker("SelectionIndex").gameObject;
		m.scroll = Kit.Obj("Scroll", null, 0, 0, 0);
		m.selectionButton = Kit.Button("SelectionButton", null, 10, -7, -1);
		m.selectionButton.AddComponent<tk2dSprite>();
		m.returnButton = Kit.Button("ReturnButton", null, -12, -8.5f, -1, 2, 2);
		m.text1 = Kit.Text("AbilityName", null, 0, -5, 0);
		m.text2 = Kit.Text("AbilityInfo", null, 0, -6.5f, 0);
		m.text3 = Kit.Text("AbilityCount", null, 8, -3, 0);
		m.scrollBoundary = new Vector2(-27, 0);
		m.levelForLoad = "OpeningScene";
		m.fade = Prefabs.Fade();
		m.button = Kit.Clip("button");
		m.buttonDown = Kit.Clip("buttonDown");
		m.buttonup = Kit.Clip("buttonUp");
		m.turnPageR2L = Kit.Clip("turnPageR2L");
		// The full ability set is built here only to read each cool-down.
		GameObject[] all = Abilities.All();
		for (int i = 0; i < 18; i++)
		{
			m.message1[i] = Abilities.Names[i];
			m.message2[i] = "Cool-down " + all[i].GetComponent<Ability>().coolDownTime + " s.";
			// The scroll's cases sit at x = −12 + 3i, from −12 to 39, with buttonId and abilityId
			// both equal to i.
			ShowCase("AbilitySelectionButton", m.scroll, -12 + 3 * i, 0, i, i);
		}
		m.abilityButton = new AbilityShowCase[4];
		// The four chosen-ability slots use buttonIds 18–21 after the scroll's 0–17, have no
		// ability (−1), and sit at x −4.5, −1.5, 1.5 and 4.5.
		for (int k = 0; k < 4; k++) m.abilityButton[k] = ShowCase("AbilitySelectionButton", null, -4.5f + 3 * k, -3.5f, 18 + k, -1);
		GameObject area = Kit.Obj("ScrollArea", null, 0, 0, 0);
		// A 30 × 3 box on the ScrollArea layer (20) covers the scroll strip.
		area.layer = Kit.ScrollArea;
		Kit.Box(area, 30, 3, 0.2f);
		Sound(null, 12, 8.5f, -1);
		StoryBoard board = Board(cam);
		board.isThisAbilitySelectionScene = true;
		board.startLocationForAbilityBoard1 = new Vector3(0, 10, 0);
		board.startLocationForAbilityBoard2 = new Vector3(0, -10, 0);
		board.endLocationForAbilityBoard1 = new Vector3(0, 0, 0);
		board.endLocationForAbilityBoard2 = new Vector3(0, -1, 0);
		PanelMovement title = Kit.Obj("TitlePanel", null, 0, 8, 0).AddComponent<PanelMovement>();
		title.isMovingNow = true;
		title.startLocation = new Vector3(0, 4, 0);
		title.endLocation = new Vector3(0, 8, 0);
	}

	static AbilityShowCase ShowCase(string name, GameObject parent, float x, float y, int buttonId, int abilityId)
	{
		GameObject g = Kit.Button(name, parent, x, y, -1, 2.5f, 2.5f);
		g.AddComponent<Animation>();
		AbilityShowCase c = g.AddComponent<AbilityShowCase>();
		c.buttonId = buttonId;
		c.abilityId = abilityId;
		c.boundary = Kit.Sprite("Boundary", g).gameObject;
		c.abilityBody = Kit.Sprite("AbilityBody", g).gameObject;
		return c;
	}

	static StoryBoard Board(GameObject cam)
	{
		// The board hangs under the camera, starting at x −30.
		StoryBoard s = Kit.Obj("StoryBoard", cam, -30, 5.6f, 5).AddComponent<StoryBoard>();
		s.portraitBox = Kit.Sprite("Portrait", s.gameObject).gameObject;
		s.textBox = Kit.Text("StoryText", s.gameObject).gameObject;
		s.board1 = Kit.Obj("Board1", s.gameObject);
		s.board2 = Kit.Obj("Board2", s.gameObject);
		s.textBox2 = Kit.Text("StoryText2", s.board2).gameObject;
		s.showTime = 4;
		return s;
	}

	static void Help()
	{
		Camera();
		string[] enemies = { "Cube", "CubeSlippy", "CubeFactory", "ETower", "MAG", "Farrari", "MrRocket", "MsHog", "MsHua", "Hog", "Flask", "FlaskTangle", "AchoLamp", "MAG bullet", "Rocket", "Ball" };
		// The 16 help cards form a 4 × 4 grid: x = −10.5 + 7·(i % 4), y = 6 − 4.5·(i / 4).
		for (int i = 0; i < 16; i++)
		{
			GameObject g = Kit.Button("HelpButton", null, -10.5f + 7 * (i % 4), 6 - 4.5f * (i / 4), -1, 6, 4);
			HelpButton h = g.AddComponent<HelpButton>();
			h.helpButtonId = i;
			h.boundary = Kit.Sprite("Boundary", g).gameObject;
			h.text1 = enemies[i];
			h.text2 = "Beware of the " + enemies[i] + ".";
			h.help = Kit.Obj("Help", g);
			h.enemy = Kit.Sprite("Enemy", g, enemies[i]).gameObject;
			h.helpQuestion = Kit.Sprite("HelpQuestion", g, "question").gameObject;
		}
	}

	static void Level(int index)
	{
		GameObject cam = Camera();
		CameraMovement move = cam.AddComponent<CameraMovement>();
		move.cameraSpeed = 4;
		move.cameraLimit = new Vector2(0, 20);
		// InputDriver.Stick finds the stick by this name "MyJoyStick" to read its radius, and uses
		// 80 if it is absent.
		GameObject stick = Kit.Obj("MyJoyStick");
		stick.tag = "JoyStick";
		stick.AddComponent<JoyStick>();
		Kit.Obj("DirectionIndex", cam, 0, 0, 5).AddComponent<DirectionIndex>();

		AbilityButton[] buttons = new AbilityButton[4];
		for (int i = 0; i < 4; i++)
		{
			// The ability buttons are children of the camera, at x 5.5, 8.1, 10.7 and 13.3, y −8.
			GameObject g = Kit.Button("AbilityButton", cam, 5.5f + 2.6f * i, -8, 5, 2.2f, 2.2f);
			AbilityButton b = buttons[i] = g.AddComponent<AbilityButton>();
			b.buttonId = i;
			b.boundary = Kit.Sprite("Boundary", g).gameObject;
			b.abilityBody = Kit.Sprite("AbilityBody", g).gameObject;
			b.coolDownEffect = Kit.Obj("CoolDown", g).transform;
		}
		GameObject pause = Kit.Button("PauseButton", cam, 13.5f, 8.5f, 5, 1.5f, 1.5f);
		GameObject menu = Kit.Obj("PauseMenu", cam, 0, 0, 4);
		Kit.Button("ContinueButton", menu, 0, 2, 0);
		Kit.Button("ReturnButton", menu, 0, 0, 0);
		Kit.Button("Restart", menu, 0, -2, 0);
		Sound(menu, 0, -4, 0);
		Kit.Obj("LifeBar", cam, -10, 9, 5).AddComponent<LifeBar>().moveSpeed = 0.2f;
		DamageIndexPosition dip = Kit.Obj("DamageIndexPosition", cam, -15, -10, 5).AddComponent<DamageIndexPosition>();
		dip.indexL = Kit.Obj("DamageIndexL", dip.gameObject).transform;
		dip.indexR = Kit.Obj("DamageIndexR", dip.gameObject).transform;
		tk2dTextMesh score = Kit.Text("ScoreText", cam, 12, 9, 5);
		StoryBoard board = Board(cam);

		GameObject player = Kit.Obj("Player");
		player.tag = "Player";
		player.layer = Kit.PlayerLayer;
		// The player has drag 10, no gravity, and a solid 1 × 1 × 2 box on the player layer.
		Kit.Body(player, 10);
		Kit.Box(player, 1, 1, 2);
		Player1 p = player.AddComponent<Player1>();
		p.life = 100;
		p.speed = 5;
		p.backspeed = 3;
		p.rSpeed = 180;
		p.boundary = new Vector2(40, 27);
		p.playerEffect = Kit.Animator("PlayerEffect", player).gameObject;
		p.tail1 = Kit.Obj("Tail1", player, -0.3f, -0.7f, 0);
		p.tail2 = Kit.Obj("Tail2", player, 0.3f, -0.7f, 0);
		// The player's two damage-index animations live on the camera's DamageIndexL and
		// DamageIndexR children, not on the player.
		p.damageIndex1 = dip.indexL.gameObject.AddComponent<Animation>();
		p.damageIndex2 = dip.indexR.gameObject.AddComponent<Animation>();

		LevelAttributes walls = Kit.Obj("LevelAttributes").AddComponent<LevelAttributes>();
		// The rect spans x −45 to 45 and y −30 to 30.
		walls.bounds = walls.boundsForDraw = new Rect(-45, -30, 90, 60);

		LevelManager lm = Kit.Obj("LevelManager").AddComponent<LevelManager>();
		lm.soundGenerator = lm.gameObject.AddComponent<AudioSource>();
		lm.levelIndex = index;
		lm.tankBodys = Prefabs.TankBody();
		lm.tankTowers = Prefabs.TankTower();
		lm.story = new[] { string.Format(Stories[0], Papers[index]), Stories[1], Stories[2] };
		// story, storyWave and portraitIndex have three entries each and are read index for index.
		lm.storyWave = new int[] { 1, 2, 4 };
		lm.portraitIndex = new int[] { 0, 1, 2 };
		lm.storyBoard = board.gameObject;
		lm.scoreText = score;
		lm.comments = Comments;
		lm.scoreAndComments = new float[] { 20, 50, 100, 150, 200, 300, 400, 600, 800 };
		lm.endBox = Prefabs.EndBox();
		lm.catBoxGenerationTime = 30;
		lm.catBox = Prefabs.CatBox();
		lm.representiveExist = true;
		lm.representIndex = -1;
		// The three visitors come in the order MrRocket, MsHog, MsHua, matching both dialog
		// arrays.
		lm.representivesBody = new GameObject[] { Prefabs.MrRocket(), Prefabs.MsHog(), Prefabs.MsHua() };
		lm.button = Kit.Clip("button");
		lm.representDialog1 = new string[] { "MrRocket: rockets are the answer to every question!", "MsHog: my hogs will eat your homework!", "MsHua: time for a chemistry lesson." };
		lm.representDialog2 = new string[] { "MrRocket: I'll be back next term...", "MsHog: my poor hogs!", "MsHua: class dismissed." };

		AbilityManager am = Kit.Obj("AbilityManager").AddComponent<AbilityManager>();
		am.myAbility = Abilities.All();
		am.pauseMenu = menu;
		am.fade = Prefabs.Fade();
		am.pauseButton = pause;
		am.levelForLoad = "LevelSelection";
		am.thisLevelName = "Level" + (index + 1);
		am.button = Kit.Clip("button");
		am.buttonDown = Kit.Clip("buttonDown");
		am.pageTurnR2L = Kit.Clip("pageTurnR2L");
		am.buttonScripts = buttons;

		GameObject spawner = Kit.Obj("Spawner");
		// There are seven spawn points, each an (x, y) row under "Spawner".
		float[,] places = { { -30, 18 }, { 0, 22 }, { 30, 18 }, { -34, 0 }, { 34, 0 }, { -30, -18 }, { 30, -18 } };
		GameObject[] points = new GameObject[7];
		for (int i = 0; i < 7; i++)
		{
			points[i] = Kit.Obj("SpawnPoint", spawner, places[i, 0], places[i, 1], 0);
			points[i].AddComponent<SpawnPoint>().spEffect = Kit.Animator("SpawnEffect", points[i]).gameObject;
		}
		// names below must match this order index for index: Cube, CubeSlippy, MAG, CubeFactory,
		// Farrari, ETower.
		Transform[] enemies = { Prefabs.Cube(), Prefabs.CubeSlippy(), Prefabs.MAG(), Prefabs.CubeFactory(), Prefabs.Farrari(), Prefabs.ETower() };
		// Only the first level uses Spawner, with waves read from Levels/Level1.xml beside the
		// program; File.ReadAllText throws if that file is missing. Levels 2–6 use Spawner2 with
		// their own index.
		if (index == 0)
		{
			Spawner s = spawner.AddComponent<Spawner>();
			s.spawnPoints = points;
			string[] names = { "Cube", "CubeSlippy", "MAG", "CubeFactory", "Farrari", "ETower" };
			s.myEnemies = new Spawner.EnemyTable[names.Length];
			for (int i = 0; i < names.Length; i++) s.myEnemies[i] = new Spawner.EnemyTable { enemyPrefab = enemies[i], enemyName = names[i] };
			s.xmlLevelData = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Levels", "Level1.xml")));
		}
		else
		{
			Spawner2 s = spawner.AddComponent<Spawner2>();
			s.spawnPoints = points;
			s.possibilityIndex = index;
			s.enemyForThisLevel = enemies;
		}
	}
}
