/*
 * Each enemy type is run on a Level2 whose spawner is off and whose turret has zero range, so only
 * the placed enemy acts. The tests check its movement, attacks, spawned objects and the player's
 * life. Time advances through input.Wait, input.Frame or WaitFor, which polls a condition frame by
 * frame up to a time limit. Objects are looked up by their "(Clone)" names. The long loops heal
 * the player to 100 every frame so a run never ends in death, and they stop early once every
 * awaited event has been seen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
	/// <summary>
	/// Re-read from Game on each use, so it always refers to the GameManager of the current test.
	/// </summary>
	Player1 Me { get { return Game.myPlayerScript; } }

	[Fact]
	public void J17_Cube()
	{
		// Quiet comes before TurretOff because the turret is found under the player, who exists
		// only once the level is loaded.
		Quiet("Level2");
		TurretOff();
		Cube cube = Place<Cube>(Prefabs.Cube(), 8, 0);
		input.Wait(0.6f);
		// After 0.6 s the cube's local up points within 0.2 of world left, toward the player it
		// was placed to the right of.
		Assert.Equal(new Vector3(-1, 0, 0), Up(cube.transform), new Near(0.2f));
		Assert.True(cube.transform.position.x < 7.5f);
		Assert.Equal(100, Me.life);
		// Within the next 4.5 s the player must lose between 5 and 15 life in steps of 5, that is
		// one to three hits of 5.
		input.Wait(4.5f);
		float lost = 100 - Me.life;
		Assert.InRange(lost, 5, 15);
		Assert.Equal(0, lost % 5);
		Assert.Contains("explode", Host.Played);
	}

	[Fact]
	public void J18_CubeSlippy()
	{
		Quiet("Level2");
		TurretOff();
		// Placed ten units above the player, so within half a second it must be falling faster
		// than 1 unit per second, with its gravity arrow pointing straight down.
		CubeSlippy cube = Place<CubeSlippy>(Prefabs.CubeSlippy(), 0, 10);
		input.Wait(0.5f);
		Assert.True(cube.rigidbody.velocity.y < -1);
		Assert.Equal(new Vector3(0, -1, 0), Up(cube.gravityArrow.transform), new Near(0.05f));
		bool pushed = false;
		// Over 150 frames the cube must be seen at least once within sqrt(2.5), about 1.58 units,
		// of the player while its velocity has a positive component away from the player.
		for (int i = 0; i < 150; i++)
		{
			input.Frame();
			Vector3 away = cube.transform.position - Game.myPlayerTransform.position;
			if (away.sqrMagnitude < 2.5f && Vector3.Dot(cube.rigidbody.velocity, away) > 0) pushed = true;
		}
		Assert.True(pushed);
		float lost = 100 - Me.life;
		// The damage taken must be a whole number of 6-point hits, from one to six.
		Assert.InRange(lost, 6, 36);
		Assert.Equal(0, lost % 6);
	}

	[Fact]
	public void J19_CubeFactory()
	{
		Quiet("Level2");
		TurretOff();
		CubeFactory factory = Place<CubeFactory>(Prefabs.CubeFactory(), 20, 0);
		input.Frame();
		// One frame after placing, the factory is counted in liveBuilding.
		Assert.Equal(1, Game.liveBuilding);
		Transform top = factory.transform.Find("CFrotation");
		input.Wait(2);
		Assert.Equal("CFsparks", top.GetComponent<CFrotation>().CFspark1.GetComponent<tk2dSpriteAnimator>().clip);
		Assert.True(WaitFor(() => factory.transform.Find("CFpower").GetComponent<Renderer>().enabled, 3));
		// The first cube must appear within 2.2 s at (21, 1.5), and the second within 4.1 s more
		// at (18.7, -1).
		Assert.True(WaitFor(() => Host.FindAll("Cube(Clone)").Count == 1, 2.2f));
		Assert.Equal(new Vector3(21, 1.5f, 0), GameObject.Find("Cube(Clone)").transform.position, new Near(0.01f));
		Assert.True(WaitFor(() => Host.FindAll("Cube(Clone)").Count == 2, 4.1f));
		Assert.Equal(new Vector3(18.7f, -1, 0), Host.FindAll("Cube(Clone)")[1].transform.position, new Near(0.01f));
		// By then the rotating top has turned to 180 degrees, within 1 degree.
		Assert.Equal(180, top.eulerAngles.z, 1f);

		// A 10000 hit destroys the factory at once: liveBuilding drops to 0, and one frame later
		// the sparks stop playing.
		Hit(factory, 10000);
		Assert.Equal(0, Game.liveBuilding);
		input.Frame();
		Assert.False(top.GetComponent<CFrotation>().CFspark1.GetComponent<tk2dSpriteAnimator>().playing);
		// Five more seconds pass with still only the two cubes, so a dead factory spawns no more.
		input.Wait(5);
		Assert.Equal(2, Game.currentEnemy.OfType<Cube>().Count());
	}

	[Fact]
	public void J20_ETower()
	{
		Quiet("Level2");
		TurretOff();
		ETower tower = Place<ETower>(Prefabs.ETower(), 5, 0);
		// The tower top must not exist at 2.9 s but must appear within the next 0.2 s.
		input.Wait(2.9f);
		Assert.Null(GameObject.Find("ETowerTop"));
		Assert.True(WaitFor(() => GameObject.Find("ETowerTop") != null, 0.2f));
		float life = Me.life;
		input.Wait(1);
		// 12 at the tower falling to 2 at range 8: at distance 5, 12 - 25/64 * 10 per second.
		Assert.Equal(8.09f, life - Me.life, 0.1f);
		Assert.NotNull(GameObject.Find("ETowerPower(Clone)"));
		// At x = -10 the player is 15 units from the tower at x = 5, beyond the range of 8, so
		// half a second passes with no loss.
		Game.myPlayerTransform.position = new Vector3(-10, 0, 0);
		input.Frame();
		life = Me.life;
		input.Wait(0.5f);
		Assert.Equal(life, Me.life);
		// After 2.1 s more the top is gone again.
		input.Wait(1.6f);
		Assert.Null(GameObject.Find("ETowerTop"));
	}

	[Fact]
	public void J21_MAG()
	{
		Quiet("Level2");
		TurretOff();
		MAG mag = Place<MAG>(Prefabs.MAG(), 0, 10);
		input.Wait(0.5f);
		// Half a second after placing, the MAG is already rotated away from zero.
		Assert.NotEqual(0, mag.transform.eulerAngles.z);
		Assert.True(WaitFor(() => GameObject.Find("AimLine(Clone)") != null, 10));
		Transform line = GameObject.Find("AimLine(Clone)").transform;
		// A y scale over 50 shows that the aim line is stretched far across the field.
		Assert.True(line.localScale.y > 50);
		Assert.True(WaitFor(() => GameObject.Find("MAGpower(Clone)") != null, 1));
		Assert.True(WaitFor(() => GameObject.Find("MagBullet(Clone)") != null, 2));
		Assert.NotNull(GameObject.Find("BoomRound(Clone)"));
		// The first bullet to land costs exactly 15 life.
		Assert.True(WaitFor(() => Me.life < 100, 2));
		Assert.Equal(85, Me.life);

		// Moving the MAG to x = 44.6 must change its playerOffset within a single frame.
		mag.transform.position = new Vector3(44.6f, 0, 0);
		Vector3 offset = mag.playerOffset;
		input.Frame();
		Assert.NotEqual(offset, mag.playerOffset);
	}

	[Fact]
	public void J22_Farrari()
	{
		Quiet("Level2");
		TurretOff();
		Farrari car = Place<Farrari>(Prefabs.Farrari(), 0, 10);
		input.Wait(1);
		// Within a second the car has driven more than 2 units from where it was placed.
		Assert.True(Vector3.Distance(car.transform.position, new Vector3(0, 10, 0)) > 2);
		// The gun tower appears within 6 s, then the power effect and a ball whose up is within 10
		// degrees of the line to the player; by then the gun tower is gone.
		Assert.True(WaitFor(() => GameObject.Find("GunTower") != null, 6));
		Assert.True(WaitFor(() => GameObject.Find("ElectPower(Clone)") != null, 0.5f));
		Assert.True(WaitFor(() => GameObject.Find("BulletBall(Clone)") != null, 1.5f));
		Transform ball = GameObject.Find("BulletBall(Clone)").transform;
		Vector3 aim = Game.myPlayerTransform.position - ball.position;
		Assert.True(Vector3.Angle(Up(ball), aim) < 10);
		Assert.Null(GameObject.Find("GunTower"));

		// At x = 44.7 the speed reads 3 after one frame and there is no Tail1; after 2.1 s the
		// speed reads 6.
		car.transform.position = new Vector3(44.7f, 0, 0);
		input.Frame();
		Assert.Equal(3, car.speed);
		Assert.Null(GameObject.Find("Tail1"));
		input.Wait(2.1f);
		Assert.Equal(6, car.speed);
	}

	[Fact]
	public void Farrari_ContactHurtsEveryMeleeRate()
	{
		Quiet("Level2");
		TurretOff();
		// The car is placed half a unit from the player with speed 0, so it stays in contact until
		// the test moves it.
		Farrari car = Place<Farrari>(Prefabs.Farrari(), 0, 0.5f);
		car.speed = 0;
		input.Wait(0.2f);
		Assert.Equal(100 - 8, Me.life);
		// Leaving and coming back within 0.4 s of the first hit costs nothing more.
		car.transform.position = new Vector3(0, 5, 0);
		input.Wait(0.2f);
		car.transform.position = new Vector3(0, 0.5f, 0);
		input.Wait(0.2f);
		Assert.Equal(100 - 8, Me.life);
		// After a second away, about 1.3 s after the first hit, the next contact costs another 8.
		car.transform.position = new Vector3(0, 5, 0);
		input.Wait(1);
		car.transform.position = new Vector3(0, 0.5f, 0);
		input.Wait(0.1f);
		Assert.Equal(100 - 16, Me.life);
	}

	[Fact]
	public void J23_MrRocket()
	{
		Quiet("Level2");
		TurretOff();
		MrRocket rocket = Place<MrRocket>(Prefabs.MrRocket().transform, 0, 10);
		Assert.Empty(Host.FindAll("EnemyRocket(Clone)"));
		int most = 0;
		bool tower = false;
		// Runs for up to 30 * 40 frames, forty seconds at 30 frames per second, or until six
		// rockets have been alive at once and an ETower has appeared.
		for (int i = 0; i < 30 * 40 && !(most == 6 && tower); i++)
		{
			input.Frame();
			// Keeps the largest number of rockets seen alive at the same time, so the assertion
			// checks a peak rather than a total.
			most = System.Math.Max(most, Host.FindAll("EnemyRocket(Clone)").Count);
			tower |= GameObject.Find("ETower(Clone)") != null;
			Me.Heal(100);
		}
		Assert.Equal(6, most);
		Assert.True(tower);
		// The rocket plus at least one enemy it launched must still be counted live.
		Assert.True(Game.liveEnemy >= 2);
	}

	[Fact]
	public void MrRocket_MoveTargetStaysNearThePlayer()
	{
		Quiet("Level2");
		TurretOff();
		MrRocket rocket = Place<MrRocket>(Prefabs.MrRocket().transform, 0, 10);
		rocket.switchTargetTime = 0;
		// The move target's offset is private, so it is read through reflection on each frame.
		System.Reflection.FieldInfo offset = typeof(MrRocket).GetField("playerOffsetOfMoveTarget", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		for (int i = 0; i < 200; i++)
		{
			input.Frame();
			Me.Heal(100);
			// For 200 frames the offset's x must stay within 17 units either side of the player.
			Assert.InRange(((Vector3)offset.GetValue(rocket)).x, -17, 17);
		}
	}

	[Fact]
	public void EveryEnemy_DiesOnce()
	{
		Quiet("Level2");
		TurretOff();
		// Prefabs that return a GameObject are passed by their transform, because Place takes a
		// Component.
		Component[] kinds = { Prefabs.Cube(), Prefabs.CubeSlippy(), Prefabs.MAG(), Prefabs.CubeFactory(), Prefabs.Farrari(), Prefabs.ETower(),
			Prefabs.MrRocket().transform, Prefabs.MsHog().transform, Prefabs.MsHua().transform };
		foreach (Component kind in kinds)
		{
			// Every kind is placed at the same point; each must carry a component that derives
			// from Enemy.
			Enemy enemy = Place<Enemy>(kind, 0, 10);
			// One frame lets the new enemy register before liveEnemy is read.
			input.Frame();
			int live = Game.liveEnemy;
			// The first hit kills it and the snapshot is taken afterwards, so the second hit must
			// change neither score nor enemyPower, and liveEnemy must have dropped by exactly one.
			Hit(enemy, 100000);
			float score = Game.currentScore;
			float power = Game.enemyPower;
			Hit(enemy, 100000);
			Assert.Equal(live - 1, Game.liveEnemy);
			Assert.Equal(score, Game.currentScore);
			Assert.Equal(power, Game.enemyPower);
		}
	}

	[Fact]
	public void J24_MsHog()
	{
		Quiet("Level2");
		TurretOff();
		MsHog hog = Place<MsHog>(Prefabs.MsHog().transform, 0, 10);
		int hogs = 0;
		bool chargeHit = false;
		// Runs for up to sixty seconds of frames, until five hogs have been alive together and a
		// charge hit has been seen.
		for (int i = 0; i < 30 * 60 && !(hogs == 5 && chargeHit); i++)
		{
			float life = Me.life;
			input.Frame();
			hogs = System.Math.Max(hogs, Host.FindAll("Hog(Clone)").Count);
			// A charge hit is a frame that costs exactly 15 while a Boom exists; each such frame
			// overwrites the flag.
			if (life - Me.life == 15) chargeHit = GameObject.Find("Boom(Clone)") != null;
			Me.Heal(100);
		}
		Assert.Equal(5, hogs);
		Assert.True(chargeHit);
	}

	[Fact]
	public void MsHog_HogBurstsOnContactAndMeleeHurtsAFifth()
	{
		Quiet("Level2");
		TurretOff();
		// A lone hog taken from the boss prefab's hog field is spawned three units to the player's
		// left.
		GameObject hog = (GameObject)Object.Instantiate(Prefabs.MsHog().GetComponent<MsHog>().hog, new Vector3(-3, 0, 0), Quaternion.identity);
		input.Wait(0.5f);
		// Unity's overloaded == reports the destroyed hog as null; it burst within half a second,
		// cost 5 and left a Boom.
		Assert.True(hog == null);
		Assert.Equal(95, Me.life);
		Assert.NotNull(GameObject.Find("Boom(Clone)"));

		MsHog boss = Place<MsHog>(Prefabs.MsHog().transform, 0, 5);
		// With its speed zeroed the boss stays put, until it is moved onto the player after 2.1 s
		// and one frame of contact leaves 92 life.
		boss.speed = 0;
		input.Wait(2.1f);
		boss.transform.position = new Vector3(0, 0.5f, 0);
		input.Frame();
		Assert.Equal(92, Me.life);
	}

	[Fact]
	public void J25_MsHua()
	{
		Quiet("Level2");
		TurretOff();
		MsHua hua = Place<MsHua>(Prefabs.MsHua().transform, 0, 10);
		input.Wait(3);
		// After three seconds MsHua hovers more than one unit above the player.
		Assert.True(hua.transform.position.y > Game.myPlayerTransform.position.y + 1);
		bool woozy = false, star = false, burnt = false;
		for (int i = 0; i < 30 * 120 && !(woozy && star && burnt); i++)
		{
			// Whichever thrown object is found first, in this order, gets the player moved under
			// its x, so it lands on the player.
			GameObject thrown = GameObject.Find("Flask(Clone)") ?? GameObject.Find("FlaskTangle(Clone)") ?? GameObject.Find("AchoLamp(Clone)") ?? GameObject.Find("Flame(Clone)");
			if (thrown != null) Game.myPlayerTransform.position = new Vector3(thrown.transform.position.x, Game.myPlayerTransform.position.y, 0);
			float life = Me.life;
			input.Frame();
			woozy |= GameObject.Find("WoozyEffect(Clone)") != null;
			star |= Game.myPlayerTransform.Find("SpeedStar(Clone)") != null;
			// Burning counts only a frame that costs life while a Flame exists.
			burnt |= Me.life < life && GameObject.Find("Flame(Clone)") != null;
			Me.Heal(100);
		}
		Assert.True(woozy);
		Assert.True(star);
		Assert.True(burnt);
	}
}
