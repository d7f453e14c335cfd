// The prefabs, as the Unity assets would hold them: the objects, names, layers and field values that the scripts look up or are handed.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Most getters cache through Once, so a prefab shared by several owners is made once per scene
/// build. Examples are Boom, BoomRound, Note, Cube and ETower. Shot alone makes a new object on
/// every call.
/// </summary>
public static class Prefabs
{
	/// <summary>
	/// A single cache keyed by name serves every getter, so one key must always hold one type. A
	/// key stored with a different type makes the cast in Once throw InvalidCastException.
	/// </summary>
	static readonly Dictionary<string, Object> _made = new Dictionary<string, Object>();

	/// <summary>Each scene build makes its own assets.</summary>
	public static void Reset() { _made.Clear(); }

	/// <summary>
	/// On a miss, Once runs make and stores the result; later calls with the same key skip make
	/// entirely. The cache is filled only after make returns, so make may itself call Once for
	/// other keys. MrRocket does this with ETower, and AchoLamp with Flame.
	/// </summary>
	static T Once<T>(string key, Func<T> make) where T : Object
	{
		Object o;
		if (!_made.TryGetValue(key, out o)) _made[key] = o = make();
		return (T)o;
	}

	/// <summary>
	/// Plain gives an empty prefab keyed by its name.
	/// </summary>
	static GameObject Plain(string name) { return Once(name, () => Kit.Prefab(Kit.Obj(name))); }

	/// <summary>
	/// The key is the name alone, so the lifetime from the first call wins. A later
	/// Simple("BoomRound", 2) would still return the 0.5 s prefab.
	/// </summary>
	static GameObject Simple(string name, float lifeTime)
	{
		return Once(name, () =>
		{
			BoomSimple b = Kit.Obj(name).AddComponent<BoomSimple>();
			b.lifeTime = lifeTime;
			return Kit.Prefab(b).gameObject;
		});
	}

	public static GameObject Fade() { return Plain("Fade"); }
	public static Transform BoomRound() { return Simple("BoomRound", 0.5f).transform; }

	public static Transform Boom()
	{
		return Once("Boom", () => Kit.Prefab(Kit.Obj("Boom").AddComponent<Boom>()).transform);
	}

	/// <summary>
	/// Shot builds a bullet on the given layer with a solid 0.2 × 0.2 × 0.8 box and a body with
	/// drag 0 and no gravity. Its lifetime 2.5 and power 20 are fixed, and it uses the shared Boom.
	/// Nothing is cached, so callers that want one shared bullet wrap the call in Once, as
	/// PlayerBullet, PlayerRocket, MagBullet, BulletBall and EnemyRocket do.
	/// </summary>
	public static Bullets Shot(string name, string target, float speed, float damage, float radius, int layer)
	{
		GameObject g = Kit.Obj(name);
		g.layer = layer;
		Kit.Box(g, 0.2f, 0.2f);
		Kit.Body(g, 0);
		Bullets b = g.AddComponent<Bullets>();
		b.lifeTime = 2.5f;
		b.bulletSpeed = speed;
		b.bulletDamage = damage;
		b.bulletPower = 20;
		b.bulletExpRadius = radius;
		b.myBoom = Boom();
		b.target = target;
		b.explode = Kit.Clip("explode");
		return Kit.Prefab(b);
	}

	/// <summary>
	/// The player's shell uses speed 24, damage 10 and blast radius 1; the rocket uses 14, 20 and
	/// 2. Both are aimed at "Enemy" on PlayerShots.
	/// </summary>
	public static Transform PlayerBullet() { return Once("Bullets", () => Shot("Bullets", "Enemy", 24, 10, 1, Kit.PlayerShots)).transform; }
	public static Transform PlayerRocket() { return Once("Rocket", () => Shot("Rocket", "Enemy", 14, 20, 2, Kit.PlayerShots)).transform; }

	// ------------------------------------------------ the tank

	public static Transform TankBody()
	{
		// The cache key is "TankBody2", the same as the object's name.
		return Once("TankBody2", () => Kit.Prefab(Kit.Obj("TankBody2").AddComponent<tk2dSprite>()).transform);
	}

