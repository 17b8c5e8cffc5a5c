/*
 * Builds town-themed track slices. Each static Create method instantiates a slice prefab, moves it
 * forward along z by its index, copies in the previous slice's traversability where it uses it,
 * adds obstacles, fencing, side buildings and zombies, then recomputes or resets traversability.
 * Static fields carry state from one call to the next. Building runs requested through
 * SetBuildings are counted down one slice per makeBuildings call, car and hydrant slices are held
 * apart by their last indices, and the side chosen by PickGasStationSide is shared by gas station
 * and blank slices. CreateEntrance clears all building state.
 */
using UnityEngine;
public class Town : Slice
{
    /// <summary>
    /// Bounds handed to Populate by every slice type here, so each town slice asks for one to two
    /// zombies.
    /// </summary>
    const int minZombies = 1;
    const int maxZombies = 2;
    /// <summary>
    /// Index of the last slice that placed a car obstacle; it starts at 0, so slices 0 to 3 never
    /// get one.
    /// </summary>
    static int lastCarIndex;
    /// <summary>
    /// Slices still to be covered by the current left building run; makeBuildings decrements it
    /// once per slice until it reaches 0.
    /// </summary>
    static int leftBuildingRemains;
    /// <summary>
    /// Set once the building prefab for the current left run has been spawned, so later slices in
    /// the run only count down.
    /// </summary>
    static bool leftBuildingExists;
    static int rightBuildingRemains;
    static bool rightBuildingExists;
    static int lastHydrantIndex;
    static int minCarSpacing = 4;
    static int minHydrantSpacing = 4;
    /// <summary>
    /// Side used by CreateGasStation and CreateBlank: false puts the station on the low-x side and
    /// pillars at tile 9, true mirrors this.
    /// </summary>
    static bool stationSide = false;
   
    /// <summary>
    /// A new run on a side starts only after the previous one has fully counted down; a request of
    /// 0 or less is ignored. Clearing the exists flag makes the next makeBuildings call spawn the
    /// prefab.
    /// </summary>
    public static void SetBuildings(int left, int right)
    {
        // Don't do anything if buildings still exist
        if (leftBuildingRemains == 0 && left > 0)
        {
            leftBuildingRemains = left;
            leftBuildingExists = false;
        }
        if (rightBuildingRemains == 0 && right > 0)
        {
            rightBuildingRemains = right;
            rightBuildingExists = false;
        }
    }
    
    public static int LeftBuilding()
    {
        return leftBuildingRemains;
    }

    public static int RightBuilding()
    {
        return rightBuildingRemains;
    }
    
    void makeBuildings()
    {
        
        if (leftBuildingRemains > 0)
        {
            // The prefab is spawned on the first slice of a run with the full run length as its
            // size. For a run of 4, the first slice spawns it and the counter goes 4, 3, 2, 1, 0
            // over four slices.
            if (!leftBuildingExists)
            {
                createBuilding(false, leftBuildingRemains);
                leftBuildingExists = true;
            }
            leftBuildingRemains--;
        }
        if (rightBuildingRemains > 0)
        {
            if (!rightBuildingExists)
            {
                createBuilding(true, rightBuildingRemains);
                rightBuildingExists = true;
            }
            rightBuildingRemains--;
        }
    }

    /// <summary>
    /// Side false is the left edge at x = -1 and true is the right edge at x = walkability.Length.
    /// Only sizes 2 and 4 spawn anything; any other size spawns no prefab.
    /// </summary>
    void createBuilding(bool side, int size)
    {
        switch (size)
        {
            case 2:
                if (!side)
                {
                    // Random.Range with integers excludes its maximum, so this picks between
                    // prefab 0 and prefab 4 with equal odds.
                    GameObject obj = PrefabFactory.Instance.CreateBuilding(Random.Range(0, 2) == 0 ? 0 : 4);
                    obj.transform.position += new Vector3(-1, SurfaceHeight(), index);
                    obj.transform.parent = transform;
                }
                else
                {
                    GameObject obj = PrefabFactory.Instance.CreateBuilding(Random.Range(0, 2) == 0 ? 1 : 5);
                    obj.transform.position += new Vector3(walkability.Length, SurfaceHeight(), index);
                    obj.transform.parent = transform;
                }
                break;
            case 4:
                if (!side)
                {
                    GameObject obj = PrefabFactory.Instance.CreateBuilding(2);
                    obj.transform.position += new Vector3(-1, SurfaceHeight(), index);
                    obj.transform.parent = transform;
                }
                else
                {
                    GameObject obj = PrefabFactory.Instance.CreateBuilding(3);
                    obj.transform.position += new Vector3(walkability.Length, SurfaceHeight(), index);
                    obj.transform.parent = transform;
                }
                break;
        }
    }
    
