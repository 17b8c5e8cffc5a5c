// The host's part (not game code): builds the game scene's objects in code, as the engine would
// load them, and the blank placeholder prefabs they use: no art, just the components and fields
// the game's code looks up. The scene program and the tests share it.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Object = UnityEngine.Object;

/// <summary>
/// Holds references to everything Build makes, so the host program and tests can drive and inspect
/// them. The prefab fields are filled by MakePrefabs and read while the rest of the scene is built.
/// </summary>
public class Scene
{
	/// <summary>
	/// Physics layer numbers. Box assigns them to objects, Aim turns Obstacles and Enemies into a
	/// raycast mask, and Build stops PlayerShots from colliding with Player and with itself.
	/// </summary>
	public const int Player = 8, Enemies = 9, Obstacles = 10, Turrets = 11, PlayerShots = 12;

	public PrefabFactory factory;
	public MainPlayer player;
	public BeamHero beamHero;
	public ProjectileHero projectileHero;
	public ProjectileWeapon weapon;
	public GameServiceManager services;
	public HeartScript hearts;
	public PowerupsGUI powerups;
	public ButtonFlashCharacter flashButton;
	public CameraFollow cameraFollow;
	public Purchaser purchaser;
	public GameObject specialOffer;
	public Text specialOfferPrice;
	public AdController ads;
	public WizWebsite adConfig;
	public PromoButton promo;
	public RecordingManager recording;
	public DeathCamera deathCamera;
	public GamePadButtonsScreen padScreen;
	public GamePadButtonsThing padBreakdown;
	public Blinker blinker;
	public SwingCreaker swing;
	public BoatDock dock;
	public ToxicPlatform toxic;
	public KeepAround keep;
	/// <summary>
	/// Prefabs shared across builders. MakePrefabs must set explosion, tireGib and enemyBullet
	/// before Car, Laser, Turret and the enemies read them.
	/// </summary>
	public GameObject tireGib, turret, campLaser, heroBeam, heroProjectile, explosion, grenade, enemyBullet;

	// The scene's web files (ad config, promo icon and link), on this machine.
	public static string Www(string file) { return new Uri(Path.Combine(AppContext.BaseDirectory, "www", file)).AbsoluteUri; }