	public static Transform TankTower()
	{
		return Once("Tower2", () =>
		{
			GameObject g = Kit.Obj("Tower2");
			g.AddComponent<tk2dSprite>().spriteName = "tower2";
			Towers t = g.AddComponent<Towers>();
			t.rSpeed = 360;
			t.shootRate = 0.4f;
			t.myBullets = PlayerBullet();
			t.range = 12;
			t.visualRange = 15;
			// The pointer sits 1.5 above the tower's centre; the two muzzle animations below sit
			// at x ±0.22, y 1.
			GameObject pointer = Kit.Obj("Pointer", g, 0, 1.5f, 0);
			pointer.AddComponent<Pointer>().renderSwitch = true;
			pointer.AddComponent<Renderer>();
			t.thepointer = pointer;
			// Entry 0 of AreaDamage's tables: the values it restores.
			t.bulDamag = 10;
			t.bulPow = 10;
			t.bulRid = 1;
			t.bomScale = 0.8f;
			t.bomLife = 0.45f;
			t.fireLeft = Kit.Obj("FireLeft", g, -0.22f, 1).AddComponent<Animation>();
			t.fireRight = Kit.Obj("FireRight", g, 0.22f, 1).AddComponent<Animation>();
			t.cannon = Kit.Clip("cannon");
			return Kit.Prefab(t).transform;
		});
	}

	// ------------------------------------------------ enemies

	static T Enemy<T>(string name, float size, float drag, float life, float speed, float rSpeed, float attackRate, float attackPower, float levelPower) where T : Enemy
	{
		// Every enemy shares this setup. The object is tagged "Enemy" and put on the Enemies
		// layer. It gets a gravity-free body with the given drag and a solid size × size × 0.8
		// box. Its death animation lasts 0.6 s. For example, Cube passes size 1.4, drag 5, life
		// 30, speed 3, rSpeed 180, attackRate 1, attackPower 5 and levelPower 1.
		GameObject g = Kit.Obj(name);
		g.tag = "Enemy";
		g.layer = Kit.Enemies;
		Kit.Body(g, drag);
		Kit.Box(g, size, size);
		T e = g.AddComponent<T>();
		e.life = life;
		e.speed = speed;
		e.rSpeed = rSpeed;
		e.attackRate = attackRate;
		e.attackPower = attackPower;
		e.levelPower = levelPower;
		e.deathAnimationTime = 0.6f;
		e.showDamageThreshold = 1;
		e.deathPencil = Kit.Clip("deathPencil");
		// The hit-damage text sits one body size above the centre, at z −1.
		e.damageIndex = Kit.Obj("HitDamageIndex", g, 0, size, -1);
		e.damageIndex.AddComponent<tk2dTextMesh>();
		e.damageIndex.AddComponent<HitDamageIndex>();
		return e;
	}

	static GameObject LifeBar(Component e)
	{
		// Each enemy gets its own life bar child at local (0, 1, −0.5).
		GameObject bar = Kit.Obj("LifeBarEnemy", e.gameObject, 0, 1, -0.5f);
		bar.AddComponent<LifeBarEnemy>();
		return bar;
	}

	/// <summary>
	/// Fx adds an animated child under the enemy and returns that child's object.
	/// </summary>
	static GameObject Fx(string name, Component e) { return Kit.Animator(name, e.gameObject).gameObject; }

	/// <summary>
	/// Spark is cached by name, so ETower, MAG and Farrari each get their own spark prefab. The
	/// speed from the first call under each name wins.
	/// </summary>
	static GameObject Spark(string name, float speed)
	{
		return Once(name, () =>
		{
			MAGpower p = Kit.Obj(name).AddComponent<MAGpower>();
			p.speed = speed;
			return Kit.Prefab(p).gameObject;
		});
	}

	public static Transform Cube()
	{
		return Once("Cube", () =>
		{
			Cube c = Enemy<Cube>("Cube", 1.4f, 5, 30, 3, 180, 1, 5, 1);
			c.enemyBody = Fx("Body", c);
			c.enemyEffect = Fx("Effect", c);
			c.lifeBar = LifeBar(c);
			c.explode = Kit.Clip("explode");
			return Kit.Prefab(c).transform;
		});
	}

	public static Transform CubeSlippy()
	{
		return Once("CubeSlippy", () =>
		{
			CubeSlippy c = Enemy<CubeSlippy>("CubeSlippy", 1.4f, 1, 40, 8, 180, 1, 6, 2);
			c.force = 3;
			c.enemyBody = Fx("Body", c);
			c.enemyEffect = Fx("Effect", c);
			c.gravityArrow = Kit.Obj("GravityArrow", c.gameObject);
			c.lifeBar = LifeBar(c);
			c.explode = Kit.Clip("explode");
			return Kit.Prefab(c).transform;
		});
	}