    /// <summary>
    /// Fencing and exterior run before makeBuildings because they read the counters for this slice.
    /// With a run of 2, the first two slices see remains 2 and 1 and get no edge, and the third
    /// slice sees 0 and gets one.
    /// </summary>
    public static Town CreateCarsAndBarrels(int index, bool[] previousTraversability)
    {
        GameObject obj = PrefabFactory.Instance.CreateSlice(13);
        Town town = obj.GetComponent<Town>();
        town.index = index;
        town.transform.position += Vector3.forward * index;

        town.Color();
        town.SetTraversability(previousTraversability);
        // Example: with lastCarIndex 0, slice 5 gives 5 >= 4 and gets a car. It then becomes the
        // reference, so slices 6 to 8 take the other branch.
        if (Mathf.Abs(index - lastCarIndex) >= minCarSpacing)
        {
            // The car is placed before makeInterior so that interior generation sees its two tiles
            // already marked unwalkable.
            town.makeHotdogs();
             town.makeInterior(Random.Range(0, 2), false , false);
            lastCarIndex = index;    
        }
        else
        {
           town.makeInterior(Random.Range(1, 3), false , false);   
        }
        town.makeFencing(FencingType.Interior, true, null, leftBuildingRemains <= 0, rightBuildingRemains <= 0);
        town.makeExterior(true, leftBuildingRemains <= 0, rightBuildingRemains <= 0);
        town.makeBuildings();
        town.Populate(minZombies, maxZombies);
        town.ComputeTraversability();
        
        return town;
    }
    
    void makeHotdogs()
    {   
        bool whichSide = Random.Range(0, 2) == 0;
        // The exclusive maximum keeps startIndex at most Length - 2, so startIndex + 1 stays
        // inside the array.
        int startIndex = Random.Range(0, walkability.Length - 1);
        // The car is skipped for this slice if either of its two tiles is set in traversability.
        // lastCarIndex is still updated by the caller.
        if (traversability[startIndex] || traversability[startIndex + 1])
            return;
        // The anchor tile and the last argument switch together by side: tile startIndex + 1 with
        // 2, or tile startIndex with 0. Both covered tiles are then blocked.
        createSpecialObstacle(startIndex + (whichSide ? 1 : 0), 0, whichSide ? 2 : 0);
        walkability[startIndex] = false;
        walkability[startIndex + 1] = false;
    }
    
    public static Slice CreateHydrant(int index, bool[] previousTraversability)
    {
        // Too close to the last hydrant: a cars-and-barrels slice is returned instead, and
        // lastHydrantIndex is left unchanged.
        if (Mathf.Abs(index - lastHydrantIndex) < minHydrantSpacing)
            return CreateCarsAndBarrels(index, previousTraversability);
            
        GameObject obj = PrefabFactory.Instance.CreateSlice(14);
        Town town = obj.GetComponent<Town>();
        town.index = index;
        town.transform.position += Vector3.forward * index;

        town.Color();
        town.SetTraversability(previousTraversability);
        // Slice 0 gets no interior obstacles.
        if (index != 0)
            town.makeInterior(Random.Range(1, 3), false , false);   
        town.makeFencing(FencingType.Interior, true, null, leftBuildingRemains <= 0, rightBuildingRemains <= 0);
        town.makeExterior(true, leftBuildingRemains <= 0, rightBuildingRemains <= 0);
        town.makeBuildings();
        town.Populate(minZombies, maxZombies);
        lastHydrantIndex = index;
        town.ComputeTraversability();
        
        return town;
    }
    
