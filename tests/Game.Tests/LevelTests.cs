/*
 * Checks the level generator and the level's hazards. It covers the rows built at the start, a
 * walkable way from the first row to the last, the rules of each section's row builders, and
 * moving or damaging things such as cars, lasers, turrets, Tesla coils, flames and barrels.
 * FirstClosedRow tests walkability as a flood fill from row to row. At picks out a row's
 * components on one column. Tests that build rows of their own put them at z 1000 and beyond, and
 * remove them with World.Clear or World.Discard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests
{
	static List<Slice> Level { get { Scene s = World.Scene; return LevelGenerator.rows; } }

	static List<T> At<T>(Slice row, int x) where T : Component
	{
		// Matches components by their x rounded to a whole column and leaves out the row's own
		// object; column -1 picks up what stands just left of the grid.
		return row.GetComponentsInChildren<T>().Where(c => Mathf.Round(c.transform.position.x) == x && c.gameObject != row.gameObject).ToList();
	}

	[Fact]
	public void TheStartBuildsOneRowPerIndexThroughAllSixSections()
	{
		List<Slice> rows = Level;
		// The start builds 47 rows, and row i has index i and sits at z i.
		Assert.Equal(47, rows.Count);
		for (int i = 0; i < rows.Count; i++)
		{
			Assert.Equal(i, rows[i].index);
			Assert.Equal(i, rows[i].transform.position.z);
		}
		// All six sections appear, in order of their first row.
		Assert.Equal(new[] { "Town", "Road", "Graveyard", "Prison", "Tesla", "Camp" }, rows.Select(r => r.GetType().Name).Distinct());
		// Program.Rows gives one more line than there are rows: printed[i + 1] is row i. The last
		// line holds the index right-aligned, the section name, and ten cells from the set . # E $
		// C.
		List<string> printed = Program.Rows();
		Assert.Equal(48, printed.Count);
		Assert.Matches("^ 46 Camp +[.#E$C]{10}$", printed[47]);
		// Somewhere in the level, some row must show an E and some row a C.
		Assert.Contains(printed, line => line.Contains("E"));
		Assert.Contains(printed, line => line.Contains("C"));
	}

	// The first row that a walker from the first row can't step into, or -1.
	static int FirstClosedRow(List<Slice> rows)
	{
		// The clone keeps the flood fill from writing into the first row's own array.
		bool[] reached = (bool[])rows[0].walkability.Clone();
		for (int z = 1; z < rows.Count; z++)
		{
			bool[] next = new bool[10];
			// A column is reached by stepping straight ahead from a reached column onto a walkable
			// one.
			for (int x = 0; x < 10; x++) next[x] = reached[x] && rows[z].walkability[x];
			// Each pass spreads reach sideways through walkable cells. A rightward spread finishes
			// in one pass, but a leftward one moves one column per pass: from column 9 alone,
			// column 0 is reached on pass 9, so ten passes are enough.
			for (int pass = 0; pass < 10; pass++)
				for (int x = 0; x < 10; x++)
					next[x] |= rows[z].walkability[x] && ((x > 0 && next[x - 1]) || (x < 9 && next[x + 1]));
			// If no column of row z is reached, z is the first closed row.
			if (!next.Any(c => c)) return z;
			reached = next;
		}
		return -1;
	}

	[Fact]
	public void ThereIsAWalkablePathFromTheFirstRowToTheLast()
	{
		Assert.Equal(-1, FirstClosedRow(Level));
	}

	[Fact]
	public void PrisonsOfEveryLengthKeepAWayThrough()
	{
		Scene scene = World.Scene;
		for (int seed = 0; seed < 8; seed++)
			for (int length = 5; length <= 30; length++)
			{
				// The seed depends on both loop values, so a failure names a case that can be
				// rebuilt exactly.
				UnityEngine.Random.InitState(seed * 100 + length);
				Prison.SetLength(length);
				// The rows are a blank, the first, length - 4 interiors, the last and another
				// blank, which makes length rows. For length 5 that is 1000 to 1004, with the last
				// row at 1003.
				List<Slice> rows = new List<Slice> { Prison.CreateBlank(1000), Prison.CreateFirst(1001) };
				for (int i = 0; i < length - 4; i++) rows.Add(Prison.CreateInterior(1002 + i));
				rows.Add(Prison.CreateLast(1002 + length - 4));
				rows.Add(Prison.CreateBlank(1003 + length - 4));
				Assert.True(FirstClosedRow(rows) < 0, "seed " + seed + ", length " + length + ": no way into row " + FirstClosedRow(rows));
				foreach (Slice row in rows) World.Discard(row);
				HostLoop.StepFrame();
			}
	}

	[Fact]
	public void RowsKeepThePathTheyAreHandedAndHandOnOneWalkableColumn()
	{
		Scene scene = World.Scene;
		for (int n = 0; n < 20; n++)
		{
			bool[] handed = new bool[10];
			// Only column n % 10 of the handed row is open.
			handed[n % 10] = true;
			Slice row = Graveyard.CreateGraves(1000 + n, handed);
			// The handed column and its neighbours must be walkable, clipped to the grid: for n 0
			// that is columns 0 to 1, for n 9 columns 8 to 9.
			for (int x = Mathf.Max(0, n % 10 - 1); x <= Mathf.Min(9, n % 10 + 1); x++) Assert.True(row.walkability[x]);
			// Exactly one column is handed on, and it is walkable.
			Assert.Single(row.traversability, true);
			Assert.True(row.walkability[Array.IndexOf(row.traversability, true)]);
			// A column is unwalkable exactly when an obstacle stands on it.
			for (int x = 0; x < 10; x++)
				Assert.Equal(!row.walkability[x], At<Obstacle>(row, x).Count > 0);
		}
		bool[] seven = new bool[10];
		seven[7] = true;
		// Handed column 7, the gas station must hand on a column between 6 and 8.
		Assert.InRange(Array.IndexOf(Town.CreateGasStation(1030, seven).traversability, true), 6, 8);
		World.Clear();
	}

	[Fact]
	public void EnemiesStandOnClaimedWalkableColumns()
	{
		// After a second of the generated level, every live enemy's column is walkable and still
		// claimed.
		World.Run(1);
		foreach (Enemy e in HostLoop.Live<Enemy>())
		{
			Assert.True(e.targetSlice.walkability[e.curClaim]);
			Assert.False(e.targetSlice.IsFree(e.curClaim));
		}
	}

	[Fact]
	public void SliceRulesForCoinsDeathLanesAndSpecialObstacles()
	{
		Slice row = World.AloneWith();
		// An empty row has no death lane and gives -1.
		Assert.Equal(-1, row.GetRandomDeathIndex());
		row.AddCoin(4);
		Assert.Equal("coin(Clone)", At<Pickup>(row, 4).Single().name);
		// With obstacles on columns 0 to 8, every death lane drawn must be one of those columns.
		for (int x = 0; x < 9; x++) row.createObstacle(x, 0, 0);
		for (int n = 0; n < 20; n++) Assert.InRange(row.GetRandomDeathIndex(), 0, 8);
		// The only free column, 9, takes the special obstacle and becomes unwalkable; with no
		// column left, the next call gives null.
		Assert.NotNull(row.createSpecialObstacleAnywhere(0));
		Assert.False(row.walkability[9]);
		Assert.Null(row.createSpecialObstacleAnywhere(0));
		World.Clear();
	}

	[Fact]
	public void PrisonSpansAndRooms()
	{
		Prison.Span span = new Prison.Span { start = 2, end = 6 };
		// Spans are inclusive: 2 to 6 contains both ends and is 6 - 2 + 1 = 5 wide. Touches also
		// takes the column just outside each end, 1 and 7, but not 8.
		Assert.True(span.Contains(2) && span.Contains(6) && !span.Contains(7));
		Assert.True(span.Touches(1) && span.Touches(7) && !span.Touches(8));
		Assert.Equal(5, span.Width());
		// A span two wide cannot give a sub-span at least 3 wide, so the result is null.
		Assert.Null(new Prison.Span { start = 0, end = 1 }.RandomSubSpan(3, 6));
		for (int n = 0; n < 20; n++)
		{
			// Over 20 draws, (3, 6) gives widths 3 to 5 inside the parent span, so the upper bound
			// is never reached.
			Prison.Span sub = new Prison.Span { start = 0, end = 9 }.RandomSubSpan(3, 6);
			Assert.InRange(sub.Width(), 3, 5);
			Assert.True(sub.start >= 0 && sub.end <= 9);
		}

		Prison.Room room = new Prison.Room { xSpan = new Prison.Span { start = 2, end = 6 }, zSpan = new Prison.Span { start = 10, end = 13 } };
		// In the room x 2 to 6, z 10 to 13, the ends of the walls are corners, the middle of the z
		// 10 wall is the entrance, and the inside is None.
		Assert.Equal(Prison.Room.Component.Corner_SW, room.RoomComponent(2, 10));
		Assert.Equal(Prison.Room.Component.Corner_NE, room.RoomComponent(6, 13));
		Assert.Equal(Prison.Room.Component.Entrance, room.RoomComponent(4, 10));
		Assert.Equal(Prison.Room.Component.Horizontal, room.RoomComponent(3, 13));
		Assert.Equal(Prison.Room.Component.Vertical_Left, room.RoomComponent(2, 11));
		Assert.Equal(Prison.Room.Component.None, room.RoomComponent(4, 11));
		// The cell diagonally past the NE corner touches the room without being in it.
		Assert.True(room.Touches(7, 14) && !room.Contains(7, 14));

		// A room's side entrance on the outer edge is fenced like the rest of that wall.
		Scene scene = World.Scene;
		for (int seed = 0; seed < 20; seed++)
		{
			UnityEngine.Random.InitState(seed);
			Prison.SetLength(4);
			((List<Prison.Room>)typeof(Prison).GetField("rooms", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Add(new Prison.Room { xSpan = new Prison.Span { start = 0, end = 4 }, zSpan = new Prison.Span { start = 1001, end = 1005 } });
			Prison row = Prison.CreateInterior(1003);
			Assert.False(row.walkability[0]);
			World.Discard(row);
		}
		HostLoop.StepFrame();
	}

	[Fact]
	public void TownBuildingsRunTheirLengthAndHydrantsAndCarsKeepTheirSpacing()
	{
		Scene scene = World.Scene;
		// After both calls the left building count must read 2.
		Town.SetBuildings(2, 0);
		Town.SetBuildings(4, 0);
		Assert.Equal(2, Town.LeftBuilding());
		// The three rows use up the 2: a building sits at column -1 on the first row only, nothing
		// stands there on the second, and once the count reaches 0 the third row gets a fence.
		Slice first = Town.CreateStreetLights(1000, null);
		Slice second = Town.CreateStreetLights(1001, null);
		Slice after = Town.CreateStreetLights(1002, null);
		Assert.Equal(0, Town.LeftBuilding());
		Assert.Single(At<Transform>(first, -1), t => t.name.StartsWith("building"));
		Assert.Empty(At<Transform>(second, -1));
		Assert.Single(At<Transform>(after, -1), t => t.name.StartsWith("fence"));

		// Hydrant rows 1010 and 1012 must take different prefabs, town14 and then town13.
		Assert.Equal("town14(Clone)", Town.CreateHydrant(1010, null).name);
		Assert.Equal("town13(Clone)", Town.CreateHydrant(1012, null).name);
		// The cars row gets exactly one hotdog obstacle, and the row right after it gets none.
		Slice cars = Town.CreateCarsAndBarrels(1020, null);
		Slice tooClose = Town.CreateCarsAndBarrels(1021, null);
		Assert.Single(cars.GetComponentsInChildren<Obstacle>(), o => o.name.StartsWith("hotdog"));
		Assert.DoesNotContain(tooClose.GetComponentsInChildren<Obstacle>(), o => o.name.StartsWith("hotdog"));
		World.Clear();
	}

	[Fact]
	public void CampLasersComeInPairsAcrossOpenColumnsAndZapTogether()
	{
		World.AloneWith(1030);
		Slice entrance = Camp.CreateEntrance(1000, null);
		// Sorting by x pairs the emitters as (0, 1), (2, 3) and so on, each pair closing one gate.
		List<CampWallLaser> lasers = entrance.GetComponentsInChildren<CampWallLaser>().OrderBy(l => l.transform.position.x).ToList();
		Assert.True(lasers.Count >= 2 && lasers.Count % 2 == 0);
		for (int x = 0; x < 10; x++)
		{
			// inGate counts the emitter columns and between leaves them out. Emitters at 2 and 6,
			// for example, put fences on 0, 1, 7, 8 and 9 and make only 3 to 5 walkable.
			bool inGate = Enumerable.Range(0, lasers.Count / 2).Any(k => x >= lasers[2 * k].transform.position.x && x <= lasers[2 * k + 1].transform.position.x);
			bool between = Enumerable.Range(0, lasers.Count / 2).Any(k => x > lasers[2 * k].transform.position.x && x < lasers[2 * k + 1].transform.position.x);
			Assert.Equal(!inGate, At<Obstacle>(entrance, x).Any(o => o.name.StartsWith("fence")));
			Assert.Equal(between, entrance.walkability[x]);
		}

		bool warned = false;
		for (int frame = 0; frame < 300 && World.Near<Beam>().Count == 0; frame++)
		{
			HostLoop.StepFrame();
			// Some pair must show the same nonzero warning light on both emitters before the first
			// beam appears.
			warned |= Enumerable.Range(0, lasers.Count / 2).Any(k => lasers[2 * k].warningLight.intensity > 0 && lasers[2 * k].warningLight.intensity == lasers[2 * k + 1].warningLight.intensity);
		}
		Assert.True(warned);
		// Beams come in whole pairs, and a laserDamage collider is live while they fire.
		Assert.True(World.Near<Beam>().Count % 2 == 0);
		Assert.Contains(World.Near<PlayerDamagingCollider>(), p => p.name.StartsWith("laserDamage"));
		World.Clear();
	}

	[Fact]
	public void ALaserZapHurtsAPlayerBetweenItsEmittersOnly()
	{
		Scene scene = World.Scene;
		World.AloneWith(1030);
		Slice entrance = Camp.CreateEntrance(1000, null);
		// The row's enemies and every laser pair but the leftmost are removed, so only that gate
		// can hurt the player.
		foreach (Enemy e in entrance.enemies) Object.Destroy(e.gameObject);
		List<CampWallLaser> lasers = entrance.GetComponentsInChildren<CampWallLaser>().OrderBy(l => l.transform.position.x).ToList();
		foreach (CampWallLaser other in lasers.Skip(2)) Object.Destroy(other.gameObject);
		int left = (int)lasers[0].transform.position.x, right = (int)lasers[1].transform.position.x;
		// Waits up to 300 frames for the zap's damaging collider to appear.
		for (int frame = 0; frame < 300 && World.Near<PlayerDamagingCollider>().Count == 0; frame++) HostLoop.StepFrame();
		// The emitter columns are skipped; from left - 1 to right + 1, health drops only on the
		// columns strictly between.
		for (int x = left - 1; x <= right + 1; x++)
		{
			if (x == left || x == right) continue;
			GameData.playerHealth = 4;
			scene.player.transform.position = new Vector3(x, 0, 1000);
			HostLoop.StepFrame();
			Assert.Equal(x > left && x < right ? 3 : 4, GameData.playerHealth);
			// Between columns the player steps off to z 997 for a frame, so each column starts
			// outside the zap.
			scene.player.transform.position = new Vector3(x, 0, 997);
			HostLoop.StepFrame();
		}
		World.Clear();
	}

	[Fact]
	public void SpecialObstaclesBlockTheirColumnSoNoEnemyStandsThere()
	{
		World.AloneWith(1030);
		for (int n = 0; n < 30; n++)
		{
			Slice row = n % 2 == 0 ? Camp.CreateEntrance(1000 + n, null) : Tesla.CreateInterior(1000 + n, null, false);
			// Specials are found by their clone names. Each must sit on an unwalkable column with
			// no enemy standing there.
			foreach (Transform special in row.GetComponentsInChildren<Transform>().Where(t => row.specialPrefabs.Any(p => t.name == p.name + "(Clone)")))
			{
				int x = (int)Mathf.Round(special.position.x);
				Assert.False(row.walkability[x]);
				Assert.DoesNotContain(row.enemies, e => (int)Mathf.Round(e.transform.position.x) == x);
			}
		}
		World.Clear();
	}

	[Fact]
	public void CampTurretsKeepTheirSpacing()
	{
		Scene scene = World.Scene;
		// Rows built at 47 to 49 must hold no turret.
		List<Slice> made = new List<Slice> { Camp.CreateEntrance(47, null), Camp.CreateInterior(48, null), Camp.CreateInterior(49, null) };
		Assert.Empty(made.SelectMany(r => r.GetComponentsInChildren<Turret>()));
		bool lastHadTurret = false;
		int turrets = 0;
		for (int i = 1000; i < 1030; i++)
		{
			bool hasTurret = Camp.CreateInterior(i, null).GetComponentsInChildren<Turret>().Length > 0;
			// Over 30 interior rows, two rows in a row never both hold a turret, yet at least one
			// row does.
			Assert.False(lastHadTurret && hasTurret);
			turrets += hasTurret ? 1 : 0;
			lastHadTurret = hasTurret;
		}
		Assert.True(turrets > 0);
		made.ForEach(World.Discard);
		World.Clear();
	}

	[Fact]
	public void CarsComeAlongTheirRoadsAndLeaveIt()
	{
		// Lists the cars on road z that are moving.
		List<Car> Cars(int z) { return HostLoop.Live<Car>().Where(c => c.transform.position.z == z && c.Speed() != 0).ToList(); }
		List<Car> before = Cars(11);
		World.Run(10);
		List<Car> after = Cars(11);
		// Within 10 s a new car enters road 11, and a car seen before has been destroyed, so it
		// compares equal to null.
		Assert.Contains(after, c => !before.Contains(c));
		Assert.Contains(before, c => c == null);
		// Cars on road 11 stay within x -5 to 15 and move toward +x, while those on road 12 move
		// toward -x.
		Assert.All(after, c => Assert.InRange(c.transform.position.x, -5, 15));
		Assert.All(after, c => Assert.True(c.Speed() > 0));
		Assert.All(Cars(12), c => Assert.True(c.Speed() < 0));
	}

	[Fact]
	public void ACopCarTakesItsRowAndSpeedAndBurnsWhenLit()
	{
		CopCar cop = CopCar.Create(World.AloneWith(), 3);
		// The cop car takes the row's z of 1000.
		Assert.Equal(1000, cop.transform.position.z);
		Assert.False(cop.IsBurning());
		cop.Burn();
		Burner burner = cop.GetComponent<Burner>();
		// Burning turns on all of the Burner's lights and plays all of its particles.
		Assert.True(cop.IsBurning() && burner.lights.All(l => l.enabled) && burner.particles.All(p => p.GetComponent<ParticleSystem>().isPlaying));
		float x = cop.transform.position.x;
		World.Run(1);
		// It moves 3 units in 1 s, matching the 3 it was created with.
		Assert.Equal(x + 3, cop.transform.position.x, 1);
		World.Clear();
	}

	[Fact]
	public void AnExplosionSetsACarOffATenthOfASecondLater()
	{
		Scene scene = World.Scene;
		// Picks a car on road 11 near the middle of the grid, then sets off an explosion on it.
		Car car = HostLoop.Live<Car>().First(c => c.transform.position.z == 11 && c.transform.position.x > -4 && c.transform.position.x < 10);
		List<Gibs> tires = HostLoop.Live<Gibs>();
		GameObject explosion = (GameObject)Object.Instantiate(scene.explosion, car.transform.position, Quaternion.identity);
		explosion.GetComponent<BoxCollider>().size = Vector3.one * 0.5f;
		// The car survives the first 0.05 s and is gone by 0.15 s, leaving exactly four new tire
		// gibs, all moving toward +x.
		World.Run(0.05f);
		Assert.True(car != null);
		World.Run(0.1f);
		Assert.True(car == null);
		List<Gibs> newTires = HostLoop.Live<Gibs>().Where(g => !tires.Contains(g) && g.name.StartsWith("tire")).ToList();
		Assert.Equal(4, newTires.Count);
		Assert.All(newTires, g => Assert.True(g.GetComponent<Rigidbody>().velocity.x > 0));
	}

	[Fact]
	public void ATurretCanOnlyBeHurtWhileRaisedAndItsKillCountsOnce()
	{
		Slice row = World.AloneWith();
		// The player stands at z 997, short of the turret's row at 1000.
		World.Scene.player.transform.position = new Vector3(0, 0, 997);
		Turret turret = ((GameObject)Object.Instantiate(World.Scene.turret, new Vector3(5, 0, 1000), Quaternion.identity)).GetComponent<Turret>();
		turret.health = 100;
		HostLoop.StepFrame();
		// Straight after it appears, the turret ignores damage.
		Assert.False(turret.Damage(1));
		Assert.Equal(100, turret.health);
		// Hits every frame until one lands. Ending at exactly 99 shows no hit counted before then.
		for (int frame = 0; frame < 300 && turret.health == 100; frame++)
		{
			HostLoop.StepFrame();
			turret.Damage(1);
		}
		Assert.Equal(99, turret.health);
		World.Run(1.2f);
		// 1.2 s later, two enemy projectiles are live.
		Assert.Equal(2, World.Near<EnemyProjectile>().Count);

		int kills = World.Kills();
		turret.health = 1;
		Projectile shot = ((GameObject)Object.Instantiate(World.Scene.heroProjectile)).GetComponent<Projectile>();
		// The 1-health turret's top is shot from its own position toward -z. The top goes, one
		// kill is added, and later damage returns false.
		shot.Init(turret.turretTop.transform.position, Vector3.back, 1, 1);
		World.Run(0.1f);
		Assert.True(turret.turretTop == null);
		Assert.Equal(kills + 1, World.Kills());
		Assert.False(turret.Damage(1));
		World.Clear();
	}

	[Fact]
	public void TheTeslaCoilArcsAndItsShockEndsAtItsTime()
	{
		Slice row = World.AloneWith();
		// A coil whose every pick falls under it tries again each frame and never arcs.
		TeslaCoil under = TeslaCoil.Create(0.4f, 0.2f, 0.4f, 1);
		under.transform.position = new Vector3(5, 0, 1000);
		World.Run(0.5f);
		Assert.Empty(World.Near<GlowEffect>());
		Object.Destroy(under.gameObject);
		// Steps until the first lightning. Glow is live and every spark is playing at that point.
		TeslaCoil coil = TeslaCoil.Create(4, 0.2f, 0.4f, 3);
		coil.transform.position = new Vector3(5, 0, 1000);
		for (int frame = 0; frame < 300 && World.Near<LightningEffect>().Count == 0; frame++) HostLoop.StepFrame();
		Assert.NotEmpty(World.Near<GlowEffect>());
		Assert.True(coil.sparks.All(s => s.isPlaying));
		GroundShockEffect shock = World.Near<GroundShockEffect>().Last();
		Assert.True(shock.damage.activeSelf);
		// 0.45 s later, the newest ground shock has turned its damage off but is still live.
		World.Run(0.45f);
		Assert.False(shock.damage.activeSelf);
		Assert.True(shock != null);
		World.Clear();
	}

	[Fact]
	public void RowsAlternateTheirMaterialsAndTeslaTilesMirrorOnOddRows()
	{
		List<Slice> rows = Level;
		// Rows 0 and 1 take floorA and floorB.
		Assert.Equal("floorA", rows[0].alternateMaterialParts[0].GetComponent<Renderer>().sharedMaterial.name);
		Assert.Equal("floorB", rows[1].alternateMaterialParts[0].GetComponent<Renderer>().sharedMaterial.name);
		Renderer even = Tesla.CreateInterior(1000, null, true).alternateMaterialParts[0].GetComponent<Renderer>();
		Renderer odd = Tesla.CreateInterior(1001, null, true).alternateMaterialParts[0].GetComponent<Renderer>();
		// Tesla interiors built with true have a texture scale of 5 on the even row and -5 on the
		// odd one.
		Assert.Equal(5, even.material.mainTextureScale.x);
		Assert.Equal(-5, odd.material.mainTextureScale.x);
		World.Clear();
	}

	[Fact]
	public void FactoryCreatorsMakeNewCopiesAndLogBadIndices()
	{
		PrefabFactory f = World.Scene.factory;
		// Each call makes a new copy, not the prefab itself, and the copy carries a Gunner.
		GameObject a = f.CreateGunner(), b = f.CreateGunner();
		Assert.NotSame(a, b);
		Assert.NotSame(f.gunnerPrefab, a);
		Assert.NotNull(a.GetComponent<Gunner>());
		// Index 25 for a slice and -1 for a building both give null and log a message naming the
		// creator.
		Assert.Contains("CreateSlice: Tried to create a non-existent prefab!", World.Log(() => Assert.Null(f.CreateSlice(25))));
		Assert.Contains("CreateBuilding", World.Log(() => Assert.Null(f.CreateBuilding(-1))));
		Object.Destroy(a);
		Object.Destroy(b);
		HostLoop.StepFrame();
	}

	[Fact]
	public void GasStationFlamesBurnAlongTheirSideAndHurtThePlayer()
	{
		Slice row = World.AloneWith();
		// The player stands at x 1, and the emitter at x 2 fires 3 units toward -x.
		World.Scene.player.transform.position = new Vector3(1, 0, 1000);
		int health = GameData.playerHealth;
		GameObject emitter = World.Scene.factory.CreateFlameEmitter();
		emitter.transform.position = new Vector3(2, 0, 1000);
		emitter.GetComponent<FlameEmitter>().StartEmitting(-3);
		World.Run(0.1f);
		BoxCollider flames = World.Near<PlayerDamagingCollider>().Single().GetComponent<BoxCollider>();
		// The flame box is centred at 2 + (-3) / 2 = 0.5 and is 3 wide, so it spans x -1 to 2,
		// over the player, who loses one health.
		Assert.Equal(0.5f, flames.transform.position.x + flames.center.x);
		Assert.Equal(3, flames.size.x);
		Assert.Equal(health - 1, GameData.playerHealth);
		World.Clear();
	}

	[Fact]
	public void RollingBarrelsRollAndBurnAcrossTheRowAndLeaveIt()
	{
		Scene scene = World.Scene;
		GameObject emitter = scene.factory.CreateBarrelEmitter();
		// The barrel emitter stands at x -3, left of the grid, and rolls its barrels toward +x.
		emitter.transform.position = new Vector3(-3, 0, 1000);
		emitter.GetComponent<BarrelEmitter>().StartEmitting(4);
		World.Run(0.05f);
		RollingBarrel barrel = World.Near<RollingBarrel>().Single();
		Assert.True(barrel.GetComponent<Burner>().IsBurning());
		// The barrel is burning and rides at a height of 0.4.
		Assert.Equal(0.4f, barrel.transform.position.y, 3);
		World.Run(1);
		// After 1.05 s in all, x is between 0.9 and 1.2, which from x -3 is about 3.7 to 4 units a
		// second. The barrel has also turned.
		Assert.InRange(barrel.transform.position.x, 0.9f, 1.2f);
		Assert.NotEqual(Quaternion.identity, barrel.transform.rotation);
		// After 3 s more the barrel has left the row and is gone.
		World.Run(3);
		Assert.True(barrel == null);
		World.Clear();
	}
}