	static GameObject Make(string name, bool prefab, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		// A prefab comes from HostLoop.Prefab; otherwise a plain new GameObject is made.
		GameObject g = prefab ? HostLoop.Prefab(name) : new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		// The position is set after parenting, so x, y and z are relative to the parent when one
		// is given.
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static BoxCollider Box(GameObject g, float y, float size, bool trigger, int layer)
	{
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.center = new Vector3(0, y, 0);
		// Height is 2y when that exceeds size, so a box centred at y reaches from the ground up.
		// Example: y 0.5 and size 0.9 give height 1.0, spanning 0 to 1. With y 0 and size 4 the
		// box is a 4-unit cube around the origin.
		box.size = new Vector3(size, 2 * y > size ? 2 * y : size, size);
		box.isTrigger = trigger;
		g.layer = layer;
		return box;
	}

	static T With<T>(GameObject g) where T : Component { return g.AddComponent<T>(); }

	static AudioSource Audio(GameObject g) { return With<AudioSource>(g); }

	static Animation Clips(GameObject g, params AnimationClip[] clips)
	{
		Animation a = With<Animation>(g);
		a.clips = clips;
		return a;
	}

	static AnimationEvent Event(float time, string function, int? value = null)
	{
		// The nullable separates no argument from 0. Event(0.9f, "StopEmission") gets
		// hasIntParameter false, while Event(0.1f, "PlaySound", 0) gets true with value 0.
		return new AnimationEvent { time = time, functionName = function, intParameter = value ?? 0, hasIntParameter = value.HasValue };
	}

	static AnimationClip Clip(string name, float length, params AnimationEvent[] events)
	{
		return new AnimationClip(name, length) { events = events };
	}

	static GameObject Blank(string name) { return Make(name, true); }

	static GameObject[] Blanks(string name, int count)
	{
		GameObject[] all = new GameObject[count];
		// Names get the index appended: Blanks("door", 4) gives door0 through door3.
		for (int i = 0; i < count; i++) all[i] = Blank(name + i);
		return all;
	}

	static GameObject Solid(string name, bool destructible = false)
	{
		GameObject g = Blank(name);
		// A solid, non-trigger 0.9-wide, 1-high box on the Obstacles layer, which is what Aim's
		// Linecast can hit.
		Box(g, 0.5f, 0.9f, false, Obstacles);
		// Program chooses shotgun targets by this flag. Among the slice obstacles, only crate and
		// bin are destructible.
		With<Obstacle>(g).destructible = destructible;
		return g;
	}

	static Renderer Paint(GameObject g, Material m)
	{
		Renderer r = With<Renderer>(g);
		r.sharedMaterial = m;
		return r;
	}

	static void Set(object target, string field, object value)
	{
		// Looks the field up by name among public and non-public instance fields, which reaches
		// Purchaser's private fields. An unknown name makes GetField return null, and SetValue
		// then throws.
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
	}

	static GameObject WithBurner(GameObject g)
	{
		// Burner's particles and light both sit on one "fire" child, and the light starts switched
		// off.
		GameObject fire = Make("fire", true, g);
		With<ParticleSystem>(fire);
		Burner burner = With<Burner>(g);
		burner.particles = new[] { With<ParticleFix>(fire) };
		burner.lights = new[] { With<Light>(fire) };
		burner.lights[0].enabled = false;
		return g;
	}

	// ---- Prefabs.

	GameObject Gibs<T>(string name, float ttl) where T : Gibs
	{
		GameObject g = Blank(name);
		// The type parameter lets Grenade and TNT share the plain gib setup while adding their own
		// component in place of Gibs.
		With<T>(g).ttl = ttl;
		With<Rigidbody>(g);
		Box(g, 0.2f, 0.4f, false, 0);
		Audio(g).clip = new AudioClip("thud", 0.2f);
		return g;
	}

	GameObject Car<T>(string name) where T : Car
	{
		// A car is a burner with an Obstacles-layer box, so parked cars block Aim's line of sight.
		GameObject g = WithBurner(Blank(name));
		Box(g, 0.5f, 0.9f, false, Obstacles);
		T car = With<T>(g);
		car.honkSounds = new[] { new AudioClip("honk", 0.5f), new AudioClip("horn", 0.7f) };
		// Reads the explosion and tireGib fields, so Car must be called after MakePrefabs has set
		// them, as it is.
		car.explosionObject = explosion;
		car.tireGib = tireGib;
		Audio(g);
		return g;
	}

	T Enemy<T>(string name, float minRange, float maxRange, string pose, string attack) where T : Enemy
	{
		GameObject g = Blank(name);
		// Enemy boxes go on the Enemies layer, which both blocks Aim's line and lets Aim target
		// them.
		Box(g, 0.5f, 0.8f, false, Enemies);
		T e = With<T>(g);
		e.minPrimaryAttackRange = minRange;
		e.maxPrimaryAttackRange = maxRange;
		e.primaryAttackPose = pose;
		e.primaryAttackAnimation = attack;
		// Every enemy gets the same three clips. The pose and attack names passed in must be among
		// them, or empty as for the zombie.
		Clips(g, Clip("aim", 0.3f), Clip("throw", 0.3f), Clip("shoot", 0.2f));
		Audio(g);
		return e;
	}

	Transform Point(GameObject parent, string name, float y, float z) { return Make(name, true, parent, 0, y, z).transform; }

	T SlicePrefab<T>(string name, Material[] floor, GameObject[] specials) where T : Slice
	{
		GameObject g = Blank(name);
		T slice = With<T>(g);
		GameObject ground = Make("floor", true, g);
		// The floor shows the first material at first, and alternateMaterials offers both to the
		// slice.
		Paint(ground, floor[0]);
		slice.alternateMaterialParts = new[] { ground.transform };
		slice.alternateMaterials = floor;
		// Each slice prefab gets its own new obstacle prefabs, since Solid is called again for
		// every slice.
		slice.obstaclePrefabs = new Object[] { Solid("crate", true), Solid("rock"), Solid("lamp"), Solid("bin", true) };
		// Nine fence prefabs, fence0 to fence8, in slots 0 to 8.
		slice.fencePrefabs = new Object[9];
		for (int i = 0; i < 9; i++) slice.fencePrefabs[i] = Solid("fence" + i);
		slice.specialPrefabs = specials;
		slice.exteriorPrefabs = Blanks("exterior", 2);
		return slice;
	}

	GameObject Laser(Material cube)
	{
		GameObject g = Blank("campWallLaser");
		CampWallLaser laser = With<CampWallLaser>(g);
		// The beam runs between emitters at local heights 1.2 and 0.3.
		laser.topEmitter = Point(g, "top", 1.2f, 0);
		laser.bottomEmitter = Point(g, "bottom", 0.3f, 0);
		laser.warningLight = With<Light>(Make("warning", true, g));
		laser.warningLight.intensity = 2;
		laser.lightCube = Make("cube", true, g);
		Paint(laser.lightCube, cube);
		// The light cube colours are dark red when off and full red when on.
		laser.lightCubeOffColor = new Color(0.2f, 0, 0);
		laser.lightCubeOnColor = new Color(1, 0, 0);
		laser.beamEffect = Beam("laserBeam", false, 1);
		laser.minCoolDownTime = 2;
		laser.maxCoolDownTime = 4;
		laser.minZapTime = 0.4f;
		laser.maxZapTime = 0.6f;
		laser.zapAudio = new AudioClip("zap", 0.4f);
		Audio(g);
		// The damaging trigger is a separate prefab, not a child of the laser, and is handed to
		// the laser by reference.
		GameObject hurt = Blank("laserDamage");
		Box(hurt, 0, 1, true, 0);
		With<PlayerDamagingCollider>(hurt);
		laser.playerDamagingCollider = hurt;
		return g;
	}

	GameObject Beam(string name, bool follow, int lines)
	{
		GameObject g = Blank(name);
		global::Beam beam = With<global::Beam>(g);
		beam.followPlayer = follow;
		beam.beamLines = new global::Beam.BeamLine[lines];
		for (int i = 0; i < lines; i++)
			beam.beamLines[i] = new global::Beam.BeamLine
			{
				minLevel = i, maxLevel = i == 0 ? 0 : 5, lineRenderer = With<LineRenderer>(Make("line" + i, true, g)),
				numPoints = 8, beamType = i == 0 ? global::Beam.BeamType.HSIN : global::Beam.BeamType.NOISE,
				beamPeriod = 2, beamMagnitude = 0.1f, beamChangeRate = 1, beamUpdateFrequency = 0.05f,
				startColor = new Color(1, 1, 1), endColor = new Color(0.5f, 0.5f, 1), startWidth = 0.2f, endWidth = 0.1f, fadeDuration = 0.3f + 0.1f * i
			};
		return g;
	}

	GameObject Turret(Material top)
	{
		GameObject g = Blank("turret");
		// global:: is needed because the Turret and Beam methods of this class hide the type names
		// inside it.
		global::Turret t = With<global::Turret>(g);
		Clips(g, Clip("raise", 0.6f), Clip("raiseDiagonal", 0.6f));
		Audio(g);
		t.straightAnimation = "raise";
		t.diagonalAnimation = "raiseDiagonal";
		GameObject head = Make("turretTop", true, g, 0, 1, 0);
		// The turret top is a trigger on the Turrets layer.
		Box(head, 0, 1, true, Turrets);
		With<TurretTop>(head);
		Paint(head, top);
		t.turretTop = head;
		// Both emitters sit 0.5 behind the top, are shifted 0.3 to either side, and are then
		// turned 180 degrees about y to face backwards.
		t.emitters = new[] { Point(head, "emitterL", 0, -0.5f), Point(head, "emitterR", 0, -0.5f) };
		t.emitters[0].localPosition += Vector3.left * 0.3f;
		t.emitters[1].localPosition += Vector3.right * 0.3f;
		foreach (Transform e in t.emitters) e.Rotate(0, 180, 0);
		t.explosionEffect = explosion;
		t.projectile = enemyBullet;
		t.upSound = new AudioClip("up", 0.3f);
		t.downSound = new AudioClip("down", 0.3f);
		t.fireSound = new AudioClip("fire", 0.2f);
		return g;
	}

	GameObject HeroProjectile()
	{
		GameObject g = Blank("heroProjectile");
		// The shot is a trigger on PlayerShots, which Build sets to ignore the player and other
		// shots.
		Box(g, 0, 0.3f, true, PlayerShots);
		Projectile p = With<Projectile>(g);
		p.speed = 10;
		// At speed 10 and a 2-second life, a shot travels at most 20 units.
		p.timeToLive = 2;
		p.rotationRate = new Vector3(0, 0, 360);
		p.hitObject = Blank("spark");
		p.projectileComponents = new ProjectileComponent[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject part = Make(i == 0 ? "shell" : "upgradedShell", true, g);
			With<ParticleSystem>(part);
			With<ParticleFix>(part);
			ProjectileComponent pc = p.projectileComponents[i] = With<ProjectileComponent>(part);
			// Component 0 applies at level 0 only; component 1 applies at levels 1 to 3.
			pc.minLevel = i;
			pc.maxLevel = i == 0 ? 0 : 3;
			pc.rotationRate = new Vector3(0, 0, 720);
		}
		return g;
	}

	void MakePrefabs(PrefabFactory f)
	{
		// Two floor materials, shared by every slice prefab.
		Material[] floor = { new Material("floorA"), new Material("floorB") };
		Material white = new Material("white");

		// Made first because the gunner, harpoonist, turret and tadpole all fire it.
		enemyBullet = Blank("enemyBullet");
		Box(enemyBullet, 0, 0.2f, true, 0);
		With<EnemyProjectile>(enemyBullet);

		// A 4-unit trigger cube that damages the player.
		explosion = Blank("explosion");
		Box(explosion, 0, 4, true, 0);
		With<Explosion>(explosion);
		With<PlayerDamagingCollider>(explosion);

		// tireGib must exist before the car prefabs are made further down.
		tireGib = Gibs<Gibs>("tire", 2);
		grenade = Gibs<Grenade>("grenade", 0.8f);
		grenade.GetComponent<Grenade>().explosionEffect = explosion;
		grenade.GetComponent<Rigidbody>().mass = 8;
		GameObject tnt = Gibs<TNT>("tnt", 0.9f);
		tnt.GetComponent<TNT>().explosionEffect = explosion;
		tnt.GetComponent<Rigidbody>().mass = 8;
		f.grenadePrefab = grenade;
		f.tntPrefab = tnt;

		// The zombie attacks from 0 to 1.5 units with no pose or attack clip.
		f.zombiePrefab = Enemy<global::Enemy>("zombie", 0, 1.5f, "", "").gameObject;
		Gunner gunner = Enemy<Gunner>("gunner", 1, 6, "aim", "shoot");
		gunner.muzzleTransform = Point(gunner.gameObject, "muzzle", 0.5f, 0.3f);
		gunner.bulletProjectile = enemyBullet;
		gunner.shootAudio = new AudioClip("shot", 0.2f);
		f.gunnerPrefab = gunner.gameObject;
		Harpoonist harpoonist = Enemy<Harpoonist>("harpoonist", 1, 5, "aim", "shoot");
		harpoonist.muzzleTransform = Point(harpoonist.gameObject, "muzzle", 0.5f, 0.3f);
		harpoonist.bulletProjectile = enemyBullet;
		f.harpoonistPrefab = harpoonist.gameObject;
		Grenadier grenadier = Enemy<Grenadier>("grenadier", 2, 6, "aim", "throw");
		grenadier.handTransform = Point(grenadier.gameObject, "hand", 1, 0.2f);
		f.grenadierPrefab = grenadier.gameObject;
		TntThrower thrower = Enemy<TntThrower>("tntThrower", 2, 6, "aim", "throw");
		thrower.handTransform = Point(thrower.gameObject, "hand", 1, 0.2f);
		thrower.isTnt = true;
		f.tntThrowerPrefab = thrower.gameObject;

		GameObject hotdogs = Solid("hotdogStand");
		GameObject[] doubles = { Solid("generator"), Solid("crates") };
		campLaser = Laser(white);
		turret = Turret(white);
		// 25 slots, of which only indices 3, 4, 5, 6, 8, 9, 13, 14, 15, 17, 20, 22, 23 and 24 are
		// filled. The rest stay null.
		f.slicePrefabs = new Object[25];
		f.slicePrefabs[3] = SlicePrefab<Graveyard>("graveyard", floor, doubles).gameObject;
		f.slicePrefabs[4] = SlicePrefab<Graveyard>("graveFencing", floor, doubles).gameObject;
		f.slicePrefabs[5] = SlicePrefab<Prison>("prison", floor, doubles).gameObject;
		foreach (int i in new[] { 6, 8, 9, 13, 14, 15 })
			f.slicePrefabs[i] = SlicePrefab<Town>("town" + i, floor, new[] { hotdogs }).gameObject;
		foreach (int i in new[] { 17, 20 })
		{
			Road road = SlicePrefab<Road>("road" + i, floor, doubles);
			// Of the two roads, only index 20 has traffic.
			road.hasTraffic = i == 20;
			road.blankMat = new Material("blankRoad");
			road.whiteMat = new Material("whiteLines");
			road.yellowMat = new Material("yellowLines");
			road.mainRoad = road.alternateMaterialParts[0];
			// Out-of-bounds road strips at local x -3 and 12, outside the playfield columns.
			road.oobRoads = new[] { Make("oobLeft", true, road.gameObject, -3).transform, Make("oobRight", true, road.gameObject, 12).transform };
			foreach (Transform side in road.oobRoads) Paint(side.gameObject, road.blankMat);
			f.slicePrefabs[i] = road.gameObject;
		}
		foreach (int i in new[] { 22, 23 })
		{
			Tesla tesla = SlicePrefab<Tesla>("tesla" + i, floor, doubles);
			// Of the two tesla slices, only index 22 has tiles.
			tesla.hasTiles = i == 22;
			tesla.tileMat = new Material("tiles");
			tesla.doors = Blanks("door", 4);
			tesla.roofPieces = Blanks("roof", 3);
			f.slicePrefabs[i] = tesla.gameObject;
		}
		// The camp's special list holds the same laser prefab twice, plus the turret.
		f.slicePrefabs[24] = SlicePrefab<Camp>("camp", floor, new[] { campLaser, campLaser, turret }).gameObject;

		f.burningCarPrefabs = new Object[] { Car<global::Car>("parkedCar") };
		f.regularVehiclePrefabs = new Object[] { Car<RegularCar>("sedan"), Car<RegularCar>("van") };
		f.emergencyVehiclePrefabs = new Object[] { Car<CopCar>("copCar") };
		f.flippedCarPrefabs = Blanks("flippedCar", 1);
		f.gasStationPrefabs = new Object[5];
		for (int i = 0; i < 5; i++) f.gasStationPrefabs[i] = Solid("gasStation" + i);

		GameObject flames = Blank("flames");
		Box(flames, 0, 1, true, 0);
		With<PlayerDamagingCollider>(flames);
		f.flameEmitterPrefab = Blank("flameEmitter");
		With<FlameEmitter>((GameObject)f.flameEmitterPrefab).flamePrefab = flames;
		With<ParticleSystem>(Make("flameParticles", true, (GameObject)f.flameEmitterPrefab));

		GameObject barrel = WithBurner(Blank("barrel"));
		With<RollingBarrel>(barrel).radius = 0.4f;
		f.barrelEmitterPrefab = Blank("barrelEmitter");
		With<BarrelEmitter>((GameObject)f.barrelEmitterPrefab).barrelPrefab = barrel;

		f.buildingPrefabs = Blanks("building", 6);
		f.mausoleumPrefab = Solid("mausoleum");
		GameObject swingPrefab = Blank("swing");
		Box(swingPrefab, 0.5f, 1, false, Obstacles);
		With<SwingCreaker>(swingPrefab).creakSounds = new[] { new AudioClip("creak0", 0.5f), new AudioClip("creak1", 0.5f), new AudioClip("creak2", 0.5f) };
		Audio(swingPrefab);
		f.swingPrefab = swingPrefab;
		f.fountainPrefab = Blank("fountain");
		f.polePrefabs = Blanks("pole", 2);
		f.logPrefabs = Blanks("log", 2);

		f.pickupPrefabs = new Object[4];
		// Index 0 is named "coin" and indices 1 to 3 "powerup1" to "powerup3". Each carries a
		// Pickup, which is what Rows marks as $.
		for (int i = 0; i < 4; i++) With<Pickup>((GameObject)(f.pickupPrefabs[i] = Blank(i == 0 ? "coin" : "powerup" + i)));
		f.weaponPickupPrefabs = new Object[7];
		// Each name comes from casting the index 0 to 6 to WeaponType.
		for (int i = 0; i < 7; i++) With<Pickup>((GameObject)(f.weaponPickupPrefabs[i] = Blank(((WeaponType)i) + "Pickup")));

		f.zombieScoreTagPrefab = Blank("scoreTag");
		f.lineFaderPrefab = Blank("lineFader");
		f.zombieShockPrefab = Blank("zombieShock");
		f.nuclearMonsterPrefab = Blank("nuclearMonster");

		f.lightningEffectPrefab = Blank("lightning");
		With<LineRenderer>((GameObject)f.lightningEffectPrefab);
		With<LightningEffect>((GameObject)f.lightningEffectPrefab);
		GameObject coil = Blank("teslaCoil");
		TeslaCoil teslaCoil = With<TeslaCoil>(coil);
		teslaCoil.emitter = Point(coil, "emitter", 2, 0);
		teslaCoil.startColor = new Color(0.6f, 0.6f, 1);
		teslaCoil.endColor = new Color(1, 1, 1, 0);
		teslaCoil.sparks = new[] { With<ParticleSystem>(Make("spark0", true, coil)), With<ParticleSystem>(Make("spark1", true, coil)) };
		f.teslaCoilPrefab = coil;
		f.glowEffectPrefab = Blank("glow");
		With<GlowEffect>((GameObject)f.glowEffectPrefab);
		GameObject shock = Blank("groundShock");
		GroundShockEffect shockEffect = With<GroundShockEffect>(shock);
		shockEffect.damage = Make("damage", true, shock);
		Box(shockEffect.damage, 0.5f, 0.9f, true, 0);
		With<PlayerDamagingCollider>(shockEffect.damage);
		With<ParticleSystem>(Make("shockParticles", true, shock));
		f.groundShockEffectPrefab = shock;

		GameObject tadpole = Blank("tadpoleMonster");
		TadpoleMonster monster = With<TadpoleMonster>(tadpole);
		monster.hiddenPose = "hidden";
		monster.attackAnimation = "attack";
		// In the 1-second attack clip, surface audio plays at 0, spit and particles fire together
		// at 0.4, and dive audio plays at 0.8.
		Clips(tadpole, Clip("hidden", 0.1f), Clip("attack", 1, Event(0, "PlaySurfaceAudio"), Event(0.4f, "Spit"), Event(0.4f, "PlayParticles"), Event(0.8f, "PlayDiveAudio")));
		monster.spitProjectile = enemyBullet;
		monster.mouthTransform = Point(tadpole, "mouth", 0.6f, 0.3f);
		monster.spitAudio = new AudioClip("spit", 0.3f);
		monster.surfaceAudio = new AudioClip("surface", 0.3f);
		monster.diveAudio = new AudioClip("dive", 0.3f);
		monster.minAttackCooldown = 2;
		monster.maxAttackCooldown = 4;
		Audio(tadpole);
		GameObject splash = Make("splash", true, tadpole);
		With<ParticleSystem>(splash);
		With<ParticleFix>(splash);
		f.tadpoleMonsterPrefab = tadpole;

		// The hero beam follows the player with two lines. Build reads both fields when it equips
		// the heroes.
		heroBeam = Beam("heroBeam", true, 2);
		heroProjectile = HeroProjectile();
	}

	// ---- The scene's objects.

	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) { return Make(name, false, parent, x, y, z); }