    public static Slice CreateStreetLights(int index, bool[] previousTraversability)
    {
        GameObject obj = PrefabFactory.Instance.CreateSlice(15);
        Town town = obj.GetComponent<Town>();
        town.index = index;
        town.transform.position += Vector3.forward * index;

        town.Color();
        town.SetTraversability(previousTraversability);
        // x is 1 or 2, so the lights go on tiles 1, 4, 7 or on 2, 5, 8. Each is skipped if that
        // tile is already set in traversability.
        int x = Random.Range(1, 3);
        if (!town.traversability[x])
            town.createObstacle(x, 0, 0, -1);
        if (!town.traversability[x + 3])
            town.createObstacle(x + 3, 0, 0, -1);
        if (!town.traversability[x + 6])
            town.createObstacle(x + 6, 0, 0, -1);
        town.makeFencing(FencingType.Interior, true, null, leftBuildingRemains <= 0, rightBuildingRemains <= 0);
        town.makeExterior(true, leftBuildingRemains <= 0, rightBuildingRemains <= 0);
        town.makeBuildings();
        town.Populate(minZombies, maxZombies);
        town.ComputeTraversability();
        
        return town;
    }
    
    /// <summary>
    /// Uses both edge flags as true, so the entrance never has side buildings.
    /// </summary>
    public static Town CreateEntrance(int index, bool[] previousTraversability)
    {
        
        GameObject obj = PrefabFactory.Instance.CreateSlice(6);
        Town town = obj.GetComponent<Town>();
        town.index = index;
        town.transform.position += Vector3.forward * index;

        town.Color();
        town.SetTraversability(previousTraversability);
        if (index != 0)
            town.makeInterior(1, false, false);
        town.makeFencing(FencingType.Interior, true, null, true, true);
        town.makeExterior(true, true, true);
        town.Populate(minZombies, maxZombies);
        town.ComputeTraversability();
        
        // Resetting after the slice is built cancels any run in progress, so slices after the
        // entrance start with no buildings until SetBuildings is called again.
        leftBuildingRemains = 0;
        rightBuildingRemains = 0;
        leftBuildingExists = false;
        rightBuildingExists = false;
        
        return town;
    }
    
    /// <summary>
    /// Ignores the previous traversability and ends fully traversable.
    /// </summary>
    public static Town CreateBlank(int index, bool station, bool[] previousTraversability)
    {
        GameObject obj = PrefabFactory.Instance.CreateSlice(9);
        Town town = obj.GetComponent<Town>();
        town.index = index;
        town.transform.position += Vector3.forward * index;

        town.Color();

        // When the slice belongs to a station stretch, it blocks the same edge tile that the
        // pillars take in CreateGasStation for the current stationSide.
        if (station)
        {
            if (!stationSide)
                town.walkability[9] = false;
            else
                town.walkability[0] = false;
        }

        town.Populate(minZombies, maxZombies);
        town.SetFullyTraversable();
        
        return town;
    }
    
    /// <summary>
    /// Must be called before a station's blank and gas station slices so they agree on the side.
    /// </summary>
    public static void PickGasStationSide()
    {
        stationSide = Random.Range(0, 2) == 0;
    }
    