	public static Transform CubeFactory()
	{
		return Once("CubeFactory", () =>
		{
			// The factory has drag 50, speed 0, rSpeed 0 and attackPower 0, plus armor 2. Its cube
			// comes from Cube(), the same cached prefab that Scenes.Level lists for spawning.
			CubeFactory c = Enemy<CubeFactory>("CubeFactory", 2.5f, 50, 150, 0, 0, 1, 0, 5);
			c.armor = 2;
			c.cube = Cube();
			c.spawnTime = 4;
			c.enemyEffect = Fx("Effect", c);
			c.lifeBar = LifeBar(c);
			// The rotating top and the power child sit slightly in front at negative z. The power
			// child also gets a Renderer.
			CFrotation top = Kit.Obj("CFrotation", c.gameObject, 0, 0, -0.2f).AddComponent<CFrotation>();
			top.rotationTime = 5;
			top.rSpeed = 90;
			top.CFspark1 = Fx("CFspark1", top);
			top.CFspark2 = Fx("CFspark2", top);
			CFpower power = Kit.Obj("CFpower", c.gameObject, 0, 0.5f, -0.3f).AddComponent<CFpower>();
			power.gameObject.AddComponent<Renderer>();
			power.speed = 2;
			power.moveTime = 1;
			power.startTime = 0.5f;
			power.dispareTime = 1.5f;
			return Kit.Prefab(c).transform;
		});
	}

	public static Transform ETower()
	{
		return Once("ETower", () =>
		{
			// The tower has drag 50, life 60, no movement, attackRate 3, attackPower 12 and
			// levelPower 3. Its top is a child at (0, 0.5, −0.2).
			ETower t = Enemy<ETower>("ETower", 1.6f, 50, 60, 0, 0, 3, 12, 3);
			t.eTowerTop = Kit.Obj("ETowerTop", t.gameObject, 0, 0.5f, -0.2f);
			t.range = 8;
			t.offTime = 3;
			t.minAttackPower = 2;
			t.enemyEffect = Fx("Effect", t);
			t.towetPower = Spark("ETowerPower", 3);
			t.powerGenerateTime = 0.2f;
			t.lifeBar = LifeBar(t);
			t.explode = Kit.Clip("explode");
			return Kit.Prefab(t).transform;
		});
	}

	public static Transform MAG()
	{
		return Once("MAG", () =>
		{
			MAG m = Enemy<MAG>("MAG", 1, 5, 50, 1.2f, 120, 3, 0, 4);
			m.boomRound = BoomRound();
			m.enemyEffect = Fx("Effect", m);
			m.attrackTime = 1.5f;
			m.changeTargetTime = 4;
			m.range = 16;
			m.face = Kit.Sprite("Face", m.gameObject).gameObject;
			m.maGpower = Spark("MAGpower", 4);
			m.aimLine = Plain("AimLine").transform;
			m.aimPoint = Plain("AimPoint").transform;
			m.aimTarget = Plain("AimTarget").transform;
			// MAG's bullet has its own cache key: speed 25, damage 15, on EnemyShots, aimed at
			// "Player".
			m.magBullet = Once("MagBullet", () => Shot("MagBullet", "Player", 25, 15, 0, Kit.EnemyShots)).gameObject;
			m.lifeBar = LifeBar(m);
			m.explode = Kit.Clip("explode");
			return Kit.Prefab(m).transform;
		});
	}

	public static Transform Farrari()
	{
		return Once("Farrari", () =>
		{
			Farrari f = Enemy<Farrari>("Farrari", 1.4f, 5, 60, 6, 200, 4, 8, 4);
			f.tail1 = Kit.Obj("Tail1", f.gameObject);
			f.tail2 = Kit.Obj("Tail2", f.gameObject);
			f.electPower = Spark("ElectPower", 2);
			// Farrari's ball is speed 12, damage 8, on EnemyShots, aimed at "Player".
			f.bulletBall = Once("BulletBall", () => Shot("BulletBall", "Player", 12, 8, 0, Kit.EnemyShots)).gameObject;
			f.gunTower = Kit.Obj("GunTower", f.gameObject);
			f.enemyEffect = Fx("Effect", f);
			f.attackTime = 2;
			f.changeTargetTime = 3;
			f.powerGenerateTime = 0.2f;
			f.range = 12;
			f.meleeRate = 1;
			f.target = "Player";
			f.lifeBar = LifeBar(f);
			f.explode1 = Kit.Clip("explode");
			f.generate = Kit.Clip("generate");
			return Kit.Prefab(f).transform;
		});
	}

