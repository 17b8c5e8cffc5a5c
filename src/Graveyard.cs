/*
 * Builds graveyard slices of the level, each placed along z at its index: grave rows, an entrance
 * fence, open rows holding either a gun or zombies, and a two-row mausoleum. Every builder that
 * takes the previous traversability seeds the slice with it, places content, and calls
 * ComputeTraversability last. PickMausoleumPosition must run before CreateMausBorder and
 * CreateMausoleum, because both read the shared static column it sets.
 */
using UnityEngine;

public class Graveyard : Slice {
  const int minZombies = 0;
  const int maxZombies = 2;

  /// <summary>
  /// Left column of the mausoleum, 1 or 6 once picked; it stays 0 until PickMausoleumPosition runs.
  /// </summary>
  static int mausoleumPosition;
  
  public static Slice CreateGraves(int index, bool[] previousTraversability) {
    GameObject sliceObj = PrefabFactory.Instance.CreateSlice(3);
    Graveyard slice = sliceObj.GetComponent<Graveyard>();
    slice.index = index;
    // Shifts the slice along z by its index, so slice 7 sits 7 units further forward than slice 0.
    slice.transform.position += Vector3.forward * index;
    slice.Color();
    slice.SetTraversability(previousTraversability);
    
    // Random.Range with ints excludes the upper bound, so this gives 2, 3 or 4.
    slice.makeInterior(Random.Range(2, 5), false, false);
    slice.makeExterior(false, true, true, false);

    slice.Populate(minZombies, maxZombies, false, -1);
    
    slice.ComputeTraversability();

    return slice;
  }

  public static Slice CreateGraveFencing(int index, bool[] previousTraversability) {
    GameObject sliceObj = PrefabFactory.Instance.CreateSlice(4);
    Graveyard slice = sliceObj.GetComponent<Graveyard>();
    slice.index = index;
    slice.transform.position += Vector3.forward * index;
    slice.Color();
    slice.SetTraversability(previousTraversability);
    
    slice.makeFencing(FencingType.Entrance, false, null, true, true);
    slice.makeExterior(false, true, true, false);

    slice.ComputeTraversability();

    return slice;
  }

  public static Slice CreateBlank(int index, bool[] previousTraversability, bool withGun = false) {
    GameObject sliceObj = PrefabFactory.Instance.CreateSlice(3);
    Graveyard slice = sliceObj.GetComponent<Graveyard>();
    slice.index = index;
    slice.transform.position += Vector3.forward * index;
    slice.Color();
    
    slice.makeExterior(false, true, true, false);

    if (withGun) {
      Pickup g = Pickup.CreatePistolOrShotgun();
      // Drops the gun either two columns left of centre or one column right of it; with a
      // walkability length of 10 that is column 3 or 6. The index term moves it onto this slice's
      // row.
      g.transform.position += (Random.Range(0, 2) == 0 ? slice.walkability.Length/2 - 2 : slice.walkability.Length/2 + 1) * Vector3.right + index * Vector3.forward;
    }

    // Rows with a gun get no zombies.
    if (!withGun) {
      slice.Populate(minZombies, maxZombies, false, -1);
    }
    
    // Marks every cell traversable instead of deriving traversability from the previous slice.
    slice.SetFullyTraversable();

    return slice;
  }

  public static void PickMausoleumPosition() {
    // Picks the left side (1) or the right side (6) with equal odds.
    mausoleumPosition = Random.Range(0, 2) == 0 ? 1 : 6;
  }

  public static Slice CreateMausBorder(int index, bool[] previousTraversability) {
    GameObject sliceObj = PrefabFactory.Instance.CreateSlice(3);
    Graveyard slice = sliceObj.GetComponent<Graveyard>();
    slice.index = index;
    slice.transform.position += Vector3.forward * index;
    slice.Color();
    slice.SetTraversability(previousTraversability);

    // Blocks the mausoleum's two outer columns, pos and pos+2: columns 1 and 3 for position 1,
    // columns 6 and 8 for position 6.
    slice.walkability[mausoleumPosition] = false;
    slice.walkability[mausoleumPosition + 2] = false;
    // The extra obstacle goes on the opposite half, columns 5 to 9 when the mausoleum is on the
    // left and 0 to 4 when it is on the right.
    if (mausoleumPosition < 5) {
      slice.createObstacle(Random.Range(5, 10), 0, 0, -1);
    } else {
      slice.createObstacle(Random.Range(0, 5), 0, 0, -1);
    }
    slice.makeExterior(false, true, true, false);
    slice.Populate(minZombies, maxZombies, false, -1);
    
    slice.ComputeTraversability();

    return slice;
  }

  public static Slice CreateMausoleum(int index, bool[] previousTraversability) {
    GameObject sliceObj = PrefabFactory.Instance.CreateSlice(3);
    Graveyard slice = sliceObj.GetComponent<Graveyard>();
    slice.index = index;
    slice.transform.position += Vector3.forward * index;
    slice.Color();
    slice.SetTraversability(previousTraversability);

    GameObject maus = PrefabFactory.Instance.CreateMausoleum();
    // Offsets the mausoleum to its left column, at the slice surface height and the slice's z.
    maus.transform.position += new Vector3(mausoleumPosition, slice.SurfaceHeight(), index);
    maus.transform.parent = slice.transform;

    slice.walkability[mausoleumPosition] = false;
    slice.walkability[mausoleumPosition + 2] = false;

    if (mausoleumPosition < 5) {
      slice.createObstacle(Random.Range(5, 10), 0, 0, -1);
    } else {
      slice.createObstacle(Random.Range(0, 5), 0, 0, -1);
    }

    slice.makeExterior(false, true, true, false);
    slice.Populate(minZombies, maxZombies, false, -1);
    
    // Puts the coin in the middle column between the two blocked ones, for example column 2 for
    // position 1.
    slice.AddCoin(mausoleumPosition + 1);

    slice.ComputeTraversability();
    return slice;
  }
}