    /// <summary>
    /// Tile positions assume ten lanes, 0 to 9. Example with size 2 and stationSide false: the
    /// station blocks tiles 0 and 1, the pillars block 9 and the car shop blocks 4 and 5. Flames
    /// sit at x = 1 and start emitting with 3.
    /// </summary>
    public static Town CreateGasStation(int index, bool[] previousTraversability)
    {
        GameObject obj = PrefabFactory.Instance.CreateSlice(8);
        Town town = obj.GetComponent<Town>();
        town.index = index;
        town.transform.position += Vector3.forward * index;

        town.Color();
        town.SetTraversability(previousTraversability);
        
        // Random size
        int size = Random.Range(1, 3);
        
        if (!stationSide)
        {
            GameObject station = PrefabFactory.Instance.CreateGasStation(0);
            station.transform.position += new Vector3(size, town.SurfaceHeight(), index);
    
            station.transform.parent = town.transform;
            
            // Block out tiles
            for (int i = 0; i < size; i++)
                town.walkability[i] = false;
            
            GameObject pillars = PrefabFactory.Instance.CreateGasStation(3);
            pillars.transform.position += new Vector3(8 + 1, town.SurfaceHeight(), index);
            
            pillars.transform.parent = town.transform;
            
             // Block out tiles
            town.walkability[9] = false;
            
            GameObject flames = PrefabFactory.Instance.CreateFlameEmitter();
            flames.transform.position += new Vector3(-1 + size, town.SurfaceHeight(), index);
            flames.transform.parent = town.transform;
            FlameEmitter flameEmit = flames.GetComponent<FlameEmitter>();
            flameEmit.StartEmitting(3);
        }
        else
        {
            GameObject station = PrefabFactory.Instance.CreateGasStation(1);
            // Mirrored placement: with size 2 the station starts at x = 8 and the loop below
            // blocks tiles 8 and 9.
            station.transform.position += new Vector3(10 - size, town.SurfaceHeight(), index);
            
            station.transform.parent = town.transform;
            
            // Block out tiles
            for (int i = 10 - size; i < 10; i++)
                town.walkability[i] = false;
            
            GameObject pillars = PrefabFactory.Instance.CreateGasStation(4);
            pillars.transform.position += new Vector3(0, town.SurfaceHeight(), index);
            
            pillars.transform.parent = town.transform;
            
             // Block out tiles
            town.walkability[0] = false;
            
            GameObject flames = PrefabFactory.Instance.CreateFlameEmitter();
            flames.transform.position += new Vector3(10 - size, town.SurfaceHeight(), index);
            flames.transform.parent = town.transform;
            FlameEmitter flameEmit = flames.GetComponent<FlameEmitter>();
            
            // The negative argument mirrors the 3 used on the other side.
            flameEmit.StartEmitting(-3);
        }
        
        // Center car shop
        int carShopIndex = 4;
        // The car shop is always centred on tiles 4 and 5, whichever side the station takes.
        GameObject carShop = PrefabFactory.Instance.CreateGasStation(2);
        carShop.transform.position += new Vector3(carShopIndex, town.SurfaceHeight(), index);
        
        carShop.transform.parent = town.transform;
        
        // Block out tiles
        town.walkability[carShopIndex] = false;
        town.walkability[carShopIndex + 1] = false;
        town.ComputeTraversability();
        
        return town;
    }
    
    public static Town CreateRollingBarrels(int index, bool[] previousTraversability)
    {
        GameObject obj = PrefabFactory.Instance.CreateSlice(8);
        Town town = obj.GetComponent<Town>();
        town.index = index;
        town.transform.position += Vector3.forward * index;

        town.Color();
        
        // The emitter sits outside the lanes, at x = -3 with 4 or at x = 12 with -4. The slice is
        // left fully traversable.
        bool side = Random.Range(0, 2) == 0;
        
        if (!side)
        {
            GameObject emitterObj = PrefabFactory.Instance.CreateBarrelEmitter();
            emitterObj.transform.position += new Vector3(-3, town.SurfaceHeight(), index);
            
            emitterObj.transform.parent = town.transform;
            
            BarrelEmitter emitter = emitterObj.GetComponent<BarrelEmitter>();
            
            emitter.StartEmitting(4);
        }
        else
        {
            GameObject emitterObj = PrefabFactory.Instance.CreateBarrelEmitter();
            emitterObj.transform.position += new Vector3(12, town.SurfaceHeight(), index);
            
            emitterObj.transform.parent = town.transform;
            
            BarrelEmitter emitter = emitterObj.GetComponent<BarrelEmitter>();
            
            emitter.StartEmitting(-4);
        }
        
        town.SetFullyTraversable();
        
        return town;
    }
    
    /// <summary>
    /// Places size-2 buildings on both edges directly, without touching the static building
    /// counters. It has no fencing, exterior or zombies.
    /// </summary>
    public static Town CreateBarrelBuildings(int index, bool[] previousTraversability)
    {
        GameObject obj = PrefabFactory.Instance.CreateSlice(8);
        Town town = obj.GetComponent<Town>();
        town.index = index;
        town.transform.position += Vector3.forward * index;

        town.Color();
        town.SetTraversability(previousTraversability);
        
        town.makeInterior(Random.Range(0, 2), false, false);
        town.createBuilding(false, 2);
        town.createBuilding(true, 2);
        town.ComputeTraversability();  
        
        return town;
    }
}
