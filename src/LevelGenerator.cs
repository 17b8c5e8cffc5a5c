/*
 * Start builds a fixed level of 47 rows, indices 0 to 46, in six sections: town, road, graveyard,
 * prison, tesla and camp. Each factory gets rows.Count as its row's index and, for most, the
 * previous row's traversability; Add then appends the row and stores that row's array for the next
 * call. Row lets other code, such as Enemy.Hop, look rows up by index.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Starts a level: builds one row per index from 0, section after section, through the sections'
/// own Create methods, handing each row's traversability to the next.
/// </summary>
public class LevelGenerator : MonoBehaviour
{
	public static List<Slice> rows = new List<Slice>();

	private bool[] previous;

	public static Slice Row(int index)
	{
		// Out-of-range indices give null, so Enemy.Hop skips the missing neighbour of the first
		// row (Row(-1)) and of the last (Row(47)).
		return index >= 0 && index < rows.Count ? rows[index] : null;
	}

	void Start()
	{
		// A fresh list on each start, since rows is static and would otherwise keep the rows of an
		// earlier level.
		rows = new List<Slice>();
		GameData.gameState = GameState.Running;

		// previous is still null here, so the entrance is handed no traversability.
		Add(Town.CreateEntrance(rows.Count, previous));
		Town.SetBuildings(2, 4);
		Add(Town.CreateStreetLights(rows.Count, previous));
		Add(Town.CreateBarrelBuildings(rows.Count, previous));
		Add(Town.CreateCarsAndBarrels(rows.Count, previous));
		Add(Town.CreateHydrant(rows.Count, previous));
		Add(Town.CreateCarsAndBarrels(rows.Count, previous));
		Add(Town.CreateRollingBarrels(rows.Count, previous));
		Town.PickGasStationSide();
		Add(Town.CreateBlank(rows.Count, true, previous));
		Add(Town.CreateGasStation(rows.Count, previous));
		Add(Town.CreateBlank(rows.Count, true, previous));

		// Regular and emergency road rows are not handed the previous row's traversability; Add
		// still records theirs for the next row.
		Add(Road.CreateParked(rows.Count, RoadDirection.Right, previous));
		Add(Road.CreateRegular(rows.Count, RoadDirection.Right));
		Add(Road.CreateRegular(rows.Count, RoadDirection.Left));
		Add(Road.CreateEmergency(rows.Count, RoadDirection.Left));
		Add(Road.CreateParked(rows.Count, RoadDirection.Left, previous));

		Add(Graveyard.CreateBlank(rows.Count, previous, true));
		Add(Graveyard.CreateGraveFencing(rows.Count, previous));
		Add(Graveyard.CreateGraves(rows.Count, previous));
		Graveyard.PickMausoleumPosition();
		Add(Graveyard.CreateMausBorder(rows.Count, previous));
		Add(Graveyard.CreateMausoleum(rows.Count, previous));
		Add(Graveyard.CreateMausBorder(rows.Count, previous));
		Add(Graveyard.CreateGraves(rows.Count, previous));
		Add(Graveyard.CreateBlank(rows.Count, previous));

		// Nine rows follow: blank, first, five interior, last and blank, at indices 23 to 31.
		Prison.SetLength(9);
		Add(Prison.CreateBlank(rows.Count));
		Add(Prison.CreateFirst(rows.Count));
		for (int i = 0; i < 5; i++)
			Add(Prison.CreateInterior(rows.Count));
		Add(Prison.CreateLast(rows.Count));
		Add(Prison.CreateBlank(rows.Count));

		Add(Tesla.CreateBlank(rows.Count, previous));
		Add(Tesla.CreateEntrance(rows.Count, previous));
		Add(Tesla.CreateInterior(rows.Count, previous, false));
		Add(Tesla.CreateTeslaCoil(rows.Count, previous, true));
		Add(Tesla.CreateInterior(rows.Count, previous, true));
		Add(Tesla.CreateExit(rows.Count, previous));
		Add(Tesla.CreateBlank(rows.Count, previous));

		Add(Camp.CreateBlank(rows.Count, previous));
		Add(Camp.CreateEntrance(rows.Count, previous));
		Add(Camp.CreateInterior(rows.Count, previous));
		Add(Camp.CreateInteriorTurret(rows.Count, previous));
		Add(Camp.CreateInterior(rows.Count, previous));
		Add(Camp.CreateInteriorBlank(rows.Count, previous));
		Add(Camp.CreateExit(rows.Count, previous));
		Add(Camp.CreateBlank(rows.Count, previous));
	}

	void Add(Slice row)
	{
		rows.Add(row);
		previous = row.traversability;
	}
}
