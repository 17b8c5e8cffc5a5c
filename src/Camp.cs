/*
 * Builds the slices of a camp section through static factory methods. Each method instantiates
 * slice prefab 24, sets the index, moves the slice forward by that index and colours it. It then
 * carries over the previous traversability, adds fencing, interior pieces, the exterior and
 * obstacles, and finally computes the slice's own traversability. The entrance and exit build a
 * wall row of fences and paired wall lasers. The static spacesSinceTurret counter, shared across
 * calls, spaces out turret slices.
 */
using UnityEngine;


public class Camp : Slice
{
	const int minSpacesSinceTurret = 1;
	/// <summary>
	/// Static, so it persists across slices; CreateEntrance resets it to 1 and CreateInteriorTurret
	/// to 0.
	/// </summary>
	static int spacesSinceTurret;
	
	const int minObstacles = 0;
	const int maxObstacles = 1;
	
	public static Slice CreateBlank(int index, bool[] previousTraversability)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice(24);
		Camp slice = sliceObject.GetComponent<Camp>();
		slice.index = index;
		// Slices sit one unit apart along z, by index.
		slice.transform.position += Vector3.forward*index;

        slice.Color();
		
		slice.SetTraversability(previousTraversability);
		
		// Applied after SetTraversability, so it overrides the carried-over state.
		slice.SetFullyTraversable();
		
		slice.makeExterior(false, true, true);
		
		slice.Populate(minObstacles, maxObstacles);
		
		slice.ComputeTraversability();

		return slice;
	}
	public static Slice CreateEntrance(int index, bool[] previousTraversability)
	{
		// Starting at 1 means that below index 50 two plain interiors must pass before a turret
		// can roll; from index 50 on, the first interior can already roll.
		spacesSinceTurret = minSpacesSinceTurret;

		GameObject sliceObject = PrefabFactory.Instance.CreateSlice(24);
		Camp slice = sliceObject.GetComponent<Camp>();
		slice.index = index;
		slice.transform.position += Vector3.forward*index;

        slice.Color();

		slice.createFenceObstacle(0, 1);
		slice.createFenceObstacle(slice.walkability.Length-1, 2);

		// last counts the gap columns of an open laser pair, and -1 means no pair is open. After a
		// left laser at column i with last=k, columns i+1 to i+k stay empty and the right laser
		// goes at i+k+1. Example: a left laser at 3 with k=2 leaves 4 and 5 empty and puts the
		// right laser at 6. lastLaserCount stays 0, so a pair is always started at column Length-5
		// if none is open there; k is then 1 or 2, which keeps the right laser before the last
		// column.
		int last = -1;
		int lastLaserCount = 0;
		CampWallLaser left = null;
		for (int i = 1; i < slice.walkability.Length-1; i++)
		{
			if (last < 0)
			{
				if ((Random.Range(0,2) == 0 && i < slice.walkability.Length-5) || (lastLaserCount == 0 && i == slice.walkability.Length-5))
				{
					last = Random.Range(1, i == slice.walkability.Length-5 ? 3 : 4);
					GameObject o = slice.createSpecialObstacle(i, 1, 0);
					left = o.GetComponent<CampWallLaser>();
					continue;
				}
			}
			if (last == 0)
			{
				GameObject o = slice.createSpecialObstacle(i, 0, 0);
				CampWallLaser right = o.GetComponent<CampWallLaser>();
				// The left laser becomes the master that drives both lasers of the pair.
				left.SetSlave(right);
			}
			else if (last < 0)
			{
				// Columns not within a laser pair get a plain fence.
				slice.createFenceObstacle(i, 0);
			}
			last--;
		}
		
		slice.makeExterior(false, true, true);
		
		slice.Populate(minObstacles, maxObstacles);
		
		slice.ComputeTraversability();
			
		return slice;
	}
	/// <summary>
	/// Builds the same wall as the entrance but with different end-fence arguments, and it does not
	/// reset the turret counter.
	/// </summary>
	public static Slice CreateExit(int index, bool[] previousTraversability)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice(24);
		Camp slice = sliceObject.GetComponent<Camp>();
		slice.index = index;
		slice.transform.position += Vector3.forward*index;

        slice.Color();

		slice.createFenceObstacle(0, 3);
		slice.createFenceObstacle(slice.walkability.Length-1, 4);

		int last = -1;
		int lastLaserCount = 0;
		CampWallLaser left = null;
		for (int i = 1; i < slice.walkability.Length-1; i++)
		{
			if (last < 0)
			{
				if ((Random.Range(0,2) == 0 && i < slice.walkability.Length-5) || (lastLaserCount == 0 && i == slice.walkability.Length-5))
				{
					last = Random.Range(1, i == slice.walkability.Length-5 ? 3 : 4);
					GameObject o = slice.createSpecialObstacle(i, 1, 0);
					left = o.GetComponent<CampWallLaser>();
					continue;
				}
			}
			if (last == 0)
			{
				GameObject o = slice.createSpecialObstacle(i, 0, 0);
				CampWallLaser right = o.GetComponent<CampWallLaser>();
				left.SetSlave(right);
			}
			else if (last < 0)
			{
				slice.createFenceObstacle(i, 0);
			}
			last--;
		}
		
		slice.makeExterior(false, true, true);
		
		slice.Populate(minObstacles, maxObstacles);
		
		slice.ComputeTraversability();

		return slice;
	}
	public static Slice CreateInterior(int index, bool[] previousTraversability)
	{
		// A turret needs at least 3 slices since the last one below index 50, or 1 from index 50
		// on, and then wins a coin flip; the counter grows only when no turret is made.
		if (spacesSinceTurret >= (index < 50 ? 3 : 1) && Random.Range(0,2)==0)
		{
			return CreateInteriorTurret(index, previousTraversability);
		}
		else
		{
			spacesSinceTurret += 1;
		}
		
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice(24);
		Camp slice = sliceObject.GetComponent<Camp>();
		slice.index = index;
		slice.transform.position += Vector3.forward*index;

        slice.Color();
		
		slice.SetTraversability(previousTraversability);
		
		slice.makeFencing(FencingType.Interior, false, null, true, true);

		slice.makeInterior(Random.Range(0, 2), true);

		slice.makeExterior(false, true, true);

		slice.Populate(minObstacles, maxObstacles);

		slice.ComputeTraversability();

		return slice;
	}
	public static Slice CreateInteriorTurret(int index, bool[] previousTraversability)
	{
		spacesSinceTurret = 0;

		GameObject sliceObject = PrefabFactory.Instance.CreateSlice(24);
		Camp slice = sliceObject.GetComponent<Camp>();
		slice.index = index;
		slice.transform.position += Vector3.forward*index;

        slice.Color();

		slice.SetTraversability(previousTraversability);
		
		slice.makeFencing(FencingType.Interior, false, null, true, true);
		
		slice.createSpecialObstacleAnywhere(2);
		
		slice.makeExterior(false, true, true);

		slice.Populate(minObstacles, maxObstacles);

		slice.ComputeTraversability();
		
		return slice;
	}
	public static Slice CreateInteriorBlank(int index, bool[] previousTraversability)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice(24);
		Camp slice = sliceObject.GetComponent<Camp>();
		slice.index = index;
		slice.transform.position += Vector3.forward*index;

        slice.Color();
		
		slice.SetTraversability(previousTraversability);
		
		slice.makeFencing(FencingType.Interior, false, null, true, true);

		slice.makeExterior(false, true, true);

		slice.Populate(minObstacles, maxObstacles);

		slice.ComputeTraversability();

		return slice;
	}
}
