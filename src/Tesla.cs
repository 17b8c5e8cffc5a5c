/*
 * Builds the slices of a Tesla building: entrance, interior, coil room, exit and blank. Each
 * factory sets the index and z position, colours the slice, sets traversability, fences it, adds
 * contents and zombies, and finally places a roof piece. The static hasLeftDouble and
 * hasRightDouble flags carry state from one CreateInterior call to the next, so an edge obstacle
 * that spans two slices stops the following slice from placing anything on that edge.
 * CreateEntrance clears both flags.
 */
using UnityEngine;

public class Tesla : Slice
{
	public bool hasTiles;
	public Material tileMat;
	public GameObject[] doors;
	public GameObject[] roofPieces;

	private static bool hasLeftDouble = false;
	private static bool hasRightDouble;

	private const int minZombies = 0;
	private const int maxZombies = 2;

	private const int minObstacles = 0;
	private const int maxObstacles = 2;
	
	/// <summary>
	/// Tiled slices swap every alternate-material part to tileMat. The horizontal texture scale
	/// flips sign by index parity, so neighbouring slices mirror the tiles. Untiled slices use the
	/// base colouring.
	/// </summary>
	public override void Color()
    {
		
		if(hasTiles)
		{
			foreach(Transform child in this.alternateMaterialParts)
			{
				child.GetComponent<Renderer>().material = tileMat;
				// For example, index 4 gives a scale of (5, 1) and index 5 gives (-5, 1).
				child.GetComponent<Renderer>().material.mainTextureScale = new Vector2(index % 2 == 0 ? 5 : -5, 1);
			}
		}
		else
		{
			base.Color();
		}
	}

