/*
 * Drives the combat code through HostLoop, one frame at a time, and checks what comes out of it.
 * It covers enemies attacking, turning and waiting out cooldowns, zombies hopping between columns,
 * the heroes' beams and shots, the spreading weapon, beam shapes and fades, gibs, grenades and
 * TNT. A typical test builds rows with World.AloneWith and places enemies with Put. It then
 * advances time with HostLoop.StepFrame or World.Run and reads GameData.playerHealth, World.Kills
 * and the live objects. The scene, the player's hero and weapon, and the health are shared between
 * tests. So most tests end with World.Clear, and tests that switch to the projectile hero switch
 * back to the beam hero before they finish.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class CombatTests
{
	// An enemy of a kind (0 zombie, 1 gunner, 2 grenadier, 3 harpoonist, 4 TNT thrower) put by
	// Populate on column x, every other column claimed so that it stays there.
	static Enemy Put(Slice row, int x, int kind)
	{
		// Column x is the only unclaimed column when Populate runs, so the enemy it adds can only
		// take that column.
		for (int i = 0; i < 10; i++) if (i != x) row.Claim(i);
		row.Populate(1, 1, false, kind);
		// Takes the last entry of row.enemies as the enemy Populate just added, even if the row
		// held enemies before.
		return row.enemies.Last();
	}

	/// <summary>
	/// Gives the signed turn from a to b in whole degrees, from the difference of each vector's
	/// atan2(x, z); 57.29578 is degrees per radian. For example, forward (0,0,1) against (sin 10°,
	/// 0, cos 10°) gives 0.1745 rad, which is 10.
	/// </summary>
	static float Angle(Vector3 a, Vector3 b) { return Mathf.Round((float)(System.Math.Atan2(b.x, b.z) - System.Math.Atan2(a.x, a.z)) * 57.29578f); }

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	public void ArmedEnemiesInRangeHurtThePlayerAndTheHeartsShowIt(int kind)
	{
		// Kinds 1 to 4 are the armed enemies; each one stands on column 5 of the row
		// World.AloneWith returns.
		Enemy enemy = Put(World.AloneWith(), 5, kind);
		GameData.playerHealth = 4;
		// Steps at most 300 frames, until the first hit lands, then one frame more; health must
		// still be exactly 3 after that extra frame.
		for (int frame = 0; frame < 300 && GameData.playerHealth == 4; frame++) HostLoop.StepFrame();
		HostLoop.StepFrame();
		Assert.Equal(3, GameData.playerHealth);
		// The attacker must end up facing -z.
		Assert.Equal(Vector3.back, enemy.transform.forward);
		HeartScript hearts = World.Scene.hearts;
		// With 3 health, the first three of the five hearts stay active and the last two are
		// hidden.
		Assert.Equal(new[] { true, true, true, false, false }, new[] { hearts.heart1, hearts.heart2, hearts.heart3, hearts.heart4, hearts.heart5 }.Select(h => h.activeSelf));
		World.Clear();
	}

	[Fact]
	public void EnemiesOutOfRangeOrSightTurnToTheGridAndHoldFire()
	{
		// The row at 999, with an obstacle on column 5, stands in front of the default row's
		// gunner, which is put on that same column next.
		World.AloneWith(999).createObstacle(5, 1, 0);
		Enemy behindCover = Put(World.AloneWith(), 5, 1);
		// This gunner is on a row at 1005 and has no cover; the test expects it to be out of
		// range.
		Enemy outOfRange = Put(World.AloneWith(1005), 5, 1);
		GameData.playerHealth = 4;
		World.Run(3);
		// After 3 seconds, neither gunner may have damaged the player or fired a projectile.
		Assert.Equal(4, GameData.playerHealth);
		Assert.Empty(World.Near<EnemyProjectile>());
		Assert.Equal(Vector3.back, behindCover.transform.forward);
		Assert.Equal(Vector3.back, outOfRange.transform.forward);
		World.Clear();
	}

	[Fact]
	public void AnEnemyWaitsOutItsCooldownBetweenAttacks()
	{
		Enemy gunner = Put(World.AloneWith(), 5, 1);
		// Setting both bounds to 2 removes the randomness from the period; the gaps asserted below
		// are 3 s, so each attack cycle runs a second longer than this period.
		gunner.minPrimaryAttackPeriod = gunner.maxPrimaryAttackPeriod = 2;
		GameData.playerHealth = 4;
		List<float> hits = new List<float>();
		// Records the Time.time of every frame in which health drops; exactly three such frames
		// must occur in the 480 steps.
		for (int frame = 0; frame < 480; frame++)
		{
			int health = GameData.playerHealth;
			HostLoop.StepFrame();
			if (GameData.playerHealth < health) hits.Add(Time.time);
		}
		Assert.Equal(3, hits.Count);
		Assert.InRange(hits[1] - hits[0], 2.95f, 3.05f);
		Assert.InRange(hits[2] - hits[1], 2.95f, 3.05f);
		World.Clear();
	}

	[Fact]
	public void ZombiesHopToAFreeNeighbourAndAKillingHitCountsOnce()
	{
		Slice row = World.AloneWith();
		Enemy zombie = Put(row, 5, 0);
		// Column 6 gets an obstacle, so once 4 and 6 are unclaimed, 4 is the one free neighbour
		// the zombie can hop to.
		row.createObstacle(6, 1, 0);
		row.Unclaim(4);
		row.Unclaim(6);
		// The claim moves to column 4 as soon as the hop starts, and column 5 frees at once; the
		// body only reaches x 4 over the next 0.3 s.
		for (int frame = 0; frame < 240 && zombie.curClaim == 5; frame++) HostLoop.StepFrame();
		Assert.False(row.IsFree(4));
		Assert.True(row.IsFree(5));
		World.Run(0.3f);
		Assert.Equal(4, zombie.transform.position.x, 3);

		// With 2 health, the first hit leaves the zombie alive (false) and the second kills it
		// (true). A third hit on the dead zombie must give false again, so the kill is counted
		// once.
		zombie.health = 2;
		GameObject gibs = World.Scene.beamHero.primaryAttackDestructionEffect;
		int pieces = HostLoop.Live<Gibs>().Count(g => g.name.StartsWith(gibs.name));
		Assert.False(zombie.Damage(1, zombie.transform.position, Vector3.up, gibs, false));
		Assert.True(zombie.Damage(1, zombie.transform.position, Vector3.up, gibs, false));
		Assert.False(zombie.Damage(1, zombie.transform.position, Vector3.up, gibs, false));
		// Exactly one new gibs piece named after the effect appears, from the killing hit only.
		Assert.Equal(pieces + 1, HostLoop.Live<Gibs>().Count(g => g.name.StartsWith(gibs.name)));
		// The kill frees column 4 at once, but the zombie object is only gone after the next
		// frame.
		Assert.True(row.IsFree(4));
		HostLoop.StepFrame();
		Assert.True(zombie == null);
		World.Clear();
	}

	[Fact]
	public void TheTadpoleSurfacesInADeathLaneFacingAwayAndSpitsAtThePlayer()
	{
		Slice row = World.AloneWith();
		// The obstacle makes column 2 the only lane GetRandomDeathIndex can return, so the monster
		// has to surface at x 2.
		row.createObstacle(2, 1, 0);
		TadpoleMonster monster = TadpoleMonster.Create(row);
		GameData.playerHealth = 4;
		for (int frame = 0; frame < 600 && GameData.playerHealth == 4; frame++) HostLoop.StepFrame();
		Assert.Equal(3, GameData.playerHealth);
		Assert.Equal(2, monster.transform.position.x);
		Assert.Equal("attack", monster.GetComponent<Animation>().lastPlayed);
		// A negative dot product means the monster's forward points away from the player.
		Assert.True(Vector3.Dot(monster.transform.forward, World.Scene.player.transform.position - monster.transform.position) < 0);
		World.Clear();
	}

	[Fact]
	public void TheBeamHitsTheNearestFirstStopsUnlessItPiercesAndCountsEachKillOnce()
	{
		Scene scene = World.Scene;
		BeamHero hero = scene.beamHero;
		scene.player.hero = hero;
		scene.player.weapon = null;
		Slice cover = World.AloneWith(999);
		// The zombies stand on the default row, then at 1001 and 1002, all on column 5, behind the
		// cover row at 999, which is still empty.
		Enemy first = Put(World.AloneWith(), 5, 0), third = Put(World.AloneWith(1001), 5, 0), second = Put(World.AloneWith(1002), 5, 0);
		int kills = World.Kills();
		// With no weapon, the tap fires the beam hero's attack straight ahead (+z).
		scene.player.Tap(Vector3.forward);
		World.Run(0.15f);
		Assert.True(first == null && third != null);
		Assert.Equal(kills + 1, World.Kills());
		// Only the nearest zombie dies, and two Beam objects are live after the shot.
		Assert.Equal(2, World.Near<Beam>().Count);
		// Both beams end where the ray met the first enemy's box, not past it.
		Assert.All(World.Near<Beam>(), b => Assert.InRange(b.beamLines[0].lineRenderer.positions.Last().z, 999.55f, 999.65f));
		// Both beams fade and go within the next 0.3 s.
		World.Run(0.3f);
		Assert.Empty(World.Near<Beam>());

		// A piercing beam goes on through enemies and pierceable obstacles, and hits an enemy
		// with two colliders once; a solid obstacle stops it.
		cover.createObstacle(5, 1, 0);
		Obstacle rock = cover.GetComponentInChildren<Obstacle>();
		rock.pierceable = true;
		// An extra box half a unit up gives this zombie two colliders on the beam's path; with 2
		// health, ending at 1 shows it was hit once.
		second.gameObject.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
		second.health = 2;
		hero.primaryAttackPiercing = Piercing.PIERCE;
		scene.player.Tap(Vector3.forward);
		World.Run(0.15f);
		// The piercing shot passes the pierceable rock, kills the zombie at 1001 and hurts the one
		// at 1002, so kills rise by one more.
		Assert.True(third == null);
		Assert.Equal(1, second.health);
		Assert.Equal(kills + 2, World.Kills());
		// Once the rock is solid, the next piercing shot must stop at it and leave the zombie at
		// 1002 on 1 health.
		rock.pierceable = false;
		scene.player.Tap(Vector3.forward);
		World.Run(0.15f);
		// Piercing is turned off before the last assert, so a failing check still leaves the
		// shared hero as the other tests expect it.
		hero.primaryAttackPiercing = Piercing.NONE;
		Assert.Equal(1, second.health);
		World.Clear();
	}

	[Fact]
	public void TheProjectileHerosShotSpinsKeepsItsLevelsPartsAndBreaksAnObstacle()
	{
		Scene scene = World.Scene;
		scene.player.hero = scene.projectileHero;
		scene.player.weapon = null;
		Slice row = World.AloneWith(999);
		// The crate must take two shots: one hit leaves it on 1 health, and the second shot
		// destroys it.
		row.createObstacle(5, 0, 0, 2);
		Obstacle crate = row.GetComponentInChildren<Obstacle>();
		scene.player.Tap(Vector3.forward);
		HostLoop.StepFrame();
		Projectile shot = World.Near<Projectile>().Single();
		// The shot carries exactly one part, named shell, which must have turned after one more
		// frame.
		ProjectileComponent part = shot.GetComponentsInChildren<ProjectileComponent>().Single();
		Assert.Equal("shell", part.name);
		HostLoop.StepFrame();
		Assert.NotEqual(Quaternion.identity, part.transform.localRotation);
		World.Run(0.3f);
		// Within 0.3 s the shot has hit the crate and is gone.
		Assert.True(shot == null);
		Assert.Equal(1, crate.health);
		scene.player.Tap(Vector3.forward);
		World.Run(0.3f);
		Assert.True(crate == null);
		scene.player.hero = scene.beamHero;
		World.Clear();
	}

	[Fact]
	public void AHeroShotKillsTheEnemyItHitsAndEnemyBulletsDoNot()
	{
		Scene scene = World.Scene;
		scene.player.hero = scene.projectileHero;
		scene.player.weapon = null;
		Enemy zombie = Put(World.AloneWith(), 5, 0);
		// An enemy bullet starts a unit in front of the zombie and half a unit up, flying +z into
		// it; the zombie must survive that bullet.
		Object.Instantiate(scene.enemyBullet).GetComponent<EnemyProjectile>().Init(zombie.transform.position + new Vector3(0, 0.5f, -1), Vector3.forward);
		int kills = World.Kills();
		World.Run(0.3f);
		Assert.True(zombie != null);
		scene.player.Tap(Vector3.forward);
		World.Run(0.3f);
		Assert.True(zombie == null);
		Assert.Equal(kills + 1, World.Kills());
		scene.player.hero = scene.beamHero;
		World.Clear();
	}

	[Fact]
	public void TheWeaponsShotsHitWhatIsInTheirWayAndTheRestGoAfterTheirTimeToLive()
	{
		Scene scene = World.Scene;
		Slice row = World.AloneWith(1005);
		// The zombie stands on column 6 and a 1-health crate on column 4 of the row at 1005, in
		// the path of the weapon's spread.
		Enemy zombie = Put(row, 6, 0);
		row.createObstacle(4, 0, 0, 1);
		Obstacle crate = row.GetComponentInChildren<Obstacle>();
		// Two ammo and one tap fire the three-shot spread checked in the spread test below.
		scene.weapon.ammo = 2;
		scene.player.weapon = scene.weapon;
		int kills = World.Kills();
		scene.player.Tap(Vector3.forward);
		// After 1 s the crate and the zombie are both gone, and only the zombie adds a kill.
		World.Run(1);
		Assert.True(crate == null && zombie == null);
		Assert.Equal(kills + 1, World.Kills());
		// The one shot that missed is still live past z 1015 at 1.95 s after the tap and gone by
		// 2.05 s, so its time to live ends in that window.
		Projectile miss = World.Near<Projectile>().Single();
		World.Run(0.95f);
		Assert.True(miss != null && miss.transform.position.z > 1015);
		World.Run(0.1f);
		Assert.True(miss == null);
		scene.player.weapon = null;
		World.Clear();
	}

	[Fact]
	public void ThePlayersShotsPassThePlayerAndEachOther()
	{
		Scene scene = World.Scene;
		World.AloneWith();
		scene.weapon.ammo = 2;
		scene.player.weapon = scene.weapon;
		scene.player.Tap(Vector3.forward);
		World.Run(0.1f);
		// All three shots of the spread are still live after 0.1 s, so none of them stopped on the
		// player or on another shot.
		Assert.Equal(3, World.Near<Projectile>().Count);
		scene.player.weapon = null;
		scene.player.hero = scene.projectileHero;
		scene.player.Tap(Vector3.back);
		World.Run(0.3f);
		// A projectile-hero shot fired toward -z must be below z 996 within 0.3 s instead of
		// ending on the player.
		Assert.True(World.Near<Projectile>().Single(p => p.transform.forward == Vector3.back).transform.position.z < 996);
		scene.player.hero = scene.beamHero;
		World.Clear();
	}

	[Fact]
	public void TheWeaponSpreadsItsShotsReportsItsAmmoAndSaysWhenItIsEmpty()
	{
		Scene scene = World.Scene;
		World.AloneWith();
		scene.weapon.ammo = 2;
		scene.player.weapon = scene.weapon;
		AudioSource sounds = Object.FindObjectOfType<SoundsManager>().GetComponent<AudioSource>();
		int played = sounds.played.Count;
		scene.player.Tap(Vector3.forward);
		List<Projectile> shots = World.Near<Projectile>();
		// The three shots leave at -10, 0 and 10 degrees from forward, in sorted order.
		Assert.Equal(new float[] { -10, 0, 10 }, shots.Select(p => Angle(Vector3.forward, p.transform.forward)).OrderBy(a => a));
		// The whole volley plays one sound on the SoundsManager's AudioSource.
		Assert.Equal(played + 1, sounds.played.Count);
		PowerupGUIItem meter = scene.powerups.shotgunItem;
		// One of the two ammo is spent, so the meter shows 1 / 2 = 0.5 and the weapon is still
		// held.
		Assert.Equal(0.5f, meter.meterFill.fillAmount);
		Assert.Same(scene.weapon, scene.player.weapon);
		scene.player.Tap(Vector3.forward);
		// The second tap spends the last ammo: the player drops the weapon and the meter falls to
		// 0, then the meter's item hides within 1 s.
		Assert.Null(scene.player.weapon);
		Assert.Equal(0, meter.meterFill.fillAmount);
		World.Run(1);
		Assert.False(meter.gameObject.activeSelf);
		// The shots from both volleys are still live, so they are removed here.
		foreach (Projectile p in World.Near<Projectile>()) Object.Destroy(p.gameObject);
		World.Clear();
	}

	[Theory]
	[InlineData(Beam.BeamType.STRAIGHT, false, false)]
	[InlineData(Beam.BeamType.HSIN, true, false)]
	[InlineData(Beam.BeamType.VSIN, false, true)]
	[InlineData(Beam.BeamType.NOISE, true, false)]
	[InlineData(Beam.BeamType.SPIRAL, true, true)]
	public void BeamShapesFadeFollowTheirTransformAndGoAfterTheLongestFade(Beam.BeamType type, bool sideways, bool upwards)
	{
		// Builds a bare beam from the prefab; the test sets its first line's shape and calls Init
		// itself.
		Beam beam = ((GameObject)Object.Instantiate(World.Scene.heroBeam)).GetComponent<Beam>();
		beam.beamLines[0].beamType = type;
		Transform follow = new GameObject("follow").transform;
		// The beam runs 10 units along +z at height 1, and it is tied to a transform that starts
		// at the origin.
		beam.Init(new Vector3(0, 1, 1000), new Vector3(0, 1, 1010), 0, follow);
		LineRenderer line = beam.beamLines[0].lineRenderer;
		// A shape counts as sideways if any point leaves x 0, and as upwards if any point leaves y
		// 1. STRAIGHT is neither, HSIN and NOISE are sideways, VSIN is upwards, and SPIRAL is
		// both.
		Assert.Equal(sideways, line.positions.Any(p => Mathf.Abs(p.x) > 1e-3f));
		Assert.Equal(upwards, line.positions.Any(p => Mathf.Abs(p.y - 1) > 1e-3f));
		// Moving the followed transform 2 units along +z must move the beam's end from 1010 to
		// about 1012.
		follow.position = new Vector3(0, 0, 2);
		World.Run(0.1f);
		Assert.True(line.startColor.a < 1);
		Assert.True(beam.beamLines[1].lineRenderer == null);
		Assert.InRange(line.positions[line.positions.Length - 1].z, 1011.9f, 1012.1f);
		// At 0.35 s in all, the last fade is over and the beam is gone.
		World.Run(0.25f);
		Assert.True(beam == null);
		Object.Destroy(follow.gameObject);
	}

	[Fact]
	public void BeamPointCountsNeverDropBelowTwo()
	{
		Beam beam = ((GameObject)Object.Instantiate(World.Scene.heroBeam)).GetComponent<Beam>();
		// A request for 1 point is raised to 2 on every line.
		beam.SetNumPoints(1);
		Assert.All(beam.beamLines, l => Assert.Equal(2, l.numPoints));
		beam.SetNumPoints(10);
		// 10 × 3.55 = 35.5 comes out as 35, so the product is rounded down.
		beam.MulNumPoints(3.55f);
		Assert.All(beam.beamLines, l => Assert.Equal(35, l.numPoints));
		// 35 × 0.01 = 0.35 is again raised to the floor of 2.
		beam.MulNumPoints(0.01f);
		Assert.All(beam.beamLines, l => Assert.Equal(2, l.numPoints));
		Object.Destroy(beam.gameObject);
	}

	[Fact]
	public void GibsSleepOrGibAndMakeASoundAtMostEveryHalfSecond()
	{
		Gibs prefab = World.Scene.tireGib.GetComponent<Gibs>();
		// startAsleep is set on the prefab only around this one Instantiate, so just the copy
		// starts asleep and the shared prefab goes back to false.
		prefab.startAsleep = true;
		Gibs gibs = ((GameObject)Object.Instantiate(World.Scene.tireGib, new Vector3(0, 5, 1000), Quaternion.identity)).GetComponent<Gibs>();
		prefab.startAsleep = false;
		Rigidbody body = gibs.GetComponent<Rigidbody>();
		// An asleep gib is kinematic, takes no collisions, has its collider off, and ignores
		// forces.
		Assert.True(body.isKinematic && !body.detectCollisions && !gibs.GetComponent<Collider>().enabled);
		gibs.AddForce(Vector3.right * 100);
		Assert.Equal(Vector3.zero, body.velocity);

		gibs.StartGibbing();
		Assert.True(gibs.IsGibbing() && !body.isKinematic && gibs.GetComponent<Collider>().enabled);
		gibs.AddForce(Vector3.right * 100);
		// 2 is what the stub's Rigidbody.AddForce gives for 100 on a body of mass 1: 100 × 0.02 /
		// 1.
		Assert.Equal(2, body.velocity.x, 3);
		AudioSource audio = gibs.GetComponent<AudioSource>();
		gibs.SendMessage("OnCollisionEnter", new Collision());
		World.Run(0.3f);
		// A second contact 0.3 s after the first plays no sound; a third, 0.6 s after the first,
		// does.
		gibs.SendMessage("OnCollisionEnter", new Collision());
		Assert.Single(audio.played);
		World.Run(0.3f);
		gibs.SendMessage("OnCollisionEnter", new Collision());
		Assert.Equal(2, audio.played.Count);
		// The gib is gone by 2.1 s after StartGibbing.
		World.Run(1.5f);
		Assert.True(gibs == null);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void GrenadesAndTntExplodeAtTheirTimeAndTheExplosionGoes(bool tnt)
	{
		World.AloneWith();
		// The grenade or TNT starts 100 units above the row.
		Gibs thrown = tnt ? (Gibs)TNT.Create(new Vector3(0, 100, 1000), Quaternion.identity) : Grenade.Create(new Vector3(0, 100, 1000), Quaternion.identity);
		// Nothing explodes 0.05 s before ttl; 0.05 s later there is exactly one explosion and the
		// thrown object is gone.
		World.Run(thrown.ttl - 0.05f);
		Assert.Empty(World.Near<Explosion>());
		World.Run(0.05f);
		Assert.Single(World.Near<Explosion>());
		Assert.True(thrown == null);
		World.Run(0.6f);
		// The explosion itself is gone within 0.6 s.
		Assert.Empty(World.Near<Explosion>());
		World.Clear();
	}
}
