/*
 * Drives each ability and the ability and pause buttons through the running game. Every test first
 * calls Armed, which saves a four-slot loadout under "currentAbility" and loads a quiet Level2.
 * The test then presses buttons with simulated touches and advances game time with input.Wait or
 * input.Frame. Checks cover positions, life values, sprite names, printed text and the clip names
 * that AudioSource.PlayOneShot records in Host.Played. A -1 slot holds no ability, and PopMusic in
 * a second slot clears the first slot's cooldown, so several tests fire slot 1 and then slot 0
 * again to show that a second use does not stack.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AbilityTests : GameTest
{
	Player1 Me { get { return Game.myPlayerScript; } }
	/// <summary>
	/// Each read finds the tower again by its child name under the player, so it always follows the
	/// tower of the scene now loaded.
	/// </summary>
	Towers Tower { get { return Game.myPlayerTransform.Find("Tower2(Clone)").GetComponent<Towers>(); } }

	/// <summary>A quiet Level2 with this loadout saved by the ability screen.</summary>
	void Armed(params int[] loadout)
	{
		// The loadout must be saved before the level loads, because the buttons take their
		// abilities from it while the scene starts.
		Game.SaveArray("currentAbility", loadout);
		Quiet("Level2");
	}

	/// <summary>Press and release on the slot's button, then the frame in which the ability starts.</summary>
	void Fire(int slot)
	{
		// Tap is given slot + 1, so slot 0 is tapped as 1. Tap reports true even on a button that
		// is cooling down (see J31), so the assertion only shows that the touch landed.
		Assert.True(input.Tap("AbilityButton", slot + 1));
		input.Frame();
	}

	/// <summary>
	/// Relies on FindAll listing the buttons in slot order; J31 checks this by finding ability4 at
	/// index 0 and a disabled collider at index 2.
	/// </summary>
	AbilityButton Button(int slot) { return Host.FindAll("AbilityButton")[slot].GetComponent<AbilityButton>(); }

	Cube Target(float x, float y)
	{
		// Speed 0 keeps the cube where it is placed, and life 1000 makes any damage readable as
		// 1000 minus life.
		Cube c = Place<Cube>(Prefabs.Cube(), x, y);
		c.speed = 0;
		c.life = 1000;
		return c;
	}

	[Fact]
	public void J31_AbilityButtons()
	{
		Armed(Abilities.ColdJoke, Abilities.PopMusic, -1, -1);
		AbilityButton joke = Button(0);
		Assert.Equal("ability4", joke.abilityBody.GetComponent<tk2dSprite>().spriteName);
		Assert.False(Button(2).GetComponent<Collider>().enabled);

		Vector2 at = Host.ToScreen(joke.transform.position);
		input.Frame(Finger(TouchPhase.Began, at));
		// While the finger is held down, the button shrinks to 0.75 of its size.
		input.Wait(0.3f);
		Assert.Equal(0.75f, joke.transform.localScale.x, 0.01f);
		// Letting go 300 pixels left of the button restores its size and spawns no ColdJoke, so a
		// release off the button cancels the press.
		input.Frame(Finger(TouchPhase.Ended, new Vector2(at.x - 300, at.y)));
		input.Wait(0.3f);
		Assert.Equal(1, joke.transform.localScale.x, 0.01f);
		Assert.Null(GameObject.Find("ColdJoke(Clone)"));

		Fire(0);
		Assert.NotNull(GameObject.Find("ColdJoke(Clone)"));
		Assert.True(joke.isCoolingDown);
		Assert.False(joke.GetComponent<Collider>().enabled);
		Assert.Equal("abilityBoxEmpty2", joke.boundary.GetComponent<tk2dSprite>().spriteName);
		input.Wait(2.5f);
		Assert.Equal(130, joke.coolDownEffect.localScale.z, 2f);
		Assert.True(input.Tap("AbilityButton", 1));
		input.Wait(0.2f);
		Assert.Null(GameObject.Find("ColdJoke(Clone)"));
		Assert.Equal(1, joke.transform.localScale.x, 0.01f);
		// The cooldown is still running 2.5 + 0.2 = 2.7 s after firing and is over by 2.7 + 2.6 =
		// 5.3 s.
		input.Wait(2.6f);
		Assert.False(joke.isCoolingDown);
		Assert.True(joke.GetComponent<Collider>().enabled);
		Assert.Equal(0, joke.coolDownEffect.localScale.z);
	}

	[Fact]
	public void AbilityButtons_RefreshDrainsTheOthersCooldowns()
	{
		Armed(Abilities.Note, Abilities.PopMusic, -1, -1);
		Fire(0);
		input.Wait(1);
		Assert.True(Button(0).isCoolingDown);
		Fire(1);
		Assert.NotNull(GameObject.Find("PopMusic(Clone)"));
		input.Wait(0.2f);
		// Within 0.2 s of PopMusic starting, Note's button is free again, while PopMusic's own
		// button still cools down.
		Assert.False(Button(0).isCoolingDown);
		Assert.True(Button(1).isCoolingDown);
	}

	[Fact]
	public void AbilityButtons_PressReleasedOnAnotherButtonIsLetGo()
	{
		Armed(Abilities.ColdJoke, -1, -1, -1);
		AbilityButton joke = Button(0);
		input.Frame(Finger(TouchPhase.Began, Host.ToScreen(joke.transform.position)));
		// The press begins on the ability button and ends on the pause button, so neither button's
		// action runs and the ability button returns to full size.
		input.Frame(Finger(TouchPhase.Ended, Host.ToScreen(GameObject.Find("PauseButton").transform.position)));
		input.Wait(0.3f);
		Assert.Equal(1, joke.transform.localScale.x, 0.01f);
		Assert.True(input.Tap("PauseButton"));
		Assert.Equal(0, Time.timeScale);
		// While paused, the tap on the ability button is only checked to land; Continue must still
		// bring timeScale back to 1.
		Assert.True(input.Tap("AbilityButton"));
		Assert.True(input.Tap("ContinueButton"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void J32_PauseMenu()
	{
		Armed(0, 5, -1, -1);
		Assert.Null(GameObject.Find("ContinueButton"));
		Assert.True(input.Tap("PauseButton"));
		Assert.Equal(0, Time.timeScale);
		Assert.False(Me.canControl || Me.reallyCanControl);
		Assert.Null(GameObject.Find("PauseButton"));
		// With timeScale at 0, a one-second wait must leave game time unchanged.
		float time = Host.GameTime;
		input.Wait(1);
		Assert.Equal(time, Host.GameTime);
		Assert.True(input.Tap("SoundSwitch"));
		Assert.False(Game.soundSwitch);
		Assert.NotNull(GameObject.Find("SoundCross"));
		Assert.True(input.Tap("ContinueButton"));
		Assert.Equal(1, Time.timeScale);
		Assert.True(Me.canControl && Me.reallyCanControl);
		Assert.Null(GameObject.Find("ContinueButton"));
		Assert.True(input.Tap("PauseButton"));
		Assert.True(input.Tap("ReturnButton"));
		Assert.Equal("LevelSelection", Application.loadedLevelName);
		// Leaving through Return must reset timeScale, or the next scene would start frozen.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void PauseMenu_RestartReloadsTheLevel()
	{
		Armed(0, 5, -1, -1);
		Assert.True(input.Tap("PauseButton"));
		Assert.True(input.Tap("Restart"));
		Assert.Equal("Level2", Application.loadedLevelName);
		// Once for Armed's load and once for the restart, which proves the scene was loaded again
		// and not just resumed.
		Assert.Equal(2, Host.Log.Count(l => l == "[scene Level2]"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void J33_Atomic()
	{
		Armed(Abilities.Atomic, -1, -1, -1);
		TurretOff();
		// The cube at (2,0) is inside the blast and the one at (0,12) is outside it, which bounds
		// the blast radius between 2 and 12.
		Cube near = Target(2, 0), far = Target(0, 12);
		Fire(0);
		Transform bomb = GameObject.Find("Atomic(Clone)").transform;
		Assert.InRange(bomb.position.y, 14, 15);
		Assert.True(WaitFor(() => bomb == null, 1));
		Assert.NotNull(GameObject.Find("NukeCover(Clone)"));
		Assert.NotNull(GameObject.Find("NukeBoom(Clone)"));
		Assert.Contains("atomic", Host.Played);
		// The nuke must deal between 30 and 120 damage to the near cube.
		Assert.InRange(1000 - near.life, 30, 120);
		Assert.Equal(1000, far.life);
		input.Frame();
		// One frame after the blast, the camera is moved off (0,0,-10).
		Assert.True(Vector3.Distance(Game.theMainCamera.transform.position, new Vector3(0, 0, -10)) > 0.01f);
	}

	[Fact]
	public void J34_Avogadro()
	{
		Armed(Abilities.Avogadro, -1, -1, -1);
		input.Wait(2.5f);
		Fire(0);
		Transform blast = GameObject.Find("AvogadroBlast").transform;
		Assert.Equal(Tower.transform.eulerAngles.z, GameObject.Find("Avogadro(Clone)").transform.eulerAngles.z, 0.5f);
		input.Wait(0.5f);
		Vector3 travelled = blast.position - Game.myPlayerTransform.position;
		// A travel of about 8 units in 0.5 s is a blast speed near 16 units a second along the
		// tower's up direction.
		Assert.Equal(Up(Tower.transform) * 8, travelled, new Near(1));
		Assert.Contains("avogadro", Host.Played);
		input.Wait(1.6f);
		// After 0.5 + 1.6 = 2.1 s, the blast object is destroyed.
		Assert.True(blast == null);
	}

	[Fact]
	public void J35_AreaDamage()
	{
		Armed(Abilities.AreaDamage, Abilities.PopMusic, -1, -1);
		Fire(0);
		Assert.Equal(new[] { 4.5f, 400, 1.6f }, new[] { Tower.bulRid, Tower.bulPow, Tower.bomScale });
		Assert.NotNull(Game.myPlayerTransform.Find("AreaDamageEffect(Clone)"));
		Fire(1);
		input.Wait(0.5f);
		Fire(0);
		input.Frame();
		// Firing again during the buff adds no second effect and leaves the raised value at 4.5.
		Assert.Single(Host.FindAll("AreaDamageEffect(Clone)"));
		Assert.Equal(4.5f, Tower.bulRid);
		input.Wait(10);
		Assert.Equal(new[] { 1f, 10, 0.8f }, new[] { Tower.bulRid, Tower.bulPow, Tower.bomScale });
	}

	[Fact]
	public void J36_DamageBuff()
	{
		// The multiplier table is private, so it is read by reflection; renaming the field breaks
		// this lookup.
		FieldInfo table = typeof(Towers).GetField("_damageMutipler", BindingFlags.NonPublic | BindingFlags.Instance);
		Armed(Abilities.DamageBuff, Abilities.PopMusic, -1, -1);
		Fire(0);
		Assert.Equal(new float[] { 1, 1, 2, 2, 2, 3, 3, 3, 4, 5 }, (float[])table.GetValue(Tower));
		Fire(1);
		input.Wait(0.5f);
		Fire(0);
		input.Frame();
		// The last entry stays 5 after a second use, so the buff replaces the table and does not
		// multiply it again.
		Assert.Equal(5, ((float[])table.GetValue(Tower))[9]);
		input.Wait(10);
		Assert.Equal(new float[] { 1, 1, 1, 1, 1, 1, 1, 2, 2, 3 }, (float[])table.GetValue(Tower));
	}

	[Fact]
	public void Turret_DrawsTheTenthDamageMultiplier()
	{
		Armed(-1, -1, -1, -1);
		Cube target = Target(8, 0);
		// Every entry but the tenth is zero, so the target can only lose life if the turret uses
		// index 9.
		Tower.SetDamageMutipler(new float[] { 0, 0, 0, 0, 0, 0, 0, 0, 0, 100 });
		input.Wait(10);
		Assert.True(target.life < 1000);
	}

	[Fact]
	public void J37_Dice()
	{
		Armed(Abilities.Dice, -1, -1, -1);
		TurretOff();
		Fire(0);
		input.Frame();
		// With no enemy on the field, Dice spawns nothing.
		Assert.True(GameObject.Find("Dice(Clone)") == null);

		Cube cube = Target(5, 5);
		// The 10 s wait lets the first use's cooldown run out before the second press.
		input.Wait(10);
		Fire(0);
		input.Frame();
		Assert.Same(cube.transform, GameObject.Find("Dice(Clone)").transform.parent);
		Assert.Equal(1000, cube.life);
		input.Wait(1);
		// The dice deals 80 damage within a second, then nothing more, and is gone within 3 s.
		Assert.Equal(920, cube.life);
		input.Wait(2);
		Assert.Equal(920, cube.life);
		Assert.Null(GameObject.Find("Dice(Clone)"));
	}

	[Fact]
	public void J38_FriendsGang()
	{
		Armed(Abilities.FriendsGang, -1, -1, -1);
		TurretOff();
		input.Wait(4.5f);
		Cube cube = Target(6, 6);
		Fire(0);
		// Substring(11) drops the "StoryText: " prefix that the text mesh prints before its text
		// (9 letters plus colon and space).
		Assert.Contains(Printed("StoryText").Substring(11), GameObject.Find("FriendsGang(Clone)").GetComponent<FriendsGang>().speach);
		Assert.True(WaitFor(() => GameObject.Find("ThreeBullets(Clone)") != null, 4));
		// The three bullets appear within 4 s, and the cube is hit within a further 2 s.
		Assert.True(WaitFor(() => cube.life < 1000, 2));
		input.Wait(10);
		Assert.Contains(Printed("StoryText").Substring(11), GameObject.Find("FriendsGang(Clone)").GetComponent<FriendsGang>().speach2);
		input.Wait(5);
		Assert.Null(GameObject.Find("FriendsGang(Clone)"));
	}

	[Fact]
	public void J39_GuardGuild()
	{
		Armed(Abilities.GuardGuild, -1, -1, -1);
		Hit(Me, 50);
		Fire(0);
		Transform guard = GameObject.Find("GuardGuild(Clone)").transform;
		// The guard appears between y 11 and 12.5 and has descended to between y 2 and 4 two
		// seconds later.
		Assert.InRange(guard.position.y, 11, 12.5f);
		input.Wait(2);
		Assert.InRange(guard.position.y, 2, 4);
		Assert.True(WaitFor(() => Me.life > 50, 3));
		Assert.Equal(55, Me.life);
		Assert.Equal("NoteText: +5", Printed("NoteText"));
		input.Wait(10);
		Assert.True(guard == null);
		Assert.Equal(60, Me.life);
	}

	[Fact]
	public void J40_HaloOfPlayer()
	{
		Armed(Abilities.Halo, Abilities.PopMusic, -1, -1);
		TurretOff();
		// A cube at distance 2 takes about 15 damage a second, while one at 6 takes none.
		Cube inside = Target(2, 0), outside = Target(6, 0);
		Fire(0);
		Assert.Same(Game.myPlayerTransform, GameObject.Find("Halo(Clone)").transform.parent);
		input.Wait(1);
		Assert.Equal(985, inside.life, 1f);
		Assert.Equal(1000, outside.life);
		Fire(1);
		input.Wait(0.5f);
		Fire(0);
		input.Wait(1);
		Assert.Single(Host.FindAll("Halo(Clone)"));
		input.Wait(10);
		Assert.Null(GameObject.Find("Halo(Clone)"));
		float life = inside.life;
		input.Wait(1);
		Assert.Equal(life, inside.life);
	}

	[Fact]
	public void J41_Invincible()
	{
		Armed(Abilities.Invincible, Abilities.PopMusic, -1, -1);
		Fire(0);
		Hit(Me, 50);
		Assert.Equal(100, Me.life);
		Fire(1);
		input.Wait(0.5f);
		Fire(0);
		input.Frame();
		Hit(Me, 50);
		Assert.Equal(100, Me.life);
		input.Wait(8);
		Hit(Me, 50);
		Assert.Equal(50, Me.life);
	}

	[Fact]
	public void J42_MeleeDamage()
	{
		Armed(Abilities.MeleeDamage, Abilities.PopMusic, -1, -1);
		TurretOff();
		Cube touching = Target(1.5f, 0);
		Fire(0);
		Hit(Me, 10);
		// A 10-point hit costs only 8, so damage is cut to 80%; the second use keeps that same cut
		// (84) rather than stacking it.
		Assert.Equal(92, Me.life, 0.01f);
		input.Wait(1);
		Assert.Equal(980, touching.life, 1f);
		Fire(1);
		input.Wait(0.5f);
		Fire(0);
		input.Frame();
		Hit(Me, 10);
		Assert.Equal(84, Me.life, 0.01f);
		input.Wait(10.1f);
		Assert.Null(GameObject.Find("MeleeAbility(Clone)"));
		Hit(Me, 10);
		// Once the effect object is gone, a hit costs the full 10 again: 84 - 10 = 74.
		Assert.Equal(74, Me.life, 0.01f);
	}

	[Fact]
	public void J43_Novel()
	{
		Armed(Abilities.Novel, Abilities.PopMusic, -1, -1);
		TurretOff();
		Cube cube = Target(5, 5);
		cube.speed = 3;
		Fire(0);
		tk2dSprite body = Game.myPlayerTransform.Find("TankBody2(Clone)").GetComponent<tk2dSprite>();
		Assert.Equal("tankbody0", body.spriteName);
		Assert.Equal("tower0", Tower.GetComponent<tk2dSprite>().spriteName);
		Assert.False(Me.canControl);
		Vector3 at = cube.transform.position;
		input.Wait(1);
		// The cube moves at speed 3 but stays exactly in place for the whole second.
		Assert.Equal(at, cube.transform.position);
		Fire(1);
		input.Wait(0.2f);
		Fire(0);
		input.Frame();
		Assert.Single(Host.FindAll("Novel(Clone)"));
		Assert.False(Me.canControl);
		Assert.Equal("tankbody0", body.spriteName);
		input.Wait(5);
		Assert.True(Me.canControl);
		// Five seconds after the second use, control returns and both sprites go back to their
		// level-2 names.
		Assert.Equal("tankbody2", body.spriteName);
		Assert.Equal("tower2", Tower.GetComponent<tk2dSprite>().spriteName);
	}

	[Fact]
	public void J44_Rocketlauncher()
	{
		Armed(Abilities.Rocketlauncher, -1, -1, -1);
		Fire(0);
		input.Wait(1.2f);
		GameObject[] rockets = Host.FindAll("Rocket(Clone)").ToArray();
		Assert.Equal(6, rockets.Length);
		// The rockets are listed in spawn order: the first sits at x 0.5, and the second is left
		// of 0 and lower than the first.
		Assert.Equal(0.5f, rockets[0].transform.position.x, 0.01f);
		Assert.True(rockets[1].transform.position.x < 0);
		Assert.True(rockets[0].transform.position.y > rockets[1].transform.position.y);
		Assert.Null(GameObject.Find("Rocketlauncher(Clone)"));
		// Between one and six explosions, since each rocket may or may not have hit something by
		// then.
		Assert.InRange(Host.FindAll("BoomRound(Clone)").Count, 1, 6);
	}

	[Fact]
	public void J45_ShockBook()
	{
		Armed(Abilities.ShockBook, -1, -1, -1);
		TurretOff();
		Cube near = Target(0, 4), far = Target(0, 15);
		Fire(0);
		Transform book = GameObject.Find("ShockBook(Clone)").transform;
		input.Wait(0.5f);
		Assert.True(book.position.y > 1);
		Assert.True(WaitFor(() => book == null, 1.5f));
		// The cube at distance 4 takes 57 to 66 damage, and the one at 15 takes none.
		Assert.InRange(1000 - near.life, 57, 66);
		Assert.Equal(1000, far.life);
		Assert.Same(near.transform, GameObject.Find("WoozyEffectEnemy(Clone)").transform.parent);
		Assert.NotNull(GameObject.Find("BoomRound(Clone)"));
		Assert.Contains("shock", Host.Played);
	}

	[Fact]
	public void J46_Teleport()
	{
		Armed(Abilities.Teleport, -1, -1, -1);
		Fire(0);
		input.Wait(0.3f);
		Assert.Equal(Vector3.one, Game.myPlayerTransform.localScale);
		input.Wait(0.4f);
		Assert.True(Game.myPlayerTransform.localScale.x < 1);
		// The scale is untouched at 0.3 s and shrunk by 0.7 s, then the player leaves the origin
		// within a second and returns to full size.
		Assert.True(WaitFor(() => Game.myPlayerTransform.position != Vector3.zero, 1));
		Assert.Equal(Vector3.one, Game.myPlayerTransform.localScale);
		Assert.Null(GameObject.Find("Teleport(Clone)"));
		Assert.Contains("teleport", Host.Played);
	}

	[Fact]
	public void J47_Cloud()
	{
		Armed(Abilities.Cloud, -1, -1, -1);
		TurretOff();
		Cube cube = Target(0, 3);
		Fire(0);
		Transform cloud1 = GameObject.Find("Cloud1").transform;
		input.Wait(3);
		// After 3 s the cloud circles 3 units from the player (within 0.05), the same distance as
		// the cube at (0,3), which it damages.
		Assert.Equal(3, Vector3.Distance(cloud1.position, Game.myPlayerTransform.position), 0.05f);
		Assert.True(cube.life < 1000);
		input.Wait(8);
		Assert.True(Vector3.Distance(cloud1.position, Game.myPlayerTransform.position) < 2);
		input.Wait(1);
		// The cloud is drawn in to under 2 units by 11 s and is destroyed by 12 s.
		Assert.True(cloud1 == null);
	}

	[Fact]
	public void Cloud_PulledInWhenThePlayerDies()
	{
		Armed(Abilities.Cloud, -1, -1, -1);
		Fire(0);
		input.Wait(3);
		Hit(Me, 1000);
		input.Wait(1.9f);
		// A 1000-point hit kills the player, and the clouds must be gone within 1.9 s.
		Assert.Null(GameObject.Find("AbilityClouds(Clone)"));
	}

	[Fact]
	public void J48_ColdJoke()
	{
		Armed(Abilities.ColdJoke, -1, -1, -1);
		Fire(0);
		// The sound plays in the very frame the ability starts.
		Assert.Equal("coldJoke", Host.Played.Last());
		input.Wait(0.2f);
		Assert.Null(GameObject.Find("ColdJoke(Clone)"));
	}

	[Fact]
	public void J49_PopMusic()
	{
		Armed(Abilities.PopMusic, -1, -1, -1);
		Fire(0);
		input.Wait(1);
		Assert.NotNull(GameObject.Find("PopMusic(Clone)"));
		// With no other ability to drain, PopMusic must still run for a second without logging an
		// error.
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J50_Note()
	{
		Armed(Abilities.Note, -1, -1, -1);
		Hit(Me, 50);
		Fire(0);
		// Note heals 30 at once: 50 + 30 = 80.
		Assert.Equal(80, Me.life);
		Assert.Equal("NoteText: +30", Printed("NoteText"));
		Transform text = GameObject.Find("NoteText").transform;
		float y = text.position.y;
		input.Wait(0.5f);
		// The heal text rises more than 0.5 units in 0.5 s and is destroyed by 1.1 s.
		Assert.True(text.position.y > y + 0.5f);
		input.Wait(0.6f);
		Assert.True(text == null);
		// This second press comes during the cooldown, so it only checks that the tap still lands.
		Fire(0);
	}
}
