// The 18 ability prefabs that AbilityManager.myAbility holds, one per Ability subclass; slot 11 is the cool-down refresh.
using UnityEngine;

/// <summary>
/// Each constant is both the slot that All fills in its returned array and the index of the
/// matching display text in Names. The 18 values run 0 to 17 with no gaps, so they match the array
/// length of 18 and the loop bound in Scenes.AbilityChoice.
/// </summary>
public static class Abilities
{
	public const int Atomic = 0, Avogadro = 1, AreaDamage = 2, Cloud = 3, ColdJoke = 4, DamageBuff = 5, Dice = 6, FriendsGang = 7,
		GuardGuild = 8, Halo = 9, Invincible = 10, PopMusic = 11, MeleeDamage = 12, Note = 13, Novel = 14, Rocketlauncher = 15,
		ShockBook = 16, Teleport = 17;

	/// <summary>
	/// Names is read by Scenes.AbilityChoice as Names[i] beside All()[i], so its order must follow
	/// the constants. The text can differ from the type name: slot 3 reads "Clouds" and slot 12
	/// reads "Melee aura".
	/// </summary>
	public static readonly string[] Names = {
		"Atomic", "Avogadro", "AreaDamage", "Clouds", "Cold joke", "Damage buff", "Dice", "Friends gang", "Guard guild",
		"Halo", "Invincible", "Pop music", "Melee aura", "Note", "Novel", "Rocket launcher", "Shock book", "Teleport" };

	/// <summary>
	/// Make creates a bare object that holds only the component T and sets its cool-down. Every
	/// slot except Note is built through it; Note takes its cool-down of 15 from Prefabs.Note.
	/// </summary>
	static T Make<T>(string name, float coolDown) where T : Ability
	{
		T a = Kit.Obj(name).AddComponent<T>();
		a.coolDownTime = coolDown;
		return a;
	}

	/// <summary>
	/// Child adds an empty child under c's object at local (0, 0, 0) and returns the child's
	/// transform.
	/// </summary>
	static Transform Child(Component c, string name) { return Kit.Obj(name, c.gameObject).transform; }

	/// <summary>
	/// Aura puts the object on the PlayerEffects layer (9) and gives it a trigger box of size ×
	/// size × 2. Scenes' static constructor pairs PlayerEffects with both shot layers in
	/// Host.IgnoreCollision. It returns the same object so that callers can chain it.
	/// </summary>
	static GameObject Aura(Component c, float size)
	{
		c.gameObject.layer = Kit.PlayerEffects;
		Kit.Box(c.gameObject, size, size, 2, true);
		return c.gameObject;
	}

