/*
 * These tests cover level play: wave spawning, enemy damage, story boards, pause, and the
 * game-over screen with its grade and saved scores. The last one is a full program run driven from
 * a text script, whose saved settings must carry into a second run. On-screen texts are read back
 * through Printed, the last log line for a named object, and saved values through PlayerPrefs.
 * Near, the distance comparer used across the tests, is defined at the end.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	[Fact]
	public void J14_ScriptedWaves()
	{
		// Loaded without Play, so the table can be edited before the first frame runs the spawner.
		Host.Load("Level1");
		Spawner spawner = Find<Spawner>("Spawner");
		// The table loses its CubeSlippy entry, so that wave-2 row spawns nothing.
		spawner.myEnemies = spawner.myEnemies.Where(e => e.enemyName != "CubeSlippy").ToArray();
		input.Wait(0.2f);
		Assert.Equal(9, Game.maxWave);
		Assert.Equal(1, Game.wave);
		Assert.Equal(5, Game.liveEnemy);
		Vector3 slot = Host.FindAll("SpawnPoint")[0].transform.position;
		// The first three enemies of wave 1 are checked relative to the first spawn point, at
		// offsets (0,0), (-2,0) and (0,2), each within 0.5.
		Vector3[] cubes = Game.currentEnemy.Cast<Enemy>().Take(3).Select(e => e.transform.position - slot).ToArray();
		Assert.Equal(new Vector3(0, 0, 0), cubes[0], new Near(0.5f));
		Assert.Equal(new Vector3(-2, 0, 0), cubes[1], new Near(0.5f));
		Assert.Equal(new Vector3(0, 2, 0), cubes[2], new Near(0.5f));
		SpawnPoint first = Host.FindAll("SpawnPoint")[0].GetComponent<SpawnPoint>();
		Assert.False(first.isEmpty);
		input.Wait(3);
		// After 3 s the spawn point reports empty, while all 5 enemies are still alive and the
		// wave is still 1.
		Assert.True(first.isEmpty);
		Assert.Equal(5, Game.liveEnemy);
		Assert.Equal(1, Game.wave);

		// The list is copied first because a killed enemy is taken out of currentEnemy while the
		// loop runs.
		foreach (Enemy e in Game.currentEnemy.Cast<Enemy>().ToArray()) Hit(e, 1000);
		input.Wait(0.2f);
		Assert.Equal(2, Game.wave);
		Assert.Equal(4, Game.liveEnemy);
		Assert.All(Game.currentEnemy.Cast<Enemy>(), e => Assert.IsType<Cube>(e));
	}

	[Fact]
	public void J16_EnemyDamage()
	{
		Play("Level1");
		input.Wait(0.2f);
		Cube cube = Game.currentEnemy.OfType<Cube>().First();
		// The numbers fit 3 damage from a hit of 10, (10 - 4) * 0.5, leaving 27 of 30 life and a
		// 0.9 life bar; a hit of 4 equals the armor and changes nothing.
		cube.armor = 4;
		cube.resistance = 0.5f;
		int alive = Game.liveEnemy;
		float power = Game.enemyPower;

		Hit(cube, 10);
		Assert.Equal(27, cube.life, 3);
		Assert.Equal(0.9f, cube.transform.Find("LifeBarEnemy").localScale.x, 3);
		Assert.Equal("HitDamageIndex: 3", Printed("HitDamageIndex"));
		Hit(cube, 4);
		Assert.Equal(27, cube.life, 3);
		Assert.Equal("HitDamageIndex: 3", Printed("HitDamageIndex"));
		// After 1.1 s the damage text is cleared.
		input.Wait(1.1f);
		Assert.Equal("HitDamageIndex: ", Printed("HitDamageIndex"));

		// A lethal hit sets death, plays a clip starting with death, disables the collider, and
		// removes the life bar and the list entry. It also lowers liveEnemy and enemyPower by one
		// and scores 1, and the object is gone within 0.7 s.
		Hit(cube, 100);
		Assert.True(cube.death);
		Assert.StartsWith("death", cube.enemyEffect.GetComponent<tk2dSpriteAnimator>().clip);
		Assert.False(cube.GetComponent<Collider>().enabled);
		Assert.DoesNotContain(cube.lifeBar, Host.FindAll("LifeBarEnemy"));
		Assert.Equal(alive - 1, Game.liveEnemy);
		Assert.Equal(power - 1, Game.enemyPower);
		Assert.DoesNotContain(cube, Game.currentEnemy.Cast<Enemy>());
		Assert.Equal(1, Game.currentScore);
		input.Wait(0.7f);
		Assert.True(cube == null);
	}

	[Fact]
	public void J27_LevelFlow()
	{
		Play("Level2");
		Game.myPlayerScript.resistance2 = 0;
		Transform player = Game.myPlayerTransform;
		Assert.NotNull(player.Find("TankBody2(Clone)"));
		Assert.NotNull(player.Find("Tower2(Clone)"));
		Assert.Same(GameObject.Find("Main Camera"), Game.theMainCamera);
		Assert.Equal(1, Game.wave);
		Assert.Equal(15, Game.maxEnemyPower);
		StoryBoard board = Game.myStoryBoardScript;
		Assert.Equal("StoryText: Exam paper two. Drive with the stick; the turret fires by itself.", Printed("StoryText"));
		Assert.True(board.isOnShow);
		// After 2.5 s the story board sits at x = -5.5, and it is hidden by 4.5 s.
		input.Wait(2.5f);
		Assert.Equal(-5.5f, board.transform.localPosition.x, 1);
		input.Wait(2);
		Assert.False(board.isOnShow);
		// After 26 s more, wave 2 has started, maxEnemyPower has risen from 15 to 20, and the
		// second story is shown.
		input.Wait(26);
		Assert.Equal(2, Game.wave);
		Assert.Equal(20, Game.maxEnemyPower);
		Assert.Equal("StoryText: " + Scenes.Stories[1], Printed("StoryText"));

		Assert.True(input.Tap("PauseButton"));
		Hit(Game.currentEnemy.Cast<Enemy>().First(), 1000);
		input.Wait(5);
		// The shown score is five times currentScore, even with the game paused.
		Assert.Equal("ScoreText: " + Game.currentScore * 5, Printed("ScoreText"));
	}

	[Fact]
	public void J30_GameOver()
	{
		Play("Level1");
		// A scaled score of 150 falls in the band of grades 60 to 70.
		Game.currentScore = 30;
		Hit(Game.myPlayerScript, 1000);
		input.Frame();
		// Substring(7) skips the seven characters of "Grade: ".
		Assert.InRange(int.Parse(Printed("Grade").Substring(7)), 60, 70);
		Assert.Equal("Comment: " + Scenes.Comments[4], Printed("Comment"));
		// The new best score and the unlock of the second level are held both in memory and in
		// PlayerPrefs.
		Assert.Equal(150, Game.highScore[0]);
		Assert.Equal(1, Game.levelUnlocked[1]);
		Assert.Equal(150, PlayerPrefs.GetInt("highScore0"));
		Assert.Equal(1, PlayerPrefs.GetInt("levelUnlocked1"));
		input.Wait(2.2f);
		Assert.True(input.Tap("Exit"));
		input.Wait(1);
		Assert.Equal("OpeningScene", Application.loadedLevelName);
	}

	[Fact]
	public void GameOver_LowGradeKeepsHighScoreAndLocksAndRestartReloads()
	{
		Play("Level1");
		// A stored best of 500 is above this run's score, so it must stay, and the second level
		// stays locked.
		Game.highScore[0] = 500;
		Hit(Game.myPlayerScript, 1000);
		input.Frame();
		Assert.InRange(int.Parse(Printed("Grade").Substring(7)), 1, 10);
		Assert.Equal("Comment: " + Scenes.Comments[0], Printed("Comment"));
		Assert.Equal(500, Game.highScore[0]);
		Assert.Equal(0, Game.levelUnlocked[1]);
		input.Wait(2.2f);
		Assert.True(input.Tap("Restart"));
		input.Wait(1);
		Assert.Equal("Level1", Application.loadedLevelName);
		// Restart reloads the same scene, so its load line appears twice in the log.
		Assert.Equal(2, Host.Log.Count(l => l == "[scene Level1]"));
	}

	[Fact]
	public void SavedSettingsLastIntoTheNextRun()
	{
		// Without the settings file the first run starts from defaults.
		File.Delete("playerprefs.txt");
		Console.SetIn(File.OpenText(Path.Combine(AppContext.BaseDirectory, "play.txt")));
		Program.Main(new string[0]);
		int best = Game.highScore[0];
		Assert.True(best > 0);
		// Fresh resets the in-memory state but keeps the settings file, so the second run can only
		// learn the best score from it.
		Fresh();
		Console.SetIn(new StringReader("tap Button1\nwait 1.5\n"));
		Program.Main(new string[0]);
		// The file is deleted before the asserts, so a failing assert does not leave it behind for
		// other tests.
		File.Delete("playerprefs.txt");
		Assert.EndsWith(" " + best, Printed("LevelScore1"));
		// Papers 3 to 6 keep their covers; paper 2 is open.
		Assert.Equal(4, Host.FindAll("Cover").Count);
	}
}

/// <summary>Vectors equal within a distance.</summary>
public class Near : System.Collections.Generic.IEqualityComparer<Vector3>
{
	readonly float _d;
	public Near(float d) { _d = d; }
	/// <summary>
	/// Comparing squared lengths avoids a square root: for d = 0.2 the vectors match when their
	/// difference has a squared length of at most 0.04.
	/// </summary>
	public bool Equals(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude <= _d * _d; }
	/// <summary>
	/// A constant hash puts every vector in one bucket, so Equals alone decides.
	/// </summary>
	public int GetHashCode(Vector3 v) { return 0; }
}