	/// <summary>
	/// Uses prefab 23 and makes every column traversable before it adds 0 to 2 zombies.
	/// </summary>
	public static Tesla CreateBlank(int index, bool[] previousTraversability)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice(23);
        Tesla tesla = sliceObject.GetComponent<Tesla>();
		tesla.index = index;
		tesla.transform.position += Vector3.forward*index;
		tesla.Color();
		tesla.SetFullyTraversable();
		tesla.Populate(minZombies, maxZombies, false);
		return tesla;
	}
	
	
	public static Tesla CreateEntrance(int index, bool[] previousTraversability)
	{
        GameObject sliceObject = PrefabFactory.Instance.CreateSlice(22);
        Tesla tesla = sliceObject.GetComponent<Tesla>();
        tesla.index = index;
		tesla.transform.position += Vector3.forward*index;
		// This must come before Color so that the entrance uses the base colouring and not the
		// tiles.
		tesla.hasTiles = false;
		tesla.Color();
		tesla.SetTraversability(previousTraversability);
		tesla.makeFencing(FencingType.DoubleEntrance, true, null, true, true);

		// Two door pairs, doors[0] and doors[1], go at columns 2 and 3 and at Length-4 and
		// Length-3. A width of 10 puts the second pair at 6 and 7. The doors array needs at least
		// two entries here.
		GameObject door = Instantiate(tesla.doors[0]);
		door.transform.position += new Vector3(2, tesla.SurfaceHeight(),index);
		door.transform.parent = tesla.transform;

		GameObject door2 = Instantiate(tesla.doors[1]);
		door2.transform.position += new Vector3(3, tesla.SurfaceHeight(),index);
		door2.transform.parent = tesla.transform;

		GameObject door3 = Instantiate(tesla.doors[0]);
		door3.transform.position += new Vector3(tesla.walkability.Length-4, tesla.SurfaceHeight(),index);
		door3.transform.parent = tesla.transform;

		GameObject door4 = Instantiate(tesla.doors[1]);
		door4.transform.position += new Vector3(tesla.walkability.Length-3, tesla.SurfaceHeight(),index);
		door4.transform.parent = tesla.transform;
        
        tesla.makeExterior();
		tesla.Populate(minZombies, maxZombies, true);

		// Both flags are cleared so that the first interior after an entrance starts with both
		// edges free.
		hasLeftDouble = false;
		hasRightDouble = false;

		GameObject roof = Instantiate(tesla.roofPieces[0]);
		roof.transform.position += new Vector3(0, tesla.SurfaceHeight(),index);
		roof.transform.parent = tesla.transform;

		return tesla;
	}
	
	
	public static Tesla CreateExit(int index, bool[] previousTraversability)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice(22);
        Tesla tesla = sliceObject.GetComponent<Tesla>();
        tesla.index = index;
		tesla.transform.position += Vector3.forward*index;
		tesla.hasTiles = false;
		tesla.Color();
		tesla.SetTraversability(previousTraversability);
		tesla.makeFencing(FencingType.DoubleExit, true, null, true, true);

		// The exit uses doors[2] and doors[3], so the array needs four entries, and it uses
		// roofPieces[2]. It leaves the double flags as they are.
		GameObject door = Instantiate(tesla.doors[2]);
		door.transform.position += new Vector3(2, tesla.SurfaceHeight(),index);
		door.transform.parent = tesla.transform;

		GameObject door2 = Instantiate(tesla.doors[3]);
		door2.transform.position += new Vector3(3, tesla.SurfaceHeight(),index);
		door2.transform.parent = tesla.transform;

		GameObject door3 = Instantiate(tesla.doors[2]);
		door3.transform.position += new Vector3(tesla.walkability.Length-4, tesla.SurfaceHeight(),index);
		door3.transform.parent = tesla.transform;

		GameObject door4 = Instantiate(tesla.doors[3]);
		door4.transform.position += new Vector3(tesla.walkability.Length-3, tesla.SurfaceHeight(),index);
		door4.transform.parent = tesla.transform;
        
        tesla.makeExterior();
		tesla.Populate(minZombies, maxZombies, false);

		GameObject roof = Instantiate(tesla.roofPieces[2]);
		roof.transform.position += new Vector3(0, tesla.SurfaceHeight(),index);
		roof.transform.parent = tesla.transform;

		return tesla;
	}

	public static Tesla CreateInterior(int index, bool[] previousTraversability, bool isBlank)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice(22);
        Tesla tesla = sliceObject.GetComponent<Tesla>();
        tesla.index = index;
		tesla.transform.position += Vector3.forward*index;
		tesla.Color();
		tesla.SetTraversability(previousTraversability);
		
		// Both edge columns are blocked before the fencing and exterior are built. The flag logic
		// below reopens walkability per edge, and ComputeTraversability recomputes traversability
		// at the end.
		tesla.walkability[0] = false;
		tesla.traversability[0] = false;
		tesla.walkability[tesla.walkability.Length-1] = false;
		tesla.traversability[tesla.traversability.Length-1] = false;

		tesla.makeFencing(FencingType.Interior, true, null, true, true);
        tesla.makeExterior();
        
        if(!isBlank)
            tesla.makeInterior(Random.Range(0, 3));

		// If the previous interior placed a double obstacle on the left, this edge stays blocked
		// and the flag is cleared. Otherwise a non-blank slice has a 3 in 4 chance of an edge
		// obstacle. Half of those are special doubles that set the flag, and the rest are ordinary
		// obstacles of types 0 to 3. That gives 3/8 double, 3/8 ordinary and 1/4 empty.
		if(hasLeftDouble)
		{
			hasLeftDouble = false;
		}
		else
		{
			tesla.walkability[0] = true;
			if(Random.Range(0,4) != 0 && !isBlank)
			{
				if(Random.Range(0,2) == 0)
				{
					tesla.createSpecialObstacle(0, Random.Range(0, tesla.specialPrefabs.Length), 0, false);
					hasLeftDouble = true;
				}
				else
				{
					tesla.createObstacle(0, Random.Range(0, 4), 0);
				}
			}
		}

		// The right edge follows the same rule as the left, with the last column and the other
		// side flag. The special obstacle receives true where the left edge passed false.
		if(hasRightDouble)
		{
			hasRightDouble = false;
		}
		else
		{
			tesla.walkability[tesla.walkability.Length-1] = true;
			if(Random.Range(0,4) != 0 && !isBlank)
			{
				if(Random.Range(0,2) == 0)
				{
					tesla.createSpecialObstacle(tesla.walkability.Length-1, Random.Range(0, tesla.specialPrefabs.Length), 0, true);
					hasRightDouble = true;
				}
				else
				{
					tesla.createObstacle(tesla.walkability.Length-1, Random.Range(0, 4), 0);
				}
			}
		}

		tesla.Populate(minZombies, maxZombies, false);

		GameObject roof = Instantiate(tesla.roofPieces[1]);
		roof.transform.position += new Vector3(0, tesla.SurfaceHeight(),index);
		roof.transform.parent = tesla.transform;

		// Runs last so that it sees every change made above to walkability and obstacles.
		tesla.ComputeTraversability();
		return tesla;
	}

	public static Tesla CreateTeslaCoil(int index, bool[] previousTraversability, bool withModel)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice(22);
        Tesla tesla = sliceObject.GetComponent<Tesla>();
        tesla.index = index;
		tesla.transform.position += Vector3.forward*index;
		tesla.Color();
		// The double flags are left untouched here, so a double still pending from the previous
		// interior applies to the next CreateInterior.
		tesla.SetTraversability(previousTraversability);

		tesla.makeFencing(FencingType.Interior, true, null, true, true);
        tesla.makeExterior();

		// Blocks the two centre columns under the coil. A width of 10 blocks columns 4 and 5, and
		// the coil is placed at column 4.
		tesla.walkability[tesla.walkability.Length/2-1] = false;
		tesla.walkability[tesla.walkability.Length/2] = false;


		tesla.makeInterior(Random.Range(0, 3));

		if(withModel)
		{
			int spawnRate;

			// The rate becomes the coil's concurrentArcs. For example, index 120 gives 20 parallel
			// arc loops, with a range of 4 and a period of 3 to 5 seconds.
			if(index < 50)
			{
				spawnRate = 10;
			}
			else if(index < 150)
			{
				spawnRate = 20;
			}
			else
			{
				spawnRate = 50;
			}

			TeslaCoil teslaCoil = TeslaCoil.Create(4,3,5,spawnRate);
			teslaCoil.transform.position += new Vector3(tesla.walkability.Length/2-1, tesla.SurfaceHeight(), tesla.index);
			teslaCoil.transform.parent = tesla.transform;
		}
		
		tesla.Populate(minZombies, maxZombies, false);

		GameObject roof = Instantiate(tesla.roofPieces[1]);
		roof.transform.position += new Vector3(0, tesla.SurfaceHeight(),index);
		roof.transform.parent = tesla.transform;

		tesla.ComputeTraversability();
		return tesla;
	}
}