	/// <summary>
	/// Each call builds a new set of 18 objects. Scenes.AbilityChoice and Scenes.Level both call
	/// it. Each object goes into the slot named by its constant, so the order of the blocks below
	/// does not matter.
	/// </summary>
	public static GameObject[] All()
	{
		GameObject[] all = new GameObject[18];

		Atomic atomic = Make<Atomic>("Atomic", 20);
		atomic.damage = 120;
		atomic.speed = 20;
		atomic.range = 10;
		// The two Atomic effects are separate root objects, not children, so each is passed to
		// Kit.Prefab on its own here instead of in the loop at the end.
		atomic.nukeCover = Kit.Prefab(Kit.Obj("NukeCover").AddComponent<BoomSimple>()).gameObject;
		atomic.nukeBoom = Kit.Prefab(Kit.Obj("NukeBoom").AddComponent<BoomSimple>()).gameObject;
		atomic.explode = Kit.Clip("atomic");
		all[Atomic] = atomic.gameObject;

		Avogadro avogadro = Make<Avogadro>("Avogadro", 12);
		avogadro.lifeTime = 2;
		avogadro.moveSpeed = 15;
		avogadro.effectBody = Child(avogadro, "AvogadroBlast");
		// The blast's own forward (z) lies along the turret's facing.
		avogadro.effectBody.localRotation = Quaternion.Euler(-90, 0, 0);
		avogadro.explode = Kit.Clip("avogadro");
		all[Avogadro] = avogadro.gameObject;

		AreaDamage area = Make<AreaDamage>("AreaDamageEffect", 15);
		area.lastTime = 10;
		area.index = 2;
		area.effectBody = Child(area, "AreaEffect");
		all[AreaDamage] = area.gameObject;

		Cloud cloud = Make<Cloud>("AbilityClouds", 20);
		cloud.body = Child(cloud, "CloudBody");
		// Both cloud parts hang under the CloudBody child, not under the ability itself; each part
		// is an aura built by CloudPart.
		cloud.cloud1 = CloudPart("Cloud1", cloud.body);
		cloud.cloud2 = CloudPart("Cloud2", cloud.body);
		cloud.lastTime = 10;
		all[Cloud] = cloud.gameObject;

		ColdJoke joke = Make<ColdJoke>("ColdJoke", 5);
		joke.explode = Kit.Clip("coldJoke");
		all[ColdJoke] = joke.gameObject;

		DamageBuff buff = Make<DamageBuff>("DamageBuff", 15);
		buff.lastTime = 10;
		buff.index = 3;
		buff.effectBody = Child(buff, "BuffEffect");
		all[DamageBuff] = buff.gameObject;

		Dice dice = Make<Dice>("Dice", 10);
		dice.damage = 80;
		dice.lifeTime = 3;
		dice.index = Child(dice, "DiceIndex");
		dice.rSpeed = 360;
		dice.attackTime = 1;
		dice.explode = Kit.Clip("dice");
		all[Dice] = dice.gameObject;

		FriendsGang gang = Make<FriendsGang>("FriendsGang", 25);
		gang.wing1 = Child(gang, "Wing1");
		gang.wing2 = Child(gang, "Wing2");
		gang.wingRotationSpeed = 720;
		gang.speed = 2;
		gang.rSpeed = 180;
		gang.towerRotationSpeed = 360;
		gang.gunTower = Child(gang, "GunTower");
		gang.range = 12;
		gang.switchTime = 2;
		// This bullet comes straight from Prefabs.Shot, without Prefabs' cache, so every call to
		// All makes a new "ThreeBullets": speed 24, damage 4, radius 0, on PlayerShots, aimed at
		// "Enemy".
		gang.threeBullets = Prefabs.Shot("ThreeBullets", "Enemy", 24, 4, 0, Kit.PlayerShots).gameObject;
		gang.openFireInterval = 1.5f;
		gang.fireTime = 0.5f;
		gang.fireInterval = 0.1f;
		gang.ming = Child(gang, "Ming");
		gang.gunFire = Child(gang, "GunFire").gameObject;
		gang.lifeTime = 10;
		gang.destoryTime = 5;
		gang.speach = new string[] { "Friends, cover the tank!", "The gang is here." };
		gang.speach2 = new string[] { "Out of fuel, bye!", "See you at the next exam." };
		all[FriendsGang] = gang.gameObject;

		GuardGuild guard = Make<GuardGuild>("GuardGuild", 25);
		guard.fire = Child(guard, "Fire").gameObject;
		guard.flare = Child(guard, "Flare").gameObject;
		guard.arm = Child(guard, "Arm").gameObject;
		guard.lifeTime = 12;
		guard.healPoint = 5;
		guard.switchTime = 2;
		guard.speed = 3;
		guard.normalTime = 3;
		// Within one scene build, Prefabs.Note returns the object cached under "Note". This is the
		// same object stored in all[Note] below.
		guard.healEffect = Prefabs.Note();
		guard.explode = Kit.Clip("heal");
		guard.armLocalPosition = new Vector3(0.5f, 0, 0);
		guard.armEndPosition = new Vector3(1.5f, -1, 0);
		all[GuardGuild] = guard.gameObject;

		// The Halo slot holds a HaloOfPlayer component with two animated children and a trigger
		// aura of 6 × 6 × 2.
		HaloOfPlayer halo = Make<HaloOfPlayer>("Halo", 20);
		halo.lifeTime = 10;
		halo.dps = 15;
		halo.haloBody = Kit.Animator("HaloBody", halo.gameObject).gameObject;
		halo.haloConer = Kit.Animator("HaloConer", halo.gameObject).gameObject;
		Aura(halo, 6);
		all[Halo] = halo.gameObject;

		Invincible invincible = Make<Invincible>("Invincible", 25);
		invincible.lifeTime = 8;
		invincible.effectBody = Child(invincible, "Shield");
		invincible.rSpeed = 90;
		all[Invincible] = invincible.gameObject;

		// PopMusic needs no field beyond its cool-down of 30 s.
		all[PopMusic] = Make<PopMusic>("PopMusic", 30).gameObject;

		MeleeDamage melee = Make<MeleeDamage>("MeleeAbility", 20);
		melee.dps = 20;
		melee.index = 2;
		melee.lifeTime = 10;
		melee.haloBody = Child(melee, "MeleeHalo");
		melee.rSpeed = 200;
		Aura(melee, 4);
		all[MeleeDamage] = melee.gameObject;

		// Note bypasses Make; Prefabs.Note sets its cool-down, lifetime, speed and text child.
		all[Note] = Prefabs.Note().gameObject;

		Novel novel = Make<Novel>("Novel", 10);
		novel.lifeTime = 5;
		all[Novel] = novel.gameObject;

		Rocketlauncher launcher = Make<Rocketlauncher>("Rocketlauncher", 15);
		launcher.rocket = Prefabs.PlayerRocket();
		launcher.boomRound = Prefabs.BoomRound();
		launcher.rocketNum = 6;
		launcher.launchDuration = 0.2f;
		all[Rocketlauncher] = launcher.gameObject;

		ShockBook book = Make<ShockBook>("ShockBook", 15);
		// The book gets a gravity-driven Rigidbody with drag 0 and mass 2.
		Kit.Body(book.gameObject, 0, true).mass = 2;
		book.woozyEffectEnemy = Kit.Prefab(Kit.Obj("WoozyEffectEnemy").AddComponent<BoomSimple>()).transform;
		book.boom = Prefabs.BoomRound();
		book.target = "Enemy";
		book.effectRadius = 6;
		book.damage = 60;
		book.rSpeed = 360;
		book.bookBody = Child(book, "BookBody");
		book.lifeTime = 1.7f;
		book.explode = Kit.Clip("shock");
		all[ShockBook] = book.gameObject;

		Teleport teleport = Make<Teleport>("Teleport", 20);
		teleport.waitSeconds = 1;
		teleport.lifeTime = 2;
		teleport.explode = Kit.Clip("teleport");
		all[Teleport] = teleport.gameObject;

		// Each slot is passed to Kit.Prefab only after all of its fields are set. The values
		// Kit.Prefab returns are discarded, so the array keeps the objects exactly as built above.
		foreach (GameObject a in all) Kit.Prefab(a);
		return all;
	}

	/// <summary>
	/// CloudPart adds an AbilityClouds child under body with dps 20 and an animated "Elect" child.
	/// It then makes the part a 2 × 2 × 2 trigger on PlayerEffects through Aura.
	/// </summary>
	static GameObject CloudPart(string name, Transform body)
	{
		GameObject g = Kit.Obj(name, body.gameObject);
		AbilityClouds c = g.AddComponent<AbilityClouds>();
		c.dps = 20;
		c.electEffect = Kit.Animator("Elect", g).gameObject;
		Aura(c, 2);
		return g;
	}
}