	// Loads the scene: every object made, its fields set, then all woken together.
	public static Scene Build()
	{
		Scene scene = new Scene();
		// The project's physics settings: the player's shots pass the player and each other.
		Physics.IgnoreLayerCollision(PlayerShots, Player);
		Physics.IgnoreLayerCollision(PlayerShots, PlayerShots);
		// Every object from here to EndLoad belongs to the load, and EndLoad comes last, once
		// every field is set.
		HostLoop.BeginLoad();
		With<GameData>(Obj("GameData"));
		scene.services = With<GameServiceManager>(Obj("GameServices"));
		scene.factory = With<PrefabFactory>(Obj("PrefabFactory"));
		// Must run before the player setup, which reads heroBeam and heroProjectile, and before
		// the swing is instantiated from its prefab.
		scene.MakePrefabs(scene.factory);
		With<LevelGenerator>(Obj("Level"));
		GameObject sounds = Obj("Sounds");
		With<SoundsManager>(sounds).clips = new[] { new AudioClip("shot", 0.2f) };
		Audio(sounds);

		// The player stands before the first row, facing it.
		GameObject player = Obj("Player", null, 5, 0, -1);
		Box(player, 0.5f, 0.8f, false, Player);
		scene.player = With<MainPlayer>(player);
		GameObject beamHero = Obj("BeamHero", player);
		scene.beamHero = With<BeamHero>(beamHero);
		scene.beamHero.primaryAttackTransform = Obj("attackPoint", beamHero, 0, 0.5f, 0.5f).transform;
		Obj("attackPoint2", scene.beamHero.primaryAttackTransform.gameObject, 0.2f);
		scene.beamHero.primaryAttackEffect = scene.heroBeam;
		scene.beamHero.primaryAttackImpactEffect = Blank("impact");
		// A fresh gib prefab is made here, since Gibs is an instance method.
		scene.beamHero.primaryAttackDestructionEffect = scene.Gibs<Gibs>("zombieGibs", 1);
		scene.beamHero.waitTime = 0.1f;
		scene.beamHero.primaryAttackSound = new AudioClip("zap", 0.3f);
		Audio(beamHero);
		GameObject projectileHero = Obj("ProjectileHero", player);
		scene.projectileHero = With<ProjectileHero>(projectileHero);
		scene.projectileHero.primaryAttackTransform = Obj("muzzle", projectileHero, 0, 0.5f, 0.6f).transform;
		scene.projectileHero.primaryAttackEffect = scene.heroProjectile;
		scene.projectileHero.primaryAttackSound = new AudioClip("throw", 0.3f);
		Audio(projectileHero);
		scene.weapon = With<ProjectileWeapon>(player);
		scene.weapon.weaponType = WeaponType.Shotgun;
		// The shotgun starts with 2 ammo and fires 3 shots per tap, spread over 30 degrees.
		scene.weapon.ammo = 2;
		scene.weapon.concurrentShots = 3;
		scene.weapon.spreadAngle = 30;
		scene.weapon.projectileObject = scene.heroProjectile;
		// The beam hero starts equipped; Program switches to the projectile hero at 3 seconds.
		scene.player.hero = scene.beamHero;
		scene.player.weapon = scene.weapon;

		// The camera starts above and behind the player's start at (5,0,-1).
		GameObject camera = Obj("Camera", null, 5, 8, -6);
		With<Camera>(camera);
		scene.cameraFollow = With<CameraFollow>(camera);

		// HUD
		GameObject hearts = Obj("Hearts");
		scene.hearts = With<HeartScript>(hearts);
		scene.hearts.heart1 = Obj("heart1", hearts);
		scene.hearts.heart2 = Obj("heart2", hearts);
		scene.hearts.heart3 = Obj("heart3", hearts);
		scene.hearts.heart4 = Obj("heart4", hearts);
		scene.hearts.heart5 = Obj("heart5", hearts);
		scene.hearts.bloodAnim = Clips(Obj("blood", hearts), Clip("blood", 0.5f));
		GameObject powerups = Obj("Powerups");
		scene.powerups = With<PowerupsGUI>(powerups);
		Audio(powerups).clip = new AudioClip("powerup", 0.3f);
		// Ten items in the order assigned below, each starting at y -50 with its own meter image.
		PowerupGUIItem[] items = new PowerupGUIItem[10];
		for (int i = 0; i < items.Length; i++)
		{
			GameObject item = Obj("powerup" + i, powerups, 0, -50);
			items[i] = With<PowerupGUIItem>(item);
			items[i].meterFill = With<Image>(Obj("meter", item));
		}
		scene.powerups.pistolItem = items[0];
		scene.powerups.m16Item = items[1];
		scene.powerups.shotgunItem = items[2];
		scene.powerups.laserItem = items[3];
		scene.powerups.rpgItem = items[4];
		scene.powerups.chainsawItem = items[5];
		scene.powerups.lightningItem = items[6];
		scene.powerups.speedupItem = items[7];
		scene.powerups.shieldItem = items[8];
		scene.powerups.magnetItem = items[9];
		GameObject charButton = Obj("CharacterButton");
		With<Image>(charButton).color = new Color(0.5f, 0.5f, 0.5f);
		scene.flashButton = With<ButtonFlashCharacter>(charButton);
		scene.flashButton.flashColor = new Color(1, 1, 0);

		// Shop, ads, promo, sharing
		GameObject shop = Obj("Shop");
		scene.purchaser = With<Purchaser>(shop);
		Audio(shop).clip = new AudioClip("kaching", 0.5f);
		scene.specialOffer = Obj("SpecialOffer", shop);
		scene.specialOfferPrice = With<Text>(Obj("price", scene.specialOffer));
		// These Purchaser fields are set through Set, which also reaches non-public fields.
		Set(scene.purchaser, "scrollItems", With<ScrollBox3D>(Obj("ScrollItems", shop)));
		Set(scene.purchaser, "specialOfferObj", scene.specialOffer);
		Set(scene.purchaser, "specialOfferPrice", scene.specialOfferPrice);
		UnityPurchasing.prices["ch_stark_plus_noads"] = "$2.99";
		UnityPurchasing.prices["ch_noads"] = "$0.99";
		scene.ads = With<AdController>(Obj("Ads"));
		scene.adConfig = With<WizWebsite>(Obj("AdConfig"));
		scene.adConfig.url = Www("adConfig.txt");
		scene.adConfig.recievingObj = scene.ads.gameObject;
		GameObject promo = Obj("PromoButton");
		scene.promo = With<PromoButton>(promo);
		scene.promo.objectToTexture = Obj("icon", promo);
		Paint(scene.promo.objectToTexture, new Material("promoIcon"));
		scene.promo.textureQueryUrl = Www("promoIcon.png");
		scene.promo.destinationQueryUrl_and = Www("promoLink.txt");
		scene.promo.destinationQueryUrl_ios = Www("promoLink.txt");
		scene.promo.destinationQueryUrl_amz = Www("promoLink.txt");
		scene.recording = With<RecordingManager>(Obj("Recording"));
		GameObject deathCamera = Obj("DeathCamera");
		// Renders into a 320x180 texture with a 16-bit depth buffer.
		With<Camera>(deathCamera).targetTexture = new RenderTexture(320, 180, 16);
		scene.deathCamera = With<DeathCamera>(deathCamera);

		// Gamepad controls: the breakdown waits inactive until the screen opens it.
		GameObject breakdown = Obj("ButtonsBreakdown");
		scene.padBreakdown = With<GamePadButtonsThing>(breakdown);
		breakdown.SetActive(false);
		scene.padScreen = With<GamePadButtonsScreen>(Obj("ButtonsScreen"));
		scene.padScreen.gamePadButtonsObj = breakdown;

		// Small behaviours
		GameObject blinker = Obj("Blinker", null, -2, 0, 3);
		scene.blinker = With<Blinker>(blinker);
		// One blink cycle lasts 0.7 seconds on and 0.6 off, 1.3 seconds in all.
		scene.blinker.onPeriod = 0.7f;
		scene.blinker.offPeriod = 0.6f;
		GameObject bulb = Obj("bulb", blinker);
		Paint(bulb, new Material("bulb"));
		With<Light>(bulb);
		// An instance of the swing prefab at (-3,0,6), the same spot where Program drops the tire.
		scene.swing = ((GameObject)Object.Instantiate(scene.factory.swingPrefab, new Vector3(-3, 0, 6), Quaternion.identity)).GetComponent<SwingCreaker>();
		// Events that take an int pass it through the clip; StopEmission is given none.
		scene.dock = Floating<BoatDock>("BoatDock", Clip("dock", 1, Event(0.1f, "PlaySound", 0), Event(0.2f, "PlaySound", 5), Event(0.3f, "StartEmission", 20), Event(0.6f, "PlayFloaterSound", 0), Event(0.9f, "StopEmission")));
		scene.dock.animatedFloater = With<AnimatedFloater>(Obj("boat", scene.dock.gameObject));
		scene.dock.sounds = new[] { new AudioClip("rope", 0.4f) };
		scene.toxic = Floating<ToxicPlatform>("ToxicPlatform", Clip("bubble", 1, Event(0.1f, "PlaySound", 1), Event(0.2f, "PlaySound", 9), Event(0.3f, "SetWasteEmission", 15)));
		scene.toxic.animatedFloater = With<AnimatedFloater>(Obj("raft", scene.toxic.gameObject));
		scene.toxic.sounds = new[] { new AudioClip("bubble0", 0.3f), new AudioClip("bubble1", 0.3f) };
		scene.keep = With<KeepAround>(Obj("KeepAround"));
		HostLoop.EndLoad();
		return scene;
	}

	/// <summary>
	/// Both floating objects stand at (12,0,8). Each has its animation, audio and a particle child,
	/// and the T component is added last.
	/// </summary>
	static T Floating<T>(string name, AnimationClip clip) where T : Component
	{
		GameObject g = Obj(name, null, 12, 0, 8);
		Clips(g, clip);
		Audio(g);
		GameObject particles = Obj("particles", g);
		With<ParticleSystem>(particles);
		With<ParticleFix>(particles);
		return With<T>(g);
	}
}