	/// <summary>
	/// Visitor is the shared setup for the three visitors. It sets armor 2 and makes the slogan,
	/// flip, effect and life bar children. Callers pass their own fields as the out arguments, so
	/// the children land directly in those fields.
	/// </summary>
	static void Visitor(Enemy e, out GameObject slogan, out GameObject flip, out GameObject effect, out GameObject lifeBar)
	{
		e.armor = 2;
		slogan = Kit.Obj("Slogan", e.gameObject, 0, 2.5f, -0.5f);
		flip = Kit.Obj("BodyForFlip", e.gameObject);
		effect = Fx("Effect", e);
		lifeBar = LifeBar(e);
	}

	public static GameObject MrRocket()
	{
		return Once("MrRocket", () =>
		{
			MrRocket r = Enemy<MrRocket>("MrRocket", 2, 5, 300, 5, 0, 4, 0, 20);
			Visitor(r, out r.slogan, out r.bodyForFlip, out r.enemyEffect, out r.lifeBar);
			// The body sprite hangs under the flip child, not under the enemy itself.
			r.body = Kit.Sprite("Body", r.bodyForFlip, "MrRocket0").gameObject;
			r.tailStop = Kit.Obj("TailStop", r.gameObject);
			r.tailMove = Kit.Obj("TailMove", r.gameObject);
			r.rocket = Once("EnemyRocket", () =>
			{
				// The enemy rocket is speed 10, damage 6, radius 2, on EnemyShots, aimed at
				// "Player".
				Bullets b = Shot("EnemyRocket", "Player", 10, 6, 2, Kit.EnemyShots);
				// The warhead sits ahead of the rocket's centre, clear of the launcher.
				b.GetComponent<BoxCollider>().center = new Vector3(0, 1.5f, 0);
				return b;
			}).gameObject;
			// The tower MrRocket builds is the same cached ETower prefab that Scenes.Level uses.
			r.eTower = ETower().gameObject;
			r.rocketNum = 6;
			r.rocketTime = 2;
			r.eTowerBuildTime = 2;
			r.switchTargetTime = 3;
			r.range = 14;
			r.representIndex = 0;
			return Kit.Prefab(r).gameObject;
		});
	}

	public static GameObject MsHog()
	{
		return Once("MsHog", () =>
		{
			MsHog h = Enemy<MsHog>("MsHog", 2, 5, 300, 5, 0, 4, 15, 20);
			Visitor(h, out h.slogan, out h.bodyForFlip, out h.enemyEffect, out h.lifeBar);
			h.bodyMsHog = Kit.Sprite("Body", h.bodyForFlip, "MsHog1").gameObject;
			h.body = Kit.Animator("BodyAnimation", h.bodyForFlip).gameObject;
			h.tail = Kit.Obj("Tail", h.gameObject);
			h.hog = Once("Hog", () =>
			{
				// Hog is on EnemyShots with a solid 0.8 × 0.8 × 0.8 box and no Rigidbody. It deals
				// damage 5 and power 100 at speed 8.
				GameObject g = Kit.Obj("Hog");
				g.layer = Kit.EnemyShots;
				Kit.Box(g, 0.8f, 0.8f);
				Hogs hog = g.AddComponent<Hogs>();
				hog.hogBody = Kit.Obj("HogBody", g).transform;
				hog.boom = Boom();
				hog.hogDamage = 5;
				hog.hogPower = 100;
				hog.hogSpeed = 8;
				hog.explode = Kit.Clip("explode");
				hog.boomLifeTime = 0.5f;
				hog.boomScale = 0.6f;
				return Kit.Prefab(hog);
			}).gameObject;
			h.target = "Player";
			h.summonTime = 3;
			h.chargeTime = 3;
			h.switchTargetTime = 3;
			h.range = 14;
			h.hogNum = 5;
			h.boom = Boom();
			h.chargePower = 300;
			h.boomScale = 1;
			h.boomLifeTime = 0.5f;
			h.explode = Kit.Clip("explode");
			h.meleeAttack = Kit.Clip("meleeAttack");
			return Kit.Prefab(h).gameObject;
		});
	}

	/// <summary>
	/// Thrown objects get a gravity-driven body with drag 0 and mass 3, then the component T.
	/// </summary>
	static T Thrown<T>(string name) where T : MonoBehaviour
	{
		GameObject g = Kit.Obj(name);
		Kit.Body(g, 0, true).mass = 3;
		return g.AddComponent<T>();
	}

