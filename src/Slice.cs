using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of the level at z = index, ten columns wide. Its prefabs stand at (column,
/// SurfaceHeight(), index) as children of the row, and a column they block is not walkable.
/// traversability holds the path: after SetTraversability it marks the columns the row before
/// needs kept open, which obstacles leave alone; after ComputeTraversability it marks the one
/// column this row hands on to the next.
/// </summary>
public class Slice : MonoBehaviour
{
	public int index;
	public float surfaceHeight;
	public bool[] walkability;
	public bool[] traversability;
	public List<Enemy> enemies = new List<Enemy>();

	// Parts whose material changes from row to row, and the materials they take in turn.
	public Transform[] alternateMaterialParts;
	public Material[] alternateMaterials;

	public Object[] obstaclePrefabs;
	public Object[] fencePrefabs;
	public Object[] specialPrefabs;
	public Object[] exteriorPrefabs;

	private bool[] claimed;

	// Enemies of a Populate call: plain zombies, gunners, grenadiers, harpoonists, TNT throwers.
	private static readonly int[] enemyKinds = { 0, 1, 2, 3, 4 };
	private static readonly int[] enemyWeights = { 4, 1, 1, 1, 1 };

	void Awake()
	{
		walkability = new bool[10];
		traversability = new bool[10];
		claimed = new bool[10];
		for (int i = 0; i < walkability.Length; i++)
		{
			walkability[i] = true;
		}
	}

	public virtual void Color()
	{
		if (alternateMaterials == null || alternateMaterials.Length == 0)
			return;
		foreach (Transform part in alternateMaterialParts)
		{
			part.GetComponent<Renderer>().material = alternateMaterials[index % alternateMaterials.Length];
		}
	}

	public int Index()
	{
		return index;
	}

	public float SurfaceHeight()
	{
		return surfaceHeight;
	}

	/// <summary>
	/// The columns the row before needs kept open; the first row has none.
	/// </summary>
	public void SetTraversability(bool[] previousTraversability)
	{
		traversability = previousTraversability == null ? new bool[walkability.Length] : (bool[])previousTraversability.Clone();
	}

	public void SetFullyTraversable()
	{
		for (int i = 0; i < traversability.Length; i++)
		{
			traversability[i] = true;
		}
	}

	/// <summary>
	/// The path comes in on the walkable columns the row before kept open (anywhere walkable if it
	/// kept none here), spreads sideways along walkable columns, and leaves on one of them.
	/// </summary>
	public void ComputeTraversability()
	{
		bool[] reached = new bool[walkability.Length];
		bool any = false;
		for (int i = 0; i < reached.Length; i++)
		{
			reached[i] = walkability[i] && traversability[i];
			any |= reached[i];
		}
		for (int i = 0; i < reached.Length; i++)
		{
			reached[i] = any ? reached[i] || (i > 0 && reached[i - 1] && walkability[i]) : walkability[i];
		}
		for (int i = reached.Length - 2; i >= 0; i--)
		{
			reached[i] = reached[i] || (reached[i + 1] && walkability[i]);
		}

		List<int> exits = new List<int>();
		for (int i = 0; i < reached.Length; i++)
		{
			if (reached[i])
				exits.Add(i);
		}
		traversability = new bool[walkability.Length];
		if (exits.Count > 0)
			traversability[exits[Random.Range(0, exits.Count)]] = true;
	}

	/// <summary>
	/// Scenery beside the row, at x = -1 and x = Length; randomize picks among the exterior
	/// prefabs, and mirrorRight turns the right-hand piece to face the row.
	/// </summary>
	public void makeExterior(bool randomize = false, bool left = true, bool right = true, bool mirrorRight = true)
	{
		if (exteriorPrefabs == null || exteriorPrefabs.Length == 0)
			return;
		if (left)
			place(Instantiate(exteriorPrefabs[randomize ? Random.Range(0, exteriorPrefabs.Length) : 0]), -1, 0);
		if (right)
			place(Instantiate(exteriorPrefabs[randomize ? Random.Range(0, exteriorPrefabs.Length) : 0]), walkability.Length, mirrorRight ? 2 : 0);
	}

	/// <summary>
	/// openings (true: open) are columns the caller fences itself, whose fences then decide
	/// walkability; the caller's array is left as it is. Without them the type decides:
	/// Interior leaves the row open, Entrance and Exit fence it but for one inner column (one the
	/// path needs, if any), DoubleEntrance and DoubleExit fence all but the two door pairs. Side fences
	/// then stand outside the row when outside, else on the edge columns, which they close.
	/// </summary>
	public void makeFencing(FencingType type, bool outside, bool[] openings, bool left, bool right)
	{
		int width = walkability.Length;
		if (openings != null)
			return;

		bool[] open = new bool[width];
		if (type == FencingType.Interior)
		{
			for (int i = 0; i < width; i++)
				open[i] = true;
		}
		else if (type == FencingType.DoubleEntrance || type == FencingType.DoubleExit)
		{
			open[2] = open[3] = open[width - 4] = open[width - 3] = true;
		}
		else
		{
			List<int> needed = new List<int>();
			for (int i = 1; i < width - 1; i++)
			{
				if (traversability[i])
					needed.Add(i);
			}
			open[needed.Count > 0 ? needed[Random.Range(0, needed.Count)] : Random.Range(1, width - 1)] = true;
		}
		for (int i = 0; i < width; i++)
		{
			if (!open[i])
				createFenceObstacle(i, 0);
		}

		if (outside)
		{
			if (left)
				place(Instantiate(fencePrefabs[0]), -1, 1);
			if (right)
				place(Instantiate(fencePrefabs[0]), width, 1);
		}
		else
		{
			if (left && open[0])
				createFenceObstacle(0, 0, 1);
			if (right && open[width - 1])
				createFenceObstacle(width - 1, 0, 1);
		}
	}

	/// <summary>
	/// Puts count obstacles on free columns away from the path (see freeColumn), then a coin and,
	/// one time in four, another pickup on free walkable columns.
	/// </summary>
	public void makeInterior(int count, bool coin = true, bool pickup = true)
	{
		for (int n = 0; n < count; n++)
		{
			int column = freeColumn(true);
			if (column < 0)
				break;
			createObstacle(column, -1, Random.Range(0, 4));
		}
		int x = freeColumn(false);
		if (coin && x >= 0)
			AddCoin(x);
		x = freeColumn(false);
		if (pickup && Random.Range(0, 4) == 0 && x >= 0)
			place(PrefabFactory.Instance.CreatePickup_Random_NoCoin(), x, 0);
	}

	/// <summary>
	/// Puts min to max enemies, both included, on free walkable columns and claims them. type picks
	/// one kind (0 zombie, 1 gunner, 2 grenadier, 3 harpoonist, 4 TNT thrower; -1: weighted
	/// choice); zombiesOnly gives plain zombies.
	/// </summary>
	public void Populate(int min, int max, bool zombiesOnly = false, int type = -1)
	{
		int count = Random.Range(min, max + 1);
		for (int n = 0; n < count; n++)
		{
			int x = freeColumn(false);
			if (x < 0)
				return;
			int kind = zombiesOnly ? 0 : type >= 0 ? type : Probability.GetWeightedChoice(enemyKinds, enemyWeights);
			switch (kind)
			{
				case 1:
					Gunner.Create(this, x);
					break;
				case 2:
					Grenadier.Create(this, x);
					break;
				case 3:
					Harpoonist.Create(this, x);
					break;
				case 4:
					TntThrower.Create(this, x);
					break;
				default:
					Enemy zombie = PrefabFactory.Instance.CreateZombie().GetComponent<Enemy>();
					zombie.transform.position = new Vector3(x, SurfaceHeight(), index);
					zombie.groundPosition = zombie.transform.position;
					zombie.groundTarget = zombie.groundPosition;
					zombie.slice = this;
					zombie.targetSlice = this;
					AddEnemy(zombie);
					Claim(x);
					zombie.curClaim = x;
					break;
			}
		}
	}

	/// <summary>
	/// type -1 picks any obstacle prefab; rot is in quarter turns; health, unless -1, replaces the
	/// obstacle's own.
	/// </summary>
	public void createObstacle(int x, int type, int rot, int health = -1)
	{
		GameObject obj = place(Instantiate(obstaclePrefabs[type < 0 ? Random.Range(0, obstaclePrefabs.Length) : type]), x, rot);
		if (health >= 0)
			obj.GetComponent<Obstacle>().health = health;
		walkability[x] = false;
	}

	public void createFenceObstacle(int x, int type, int rot = 0)
	{
		place(Instantiate(fencePrefabs[type]), x, rot);
		walkability[x] = false;
	}

	/// <summary>
	/// A special obstacle blocks its column, as the others do; flip turns it half round.
	/// </summary>
	public GameObject createSpecialObstacle(int x, int type, int rot, bool flip = false)
	{
		walkability[x] = false;
		return place(Instantiate(specialPrefabs[type]), x, rot + (flip ? 2 : 0));
	}

	/// <summary>
	/// On a random free column away from the path (see freeColumn), which it then blocks; null
	/// when there is none.
	/// </summary>
	public GameObject createSpecialObstacleAnywhere(int type)
	{
		int x = freeColumn(true);
		if (x < 0)
			return null;
		return createSpecialObstacle(x, type, 0);
	}

	public void AddCoin(int x)
	{
		place(PrefabFactory.Instance.CreatePickup(0), x, 0);
	}

	public void AddEnemy(Enemy enemy)
	{
		enemies.Add(enemy);
	}

	public void Claim(int x)
	{
		claimed[x] = true;
	}

	public void Unclaim(int x)
	{
		claimed[x] = false;
	}

	public bool IsFree(int x)
	{
		return x >= 0 && x < walkability.Length && walkability[x] && !claimed[x];
	}

	/// <summary>
	/// A random column the player cannot stand on, or -1 when every column is walkable.
	/// </summary>
	public int GetRandomDeathIndex()
	{
		List<int> lanes = new List<int>();
		for (int i = 0; i < walkability.Length; i++)
		{
			if (!walkability[i])
				lanes.Add(i);
		}
		return lanes.Count == 0 ? -1 : lanes[Random.Range(0, lanes.Count)];
	}

	// A random free column; -1 when there is none. An obstacle also keeps off the path's columns
	// and their neighbours, so that the path can still turn aside when the next row blocks it.
	private int freeColumn(bool forObstacle)
	{
		List<int> free = new List<int>();
		for (int i = 0; i < walkability.Length; i++)
		{
			bool nearPath = traversability[i] || (i > 0 && traversability[i - 1]) || (i < walkability.Length - 1 && traversability[i + 1]);
			if (IsFree(i) && !(forObstacle && nearPath))
				free.Add(i);
		}
		return free.Count == 0 ? -1 : free[Random.Range(0, free.Count)];
	}

	private GameObject place(Object obj, int x, int rot)
	{
		GameObject placed = (GameObject)obj;
		placed.transform.position += new Vector3(x, SurfaceHeight(), index);
		placed.transform.Rotate(0, rot * 90, 0);
		placed.transform.parent = transform;
		return placed;
	}
}
