using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	Touch Finger(TouchPhase phase, Vector2 at, float dx = 0)
	{
		return new Touch { fingerId = 0, phase = phase, position = at, deltaPosition = new Vector2(dx, 0) };
	}

	[Fact]
	public void J01_OpeningMenu()
	{
		Play("OpeningScene");
		Assert.True(input.Tap("InfoButton"));
		input.Wait(1);
		Assert.Equal(new Vector3(0, -3, -2), GameObject.Find("ShowBox").transform.position, new Near(0.01f));
		Assert.True(input.Tap("ShowBox"));
		input.Wait(1);
		Assert.Equal(new Vector3(0, -20, -2), GameObject.Find("ShowBox").transform.position, new Near(0.01f));

		// A drag released on a button does nothing.
		Vector2 at = Host.ToScreen(GameObject.Find("Button1").transform.position);
		input.Frame(Finger(TouchPhase.Began, at));
		input.Frame(Finger(TouchPhase.Moved, new Vector2(at.x + 5, at.y), 5));
		input.Frame(Finger(TouchPhase.Ended, new Vector2(at.x + 5, at.y)));
		input.Wait(1.5f);
		Assert.Equal("OpeningScene", Application.loadedLevelName);
		Assert.Null(GameObject.Find("Fade(Clone)"));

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
		Assert.True(Mathf.Abs(start.x) > 16.5f || Mathf.Abs(start.y) > 11.5f);
		input.Wait(1);
		Assert.Equal(3, Vector3.Distance(start, cube.transform.position), 0.1f);

		Assert.True(input.Tap("CubeForShow(Clone)"));
		Vector3 before = cube.transform.position;
		input.Wait(0.3f);
		float boosted = Vector3.Distance(before, cube.transform.position);
		Assert.True(boosted > 2);
		// Again within touchDuration: no new boost, the old one keeps fading.
		Assert.True(input.Tap("CubeForShow(Clone)"));
		before = cube.transform.position;
		input.Wait(0.3f);
		Assert.True(Vector3.Distance(before, cube.transform.position) < boosted - 0.3f);

		Assert.True(cube.transform.position.sqrMagnitude < start.sqrMagnitude);
		Assert.Equal(2, Host.FindAll("CubeForShow(Clone)").Count);
		input.Wait(12 - 1.6f);
		Assert.Equal("OpeningScene", Application.loadedLevelName);
		Assert.True(cube == null);
	}

	[Fact]
	public void J03_SoundSwitch()
	{
		Play("LevelSelection");
		GameObject cross = GameObject.Find("SoundCross");
		Assert.True(Game.soundSwitch);
		Assert.Equal(1, PlayerPrefs.GetInt("soundSwitch"));
		Assert.Null(GameObject.Find("SoundCross"));
		Assert.True(input.Tap("SoundSwitch"));
		Assert.False(Game.soundSwitch);
		Assert.Equal(0, PlayerPrefs.GetInt("soundSwitch"));
		Assert.NotNull(GameObject.Find("SoundCross"));
		int played = Host.Played.Count;
		Assert.True(input.Tap("LevelSelectionButton"));
		Assert.True(input.Tap("StartButton"));
		input.Wait(1);
		Assert.Equal(played, Host.Played.Count);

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
		Assert.Equal(1, PlayerPrefs.GetInt("levelUnlocked0"));
		Assert.True(PlayerPrefs.HasKey("highScore5"));
		Assert.Equal("LevelScore1: HighScore:\n 0", Printed("LevelScore1"));
		Assert.Single(Host.FindAll("Cover"), c => c.transform.parent.GetComponent<LevelSelectionButton>().buttonIndex == 1);
		Assert.DoesNotContain(Host.FindAll("Cover"), c => c.transform.parent.GetComponent<LevelSelectionButton>().buttonIndex == 0);

		Assert.True(input.Tap("LevelSelectionButton", 2));
		Assert.StartsWith("LevelDescription: Locked", Printed("LevelDescription"));
		Assert.Null(GameObject.Find("StartButton"));
		Assert.True(input.Tap("LevelSelectionButton", 1));
		Assert.Equal("LevelDescription: Exam paper 1: survive the waves and score high.", Printed("LevelDescription"));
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
		Game.SaveArray("highScore", new int[] { 150, 80, 0, 0, 0, 0 });
		Game.SaveArray("levelUnlocked", new int[] { 1, 1, 0, 0, 0, 0 });
		Play("LevelSelection");
		Assert.Equal("LevelScore1: HighScore:\n 150", Printed("LevelScore1"));
		Assert.Equal("LevelScore2: HighScore:\n 80", Printed("LevelScore2"));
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
