/*
 * The menu scenes are driven by tapping named objects and dragging through InputDriver: the
 * opening menu, level selection, the ability loadout and the help page. The tests check scene
 * changes, PlayerPrefs and printed texts. Scene changes after a button are delayed, so most tests
 * check the scene name before and after the delay. The last class covers small scene scripts: a
 * timed loader, probe scripts built in code through Scenes.Extra, and the tk2d UI time and touch
 * wrappers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void J01_OpeningMenu()
	{
		Play("OpeningScene");
		// The info button brings ShowBox to y = -3 within a second, and tapping ShowBox sends it
		// back to y = -20.
		Assert.True(input.Tap("InfoButton"));
		input.Wait(1);
		Assert.Equal(new Vector3(0, -3, -2), GameObject.Find("ShowBox").transform.position, new Near(0.01f));
		Assert.True(input.Tap("ShowBox"));
		input.Wait(1);
		Assert.Equal(new Vector3(0, -20, -2), GameObject.Find("ShowBox").transform.position, new Near(0.01f));

		// A drag released on a button does nothing.
		Vector2 at = Host.ToScreen(GameObject.Find("Button1").transform.position);
		// The press begins on Button1 but moves 5 pixels and ends off the button.
		input.Frame(Finger(TouchPhase.Began, at));
		input.Frame(Finger(TouchPhase.Moved, new Vector2(at.x + 5, at.y), 5));
		input.Frame(Finger(TouchPhase.Ended, new Vector2(at.x + 5, at.y)));
		input.Wait(1.5f);
		Assert.Equal("OpeningScene", Application.loadedLevelName);
		Assert.Null(GameObject.Find("Fade(Clone)"));

		// A real tap starts a fade and disables the colliders of all three buttons, so no second
		// press can register. AbilitySelection loads between 0.7 and 1.0 s later.
		Assert.True(input.Tap("Button2"));
		Assert.NotNull(GameObject.Find("Fade(Clone)"));
		Assert.All(new[] { "Button1", "Button2", "Button3" }, b => Assert.False(Find<Collider>(b).enabled));
		input.Wait(0.7f);
		Assert.Equal("OpeningScene", Application.loadedLevelName);
		input.Wait(0.3f);
		Assert.Equal("AbilitySelection", Application.loadedLevelName);
	}

	[Fact]
	public void OpeningMenu_ExitQuitsAfterASecond()
	{
		Play("OpeningScene");
		Assert.True(input.Tap("ExitButton"));
		// The quit request comes between 0.8 and 1.1 s after the tap.
		input.Wait(0.8f);
		Assert.False(Host.QuitRequested);
		input.Wait(0.3f);
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void J02_ShowCubes()
	{
		Play("OpeningScene");
		input.Wait(3.1f);
		GameObject cube = GameObject.Find("CubeForShow(Clone)");
		Vector3 start = cube.transform.position;
		// The first show cube starts beyond |x| 16.5 or |y| 11.5, and it covers 3 units in the
		// following second.
		Assert.True(Mathf.Abs(start.x) > 16.5f || Mathf.Abs(start.y) > 11.5f);
		input.Wait(1);
		Assert.Equal(3, Vector3.Distance(start, cube.transform.position), 0.1f);

		Assert.True(input.Tap("CubeForShow(Clone)"));
		Vector3 before = cube.transform.position;
		input.Wait(0.3f);
		float boosted = Vector3.Distance(before, cube.transform.position);
		// A tap makes it move more than 2 units in 0.3 s, against about 0.9 at the plain speed of
		// 3.
		Assert.True(boosted > 2);
		// Again within touchDuration: no new boost, the old one keeps fading.
		Assert.True(input.Tap("CubeForShow(Clone)"));
		before = cube.transform.position;
		input.Wait(0.3f);
		// The second 0.3 s window must be more than 0.3 units shorter than the boosted one.
		Assert.True(Vector3.Distance(before, cube.transform.position) < boosted - 0.3f);

		// It has moved inward, and a second show cube has appeared.
		Assert.True(cube.transform.position.sqrMagnitude < start.sqrMagnitude);
		Assert.Equal(2, Host.FindAll("CubeForShow(Clone)").Count);
		// 1.6 s have passed since the cube was found at 3.1 s, so this wait makes 12 s in all, by
		// which time the cube is destroyed.
		input.Wait(12 - 1.6f);
		Assert.Equal("OpeningScene", Application.loadedLevelName);
		Assert.True(cube == null);
	}

	[Fact]
	public void J03_SoundSwitch()
	{
		Play("LevelSelection");
		GameObject cross = GameObject.Find("SoundCross");
		// Sound starts on, saved as 1, with no cross shown.
		Assert.True(Game.soundSwitch);
		Assert.Equal(1, PlayerPrefs.GetInt("soundSwitch"));
		Assert.Null(GameObject.Find("SoundCross"));
		Assert.True(input.Tap("SoundSwitch"));
		Assert.False(Game.soundSwitch);
		Assert.Equal(0, PlayerPrefs.GetInt("soundSwitch"));
		Assert.NotNull(GameObject.Find("SoundCross"));
		// With sound off, the taps and the level start must record nothing in Host.Played.
		int played = Host.Played.Count;
		Assert.True(input.Tap("LevelSelectionButton"));
		Assert.True(input.Tap("StartButton"));
		input.Wait(1);
		Assert.Equal(played, Host.Played.Count);

		// Reloading the scene must keep sound off, and switching it back on plays the button
		// sound.
		Play("LevelSelection");
		Assert.False(Game.soundSwitch);
		Assert.NotNull(GameObject.Find("SoundCross"));
		Assert.True(input.Tap("SoundSwitch"));
		Assert.True(Game.soundSwitch);
		Assert.Equal(1, PlayerPrefs.GetInt("soundSwitch"));
		Assert.Equal("button", Host.Played.Last());
	}

	[Fact]
	public void J04_LevelSelection()
	{
		Play("LevelSelection");
		// Only the first level starts unlocked, and a highScore5 key shows that all six scores
		// were saved with defaults.
		Assert.Equal(1, PlayerPrefs.GetInt("levelUnlocked0"));
		Assert.True(PlayerPrefs.HasKey("highScore5"));
		Assert.Equal("LevelScore1: HighScore:\n 0", Printed("LevelScore1"));
		// Exactly one cover sits on the button with buttonIndex 1, and none on buttonIndex 0.
		Assert.Single(Host.FindAll("Cover"), c => c.transform.parent.GetComponent<LevelSelectionButton>().buttonIndex == 1);
		Assert.DoesNotContain(Host.FindAll("Cover"), c => c.transform.parent.GetComponent<LevelSelectionButton>().buttonIndex == 0);

		// The locked second entry shows a Locked description and no StartButton.
		Assert.True(input.Tap("LevelSelectionButton", 2));
		Assert.StartsWith("LevelDescription: Locked", Printed("LevelDescription"));
		Assert.Null(GameObject.Find("StartButton"));
		Assert.True(input.Tap("LevelSelectionButton", 1));
		Assert.Equal("LevelDescription: Exam paper 1: survive the waves and score high.", Printed("LevelDescription"));
		// Tapping the description resets it to its prompt and hides StartButton again.
		Assert.True(input.Tap("LevelDescription"));
		Assert.Equal("LevelDescription: 选择一张试卷", Printed("LevelDescription"));
		Assert.Null(GameObject.Find("StartButton"));
		Assert.True(input.Tap("LevelSelectionButton", 1));
		Assert.True(input.Tap("StartButton"));
		input.Wait(1);
		Assert.Equal("Level1", Application.loadedLevelName);
	}

	[Fact]
	public void LevelSelection_LoadsSavedScoresAndUnlocksAndExits()
	{
		// Saved before Play, so the scene reads these values when it starts.
		Game.SaveArray("highScore", new int[] { 150, 80, 0, 0, 0, 0 });
		Game.SaveArray("levelUnlocked", new int[] { 1, 1, 0, 0, 0, 0 });
		Play("LevelSelection");
		Assert.Equal("LevelScore1: HighScore:\n 150", Printed("LevelScore1"));
		Assert.Equal("LevelScore2: HighScore:\n 80", Printed("LevelScore2"));
		// With the second level unlocked, its StartButton loads Level2.
		Assert.True(input.Tap("LevelSelectionButton", 2));
		Assert.True(input.Tap("StartButton"));
		input.Wait(1);
		Assert.Equal("Level2", Application.loadedLevelName);

		Play("LevelSelection");
		Assert.True(input.Tap("ExitButton"));
		input.Wait(1);
		Assert.Equal("OpeningScene", Application.loadedLevelName);
	}
}

public class LoadoutTests : GameTest
{
	/// <summary>
	/// The buttons from index 18 on are treated as the four equipped slots; Loadout reads -1 for an
	/// empty one.
	/// </summary>
	AbilityShowCase Slot(int k) { return Host.FindAll("AbilitySelectionButton")[18 + k].GetComponent<AbilityShowCase>(); }

	int[] Loadout() { return new int[] { Slot(0).abilityId, Slot(1).abilityId, Slot(2).abilityId, Slot(3).abilityId }; }

	[Fact]
	public void J05_AbilityLoadout()
	{
		Play("AbilitySelection");
		// The default loadout holds abilities 0 and 5 in the first two slots.
		Assert.Equal(new int[] { 0, 5, -1, -1 }, Loadout());
		Assert.Equal("AbilityCount: 2/4", Printed("AbilityCount"));

		// Entry 4 shows ability 3 and its cool-down, and selecting it fills the first empty slot.
		Assert.True(input.Tap("AbilitySelectionButton", 4));
		Assert.Equal("AbilityName: " + Abilities.Names[3], Printed("AbilityName"));
		Assert.Equal("AbilityInfo: Cool-down 20 s.", Printed("AbilityInfo"));
		Assert.True(input.Tap("SelectionButton"));
		Assert.Equal(new int[] { 0, 5, 3, -1 }, Loadout());
		Assert.Equal("AbilityCount: 3/4", Printed("AbilityCount"));
		// Selecting an ability that is already equipped leaves the loadout as it was.
		Assert.True(input.Tap("AbilitySelectionButton", 4));
		Assert.True(input.Tap("SelectionButton"));
		Assert.Equal(new int[] { 0, 5, 3, -1 }, Loadout());
		// After entry 5 the counter reads full, and the loadout is then 0, 5, 3, 4.
		Assert.True(input.Tap("AbilitySelectionButton", 5));
		Assert.True(input.Tap("SelectionButton"));
		Assert.Equal("AbilityCount: 已满!", Printed("AbilityCount"));
		Assert.True(input.Tap("AbilitySelectionButton", 6));
		Assert.True(input.Tap("SelectionButton"));
		Assert.Equal(new int[] { 0, 5, 3, 4 }, Loadout());

		// Entry 19 is the first equipped slot; selecting it empties that slot and the count drops
		// back to 3/4.
		Assert.True(input.Tap("AbilitySelectionButton", 19));
		Assert.Equal("AbilityName: " + Abilities.Names[0], Printed("AbilityName"));
		Assert.True(input.Tap("SelectionButton"));
		Assert.Equal(new int[] { -1, 5, 3, 4 }, Loadout());
		Assert.Equal("AbilityCount: 3/4", Printed("AbilityCount"));

		Transform scroll = GameObject.Find("Scroll").transform;
		// A drag moves the scroll left, it keeps gliding for a second, and then it stops.
		input.Drag(-300);
		float moved = scroll.position.x;
		Assert.True(moved < -1);
		input.Wait(1);
		float glided = scroll.position.x;
		Assert.True(glided < moved);
		input.Wait(1);
		Assert.Equal(glided, scroll.position.x, 2);
		// Six long drags push it to its left limit at x = -27.
		for (int i = 0; i < 6; i++) input.Drag(-600);
		input.Wait(2);
		Assert.Equal(-27, scroll.position.x, 2);

		Assert.True(input.Tap("ReturnButton"));
		// Leaving saves each slot under currentAbility0 to currentAbility3, including the -1 of
		// the emptied slot.
		Assert.Equal(3, PlayerPrefs.GetInt("currentAbility2"));
		Assert.Equal(-1, PlayerPrefs.GetInt("currentAbility0"));
		input.Wait(1);
		Assert.Equal("OpeningScene", Application.loadedLevelName);
	}

	[Fact]
	public void AbilityLoadout_SavedLoadoutAndBoardsSlideIn()
	{
		// A saved loadout of four abilities is shown as loaded and full.
		Game.SaveArray("currentAbility", new int[] { 7, 8, 9, 10 });
		Play("AbilitySelection");
		Assert.Equal(new int[] { 7, 8, 9, 10 }, Loadout());
		Assert.Equal("AbilityCount: 已满!", Printed("AbilityCount"));
		StoryBoard board = GameObject.Find("StoryBoard").GetComponent<StoryBoard>();
		// After 2.1 s both boards have reached their end positions and the title panel is at (0,
		// 8).
		input.Wait(2.1f);
		Assert.Equal(board.endLocationForAbilityBoard1, board.board1.transform.localPosition, new Near(0.01f));
		Assert.Equal(board.endLocationForAbilityBoard2, board.board2.transform.localPosition, new Near(0.01f));
		Assert.Equal(new Vector3(0, 8, 0), GameObject.Find("TitlePanel").transform.localPosition, new Near(0.01f));
		// A drag clears a picked entry, so SelectionButton then equips nothing.
		Assert.True(input.Tap("AbilitySelectionButton", 1));
		input.Drag(10);
		Assert.Equal("AbilityName: ", Printed("AbilityName"));
	}
}

public class SceneScriptTests : GameTest
{
	[Fact]
	public void J06_HelpPage()
	{
		// Set before loading, so entry 3 starts with its collider disabled while entry 4 stays
		// enabled.
		Game.helpList[3] = 0;
		Play("Help");
		HelpButton[] entries = Host.FindAll("HelpButton").Select(g => g.GetComponent<HelpButton>()).ToArray();
		Assert.Equal(16, entries.Length);
		Assert.Equal(15, Host.FindAll("Enemy").Count);
		Assert.Single(Host.FindAll("HelpQuestion"));
		Assert.False(entries[3].GetComponent<Collider>().enabled);
		Assert.True(entries[4].GetComponent<Collider>().enabled);
		// Every entry's frame sprite is one of helpBox1 to helpBox5.
		Assert.All(entries, e => Assert.Matches("^helpBox[1-5]$", e.boundary.GetComponent<tk2dSprite>().spriteName));
	}

	[Fact]
	public void J07_SceneLoader()
	{
		// Scenes.Extra builds the Loader scene's content: a testLoader on the camera that targets
		// Help.
		Scenes.Extra["Loader"] = () => { Scenes.Camera().AddComponent<testLoader>().levelToLoad = "Help"; };
		Play("Loader");
		// The switch to Help happens between 4.8 and 5.1 s.
		input.Wait(4.8f);
		Assert.Equal("Loader", Application.loadedLevelName);
		input.Wait(0.3f);
		Assert.Equal("Help", Application.loadedLevelName);
	}

	[Fact]
	public void J08_SceneTestScripts()
	{
		Scenes.Extra["Probe"] = () =>
		{
			GameObject enemy = Kit.Obj("Enemy");
			enemy.AddComponent<Enemy>();
			Kit.Obj("Probe", enemy).AddComponent<test>();
			Kit.Obj("Probe", Kit.Obj("Plain")).AddComponent<test>();
			testSpeedEffect effects = Kit.Obj("Effects", null, 3, 4, 0).AddComponent<testSpeedEffect>();
			effects.speedEffect = Kit.Prefab(Kit.Obj("SpeedEffect").transform);
			effects.boom = Kit.Prefab(Kit.Obj("Boom").transform);
		};
		Play("Probe");
		// Skip(1) passes over the scene's load line; the two probes print 1 and 1, and the effects
		// script prints 2.
		Assert.Equal(new[] { "1", "1", "2" }, Host.Log.Skip(1).ToArray());
		// Both spawned effects appear at the Effects object's position (3, 4).
		Assert.Equal(new Vector3(3, 4, 0), GameObject.Find("SpeedEffect(Clone)").transform.position);
		Assert.Equal(new Vector3(3, 4, 0), GameObject.Find("Boom(Clone)").transform.position);
	}

	[Fact]
	public void J09_UiTimeAndTouch()
	{
		tk2dUITime.Init();
		// Even with timeScale at 0 or 0.5, tk2dUITime reports the unscaled 1/30 s frame after the
		// first update.
		Time.timeScale = 0;
		input.Wait(0.1f);
		tk2dUITime.Update();
		Assert.Equal(0.0666f, tk2dUITime.deltaTime, 3);
		input.Frame();
		tk2dUITime.Update();
		Assert.Equal(1f / 30, tk2dUITime.deltaTime, 3);
		Time.timeScale = 0.5f;
		input.Frame();
		tk2dUITime.Update();
		Assert.Equal(1f / 30, tk2dUITime.deltaTime, 3);

		// The tk2dUITouch built from this touch must copy its finger id, phase, position, delta
		// and delta time unchanged.
		Touch touch = new Touch { fingerId = 3, phase = TouchPhase.Moved, position = new Vector2(10, 20), deltaPosition = new Vector2(1, 2), deltaTime = 0.5f };
		tk2dUITouch ui = new tk2dUITouch(touch);
		Assert.Equal(3, ui.fingerId);
		Assert.Equal(TouchPhase.Moved, ui.phase);
		Assert.Equal(20, ui.position.y);
		Assert.Equal(2, ui.deltaPosition.y);
		Assert.Equal(0.5f, ui.deltaTime);
	}
}