	public static GameObject MsHua()
	{
		return Once("MsHua", () =>
		{
			MsHua h = Enemy<MsHua>("MsHua", 2, 5, 250, 5, 0, 3, 0, 20);
			Visitor(h, out h.slogan, out h.bodyForFlip, out h.enemyEffect, out h.lifeBar);
			h.body = Kit.Sprite("Body", h.bodyForFlip, "MsHua0").gameObject;
			h.tail = Kit.Obj("Tail", h.gameObject);
			h.castTime = 2;
			h.switchTargetTime = 3;
			h.rangeX = 8;
			h.rangeY = 10;
			h.representIndex = 2;
			h.flask = Once("Flask", () =>
			{
				Flask f = Thrown<Flask>("Flask");
				// The woozy effect lasts 2 s; the speed-star effect below lasts 3 s. Each is
				// cached under its own name.
				f.woozyEffect = Simple("WoozyEffect", 2);
				f.boom2 = BoomRound().gameObject;
				f.body = Kit.Obj("FlaskBody", f.gameObject);
				f.tail = Kit.Particles("Tail", f.gameObject).gameObject;
				f.rSpeed = 200;
				f.effectRadius = 3;
				f.explode = Kit.Clip("explode");
				return Kit.Prefab(f);
			}).gameObject;
			h.flaskTangle = Once("FlaskTangle", () =>
			{
				FlaskTangle f = Thrown<FlaskTangle>("FlaskTangle");
				f.speedStarEffect = Simple("SpeedStar", 3).transform;
				f.boom = BoomRound().gameObject;
				f.body = Kit.Obj("FlaskBody", f.gameObject);
				f.tail = Kit.Particles("Tail", f.gameObject).gameObject;
				f.rSpeed = 200;
				f.effectRadius = 3;
				f.target = "Player";
				f.explode = Kit.Clip("explode");
				return Kit.Prefab(f);
			}).gameObject;
			h.achoLamp = Once("AchoLamp", () =>
			{
				AchoLamp l = Thrown<AchoLamp>("AchoLamp");
				l.flame = Once("Flame", () =>
				{
					// The flame is a 2 × 2 × 2 trigger left on the default layer. It deals dps 10
					// and lasts 3 s.
					GameObject g = Kit.Obj("Flame");
					Kit.Box(g, 2, 2, 2, true);
					FlameDamage d = g.AddComponent<FlameDamage>();
					d.dps = 10;
					d.lifeTime = 3;
					return Kit.Prefab(d);
				}).gameObject;
				l.boom = BoomRound().gameObject;
				l.body = Kit.Obj("LampBody", l.gameObject);
				l.tail = Kit.Particles("Tail", l.gameObject).gameObject;
				l.rSpeed = 200;
				l.explode = Kit.Clip("explode");
				return Kit.Prefab(l);
			}).gameObject;
			return Kit.Prefab(h).gameObject;
		});
	}

	// ------------------------------------------------ level things

	public static Transform Note()
	{
		return Once("Note", () =>
		{
			// Note has a cool-down of 15, a lifetime of 1 and speed 2. Its text child sits at (0,
			// 1, −1).
			Note n = Kit.Obj("Note").AddComponent<Note>();
			n.coolDownTime = 15;
			n.lifeTime = 1;
			n.moveSpeed = 2;
			n.damageText = Kit.Text("NoteText", n.gameObject, 0, 1, -1).transform;
			return Kit.Prefab(n).transform;
		});
	}

	public static GameObject CatBox()
	{
		return Once("CatBox", () =>
		{
			// CatBox caches and returns the GameObject itself through Kit.Prefab's GameObject
			// overload. Its body child is scaled to 0.1.
			GameObject g = Kit.Obj("CatBox");
			Kit.Box(g, 2, 2, 2, true);
			CatBox c = g.AddComponent<CatBox>();
			c.note = Note();
			c.body = Kit.Obj("CatBody", g);
			c.body.transform.localScale = Vector3.one * 0.1f;
			c.halo = Kit.Obj("CatHalo", g);
			return Kit.Prefab(g);
		});
	}

	public static Transform EndBox()
	{
		return Once("EndBox", () =>
		{
			EndBox e = Kit.Obj("EndBox").AddComponent<EndBox>();
			e.fade = Fade();
			e.openingScene = "OpeningScene";
			e.scoreText = Kit.Text("Grade", e.gameObject, 0, 2, 0);
			e.commentText = Kit.Text("Comment", e.gameObject, 0, 0, 0);
			// The pause menu in Scenes.Level also has a button named "Restart", so a tap by that
			// name may find either one.
			Kit.Button("Exit", e.gameObject, -4, -4, 0);
			Kit.Button("Restart", e.gameObject, 4, -4, 0);
			return Kit.Prefab(e).transform;
		});
	}
}
