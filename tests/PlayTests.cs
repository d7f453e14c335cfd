/*
 * Plays scripted scenes in the Level2 and Level5 scenes and checks what the game does over
 * simulated time. Each test loads a level through Quiet or Play, moves the clock with input.Wait
 * or input.Frame, steers with input.Stick, and reads state back through Game, Host, Find and
 * Printed. Vectors are compared with a Near tolerance, because frame-stepped motion lands only
 * close to exact values. Some tests reach into public fields, such as speeds, caps and timers, to
 * isolate one behaviour.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	[Fact]
	public void J10_Driving()
	{
		Quiet("Level2");
		Transform tank = Game.myPlayerTransform;
		input.Wait(0.5f);
		Assert.Equal(Vector3.zero, tank.position, new Near(0.001f));
		Assert.Empty(Host.FindAll("Tail1"));

		input.Stick(1, 0);
		input.Wait(0.2f);
		// A stick pointing along +x turns the tank gradually, so 0.2 s in, its z angle is still
		// partway between 270 and 330 degrees.
		Assert.InRange(tank.eulerAngles.z, 271, 330);
		input.Wait(0.8f);
		Assert.Equal(new Vector3(1, 0, 0), Up(tank), new Near(0.01f));
		Assert.Equal(new Vector3(1, 0, 0), Up(GameObject.Find("DirectionIndex").transform), new Near(0.01f));
		Assert.NotEmpty(Host.FindAll("Tail1"));
		float x = tank.position.x;
		input.Wait(1);
		// Once it faces +x, one second of travel moves it 5 units.
		Assert.Equal(x + 5, tank.position.x, 0.1f);

		// A stick more than 120 degrees behind backs the tank up.
		input.Stick(-1, 0.2f);
		input.Wait(1);
		// Measured from x before the last 1 s run, so the tank sits near x+5 and backs up about
		// 2.5 to 3.1 units without turning around.
		Assert.InRange(tank.position.x, x + 1.9f, x + 2.5f);
		Assert.Equal(new Vector3(1, 0, 0), Up(tank), new Near(0.25f));
		Assert.Empty(Host.FindAll("Tail1"));

		// Walls stand at 45, yet driving right from 39.5 stops at exactly 40, and the tank stays
		// there after the stick is released.
		tank.position = new Vector3(39.5f, 0, 0);
		input.Stick(1, 0);
		input.Wait(1);
		Assert.Equal(40, tank.position.x, 0.001f);
		input.Stick(0, 0);
		input.Wait(0.5f);
		Assert.Equal(new Vector3(40, 0, 0), tank.position, new Near(0.05f));
	}

	[Fact]
	public void J11_Camera()
	{
		Quiet("Level2");
		Transform cam = Game.theMainCamera.transform;
		CameraMovement mover = Game.theCameraScript;
		Game.myPlayerTransform.position = new Vector3(38, 25, 0);
		input.Wait(3);
		// The player at (38, 25) leaves the camera at (30, 20), so the camera follows only within
		// a smaller box; z stays at -10.
		Assert.Equal(new Vector3(30, 20, -10), cam.position, new Near(0.05f));
		Game.myPlayerTransform.position = new Vector3(5, -3, 0);
		input.Wait(3);
		Assert.Equal(new Vector3(5, -3, -10), cam.position, new Near(0.05f));

		mover.CameraShake(0.6f, 2);
		input.Frame();
		Assert.True(Vector3.Distance(new Vector3(5, -3, -10), cam.position) > 0.05f);
		input.Wait(1.5f);
		Assert.Equal(new Vector3(5, -3, -10), cam.position, new Near(0.05f));

		// Even with cameraSpeed zeroed, CameraMoveTo still arrives within about 2.1 s, passing x 6
		// to 9 after one second.
		mover.cameraSpeed = 0;
		mover.CameraMoveTo(new Vector3(10, 10, 0));
		input.Wait(1);
		Assert.InRange(cam.position.x, 6, 9);
		input.Wait(1.1f);
		Assert.Equal(new Vector3(10, 10, -10), cam.position, new Near(0.01f));
	}

	[Fact]
	public void J12_ArenaWalls()
	{
		Quiet("Level2");
		Vector3[] directions = { new Vector3(1, 0, 0), new Vector3(-1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, -1, 0) };
		float[] distances = { 45, 45, 30, 30 };
		for (int i = 0; i < 4; i++)
		{
			RaycastHit hit;
			// Mask 1 << 13 limits the ray to layer 13, where the four walls must sit at 45 units
			// along x and 30 along y from the origin.
			Assert.True(Physics.Raycast(new Vector3(0, 0, 0), directions[i], out hit, 100, 1 << 13));
			Assert.Equal(distances[i], hit.distance, 0.01f);
			Assert.True(hit.transform.CompareTag("Walls"));
			Assert.Equal("Created Boundaries", hit.transform.parent.name);
		}
	}

	[Fact]
	public void ArenaWalls_StopShots()
	{
		Quiet("Level2");
		// Spawned at y 28, two units short of the top wall.
		Bullets shot = Place<Bullets>(Prefabs.PlayerBullet(), 0, 28);
		input.Wait(0.2f);
		// Unity overloads == so a destroyed object equals null, which Assert.Null's reference
		// check would not see.
		Assert.True(shot == null);
		Assert.NotNull(GameObject.Find("Boom(Clone)"));
	}

	[Fact]
	public void J13_Turret()
	{
		Quiet("Level2");
		Towers tower = Game.myPlayerTransform.Find("Tower2(Clone)").GetComponent<Towers>();
		Cube far = Place<Cube>(Prefabs.Cube(), 0, 20);
		far.speed = 0;
		input.Wait(2.5f);
		Transform pointer = GameObject.Find("Pointer").transform;
		Assert.Equal(new Vector3(0, 1, 0), Up(pointer), new Near(0.05f));

		Cube near = Place<Cube>(Prefabs.Cube(), 8, 0);
		near.speed = 0;
		input.Wait(0.6f);
		// With a cube within reach, the pointer toward the far cube disappears.
		Assert.Null(GameObject.Find("Pointer"));
		Assert.Equal(new Vector3(1, 0, 0), Up(tower.transform), new Near(0.05f));
		Assert.True(tower.fireRight.plays >= 1 && tower.fireLeft.plays >= 1);
		Assert.Contains("cannon", Host.Played);
		input.Wait(2);
		Assert.True(near.death);
		Assert.Equal(1, Game.currentScore);
	}

	[Fact]
	public void Turret_SplashReachesOnlyTargetsInRadiusAndDirectHitsTheBody()
	{
		Quiet("Level2");
		Towers tower = Game.myPlayerTransform.Find("Tower2(Clone)").GetComponent<Towers>();
		// A bulRid of 3 makes the cube 2.5 units away take damage while the one 5 units away keeps
		// all 1000 life.
		tower.bulRid = 3;
		Cube hit = Place<Cube>(Prefabs.Cube(), 8, 0), beside = Place<Cube>(Prefabs.Cube(), 8, 2.5f), away = Place<Cube>(Prefabs.Cube(), 8, -5);
		foreach (Cube c in new[] { hit, beside, away }) { c.speed = 0; c.life = 1000; }
		input.Wait(2);
		Assert.True(hit.life < 1000);
		Assert.True(beside.life < 1000);
		Assert.Equal(1000, away.life);

		// The half-second wait lets a shot already in flight land before the baseline is read.
		tower.bulRid = 0;
		input.Wait(0.5f);
		float before = hit.life, nearby = beside.life;
		input.Wait(1.5f);
		Assert.True(hit.life < before);
		Assert.Equal(nearby, beside.life);
		// With splash off, only the direct target loses life, and it is pushed past x 8.
		Assert.True(hit.transform.position.x > 8);
	}

	[Fact]
	public void J15_RandomSpawning()
	{
		Play("Level5");
		SpawnPoint[] slots = Host.FindAll("SpawnPoint").Select(g => g.GetComponent<SpawnPoint>()).ToArray();
		// Exactly one slot holds a group at the start.
		Assert.Equal(1, slots.Count(s => !s.isEmpty));
		input.Frame();
		Assert.InRange(Game.liveEnemy, 1, 8);
		input.Wait(1);
		// Enemies stop arriving once enemyPower reaches the cap.
		Assert.True(Game.enemyPower >= Game.maxEnemyPower);
		int alive = Game.liveEnemy;
		input.Wait(0.5f);
		Assert.Equal(alive, Game.liveEnemy);
		Assert.All(Game.currentEnemy.Cast<Enemy>(), e => Assert.IsType<Cube>(e));

		// With the cap lifted, each slot sends one group and then waits out its 3 s.
		Find<LevelManager>("LevelManager").maxLvlPower = Game.maxEnemyPower = 1000;
		Find<LevelManager>("LevelManager").powerIncreaseSpeed = 0;
		input.Wait(2);
		Assert.All(slots, s => Assert.False(s.isEmpty));
		Assert.InRange(Game.liveEnemy, 7, 56);
	}

	[Fact]
	public void RandomSpawning_NoSecondFactoryWhileOneStands()
	{
		Play("Level2");
		Find<LevelManager>("LevelManager").maxLvlPower = Game.maxEnemyPower = 1000;
		// Twelve seconds with the cap lifted still yields a single factory.
		input.Wait(12);
		Assert.Single(Game.currentEnemy.OfType<CubeFactory>());
		Assert.Contains(Game.currentEnemy.Cast<Enemy>(), e => e is Farrari);
	}

	[Fact]
	public void J28_SupplyBox()
	{
		Quiet("Level2");
		GameObject cover = Kit.Obj("Cover");
		// A 100 by 100 cover over the arena keeps the supply box from appearing for 40.2 s; it
		// shows up within 0.1 s of the cover going.
		Kit.Box(cover, 100, 100, 1);
		input.Wait(40.2f);
		Assert.Null(GameObject.Find("CatBox(Clone)"));
		Object.Destroy(cover);
		input.Wait(0.1f);
		GameObject box = GameObject.Find("CatBox(Clone)");
		Assert.InRange(box.transform.position.x, -42, 42);
		Assert.InRange(box.transform.position.y, -28, 28);
		// A new box's collider starts disabled and turns on within half a second.
		Assert.False(box.GetComponent<Collider>().enabled);
		input.Wait(0.5f);
		Assert.True(box.GetComponent<Collider>().enabled);

		Hit(Game.myPlayerScript, 90);
		Game.myPlayerTransform.position = box.transform.position;
		input.Wait(0.2f);
		// The note reads "+N", and N is the heal; life goes from 10 to 10 + N.
		int heal = int.Parse(Printed("NoteText").Substring("NoteText: +".Length));
		Assert.InRange(heal, 6, 60);
		Assert.Equal(10 + heal, Game.myPlayerScript.life, 0.01f);
		input.Wait(2);
		Assert.True(box == null);
		// The next box comes 27 to 28 s after the previous one is taken.
		input.Wait(27);
		Assert.Null(GameObject.Find("CatBox(Clone)"));
		input.Wait(1);
		Assert.NotNull(GameObject.Find("CatBox(Clone)"));
	}

	[Fact]
	public void J29_PlayerDamageAndLifeBar()
	{
		Quiet("Level2");
		Player1 p = Game.myPlayerScript;
		Animation flash = Find<Animation>("DamageIndexL");
		// Works out to (73.92 - 48 + 32) / 960, about 0.0603.
		Assert.Equal(((0.077f * 960) - 48 + 32) / 960, flash.transform.localPosition.x, 0.001f);
		p.armor = 2;
		p.resistance = 0.5f;
		p.resistance2 = 0.5f;
		Hit(p, 10);
		// With armor 2 and both resistances at 0.5, a hit of 10 costs 2 life, a hit of 5 costs
		// 0.75 and a hit of 1 costs nothing; only the first hit plays the flash.
		Assert.Equal(98, p.life, 0.001f);
		Assert.Equal(1, flash.plays);
		Hit(p, 5);
		Assert.Equal(97.25f, p.life, 0.001f);
		Assert.Equal(1, flash.plays);
		Hit(p, 1);
		Assert.Equal(97.25f, p.life, 0.001f);
		input.Wait(1);
		Assert.Equal(0.9725f, Find<LifeBar>("LifeBar").transform.localScale.x, 0.002f);
		p.Heal(50);
		// Healing 50 from 97.25 stops at 100.
		Assert.Equal(100, p.life);

		Hit(p, 1000);
		Assert.Equal(-0.1f, p.life, 0.001f);
		Assert.False(p.canControl || p.reallyCanControl);
		tk2dSpriteAnimator effect = p.playerEffect.GetComponent<tk2dSpriteAnimator>();
		Assert.StartsWith("death", effect.clip);
		// Clearing the clip shows that a hit after death starts no new animation.
		effect.clip = "";
		Hit(p, 10);
		Assert.Equal("", effect.clip);
		input.Wait(1);
		Assert.Equal(0, Find<LifeBar>("LifeBar").transform.localScale.x, 0.01f);
	}

	[Fact]
	public void J26_Visitors()
	{
		Quiet("Level2");
		LevelManager lm = Find<LevelManager>("LevelManager");
		lm.representIndex = 0;
		// Pushing box generation out to 1000 s keeps supply boxes out of the 250 s run.
		lm.catBoxGenerationTime = 1000;
		// The first visitor arrives between 124.5 and 125.1 s.
		input.Wait(124.5f);
		Assert.Null(GameObject.Find("MrRocket(Clone)"));
		input.Wait(0.6f);
		MrRocket rocket = Find<MrRocket>("MrRocket(Clone)");
		Assert.Equal("StoryText: " + lm.representDialog1[0], Printed("StoryText"));
		Assert.Equal(1, Game.numberOfRepresentives);
		Assert.Equal(0, Game.levelUnlocked[5]);
		input.Wait(5);
		Hit(rocket, 10000);
		// Killing it unlocks level index 5 and prints the second dialog line; another visitor
		// follows 125 s later.
		Assert.Equal(1, Game.levelUnlocked[5]);
		Assert.Equal(0, Game.numberOfRepresentives);
		Assert.Equal("StoryText: " + lm.representDialog2[0], Printed("StoryText"));
		input.Wait(125);
		Assert.Equal(1, Game.numberOfRepresentives);
	}
}
