/*
 * Builds road slices of three kinds: roads with traffic, roads with one parked burning car, and
 * blank roads. When hasTraffic is set, a road spawns cars from its side at random intervals. The
 * static lastRoadIndex and lastRoadDirection carry state from one Init call to the next, so
 * markings depend on the road created just before. Regular roads are pre-filled with cars at
 * creation.
 */
using UnityEngine;

public class Road : Slice
{
	/// <summary>
	/// The starting value of -100 means the first road initialized gets blank markings unless its
	/// index is -99.
	/// </summary>
	public static int lastRoadIndex = -100;

	public Transform mainRoad;
	public Transform[] oobRoads;

	private bool emergency = false;

	public Material blankMat;
	public Material whiteMat;
	public Material yellowMat;

	public bool hasTraffic = false;
	float speed;
	RoadDirection direction;
	float minPeriod;
	float maxPeriod;

	float timeSinceLastCar;
	float timeUntilNextCar;

	private static RoadDirection lastRoadDirection;

	/// <summary>
	/// An emergency road is built as a blank road.
	/// </summary>
	public static Slice CreateEmergency(int index, RoadDirection direction){
		return Road.CreateBlank(index, direction);
	}

	public static Slice CreateRegular(int index, RoadDirection direction){
		
		GameObject obj = PrefabFactory.Instance.CreateSlice(20);

		Road road = obj.GetComponent<Road>();

		const float easiestSpeedMin = 2f;
		const float hardestSpeedMin = easiestSpeedMin * 1.5f;

		// speedMin and speedMax only set the spawn-gap range: at index 150 they are 3 and 7, and
		// from index 300 on they are equal.
		float speedMin = easiestSpeedMin + (index / 150f);
		float speedMax = speedMin + UnityEngine.Mathf.Max(0f, 8f * (1f - (index / 300f)));

		// The actual car speed is random between 2 and 3, whatever the index.
		float speedNow = UnityEngine.Random.Range(easiestSpeedMin, hardestSpeedMin);

		float lenS = 1.5f;
		// Gap bounds are in seconds: with speedNow 2.5 at index 150, (3 + 1.5) / 2.5 = 1.8 and (7
		// + 1.5) / 2.5 = 3.4.
		road.minPeriod = (speedMin + lenS)/ speedNow;
		road.maxPeriod = (speedMax + lenS) / speedNow;
		road.index = index;
		road.speed = speedNow;
		road.direction = direction;
		road.transform.position += Vector3.forward * index;
		road.SetFullyTraversable();
		road.Init();
		// Four cars are pre-placed so the road already has traffic spread along it.
		road.preSimulate(4);

		return road;
	}

	public static Slice CreateParked(int index, RoadDirection direction, bool[] previousTraversability)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice(17);
		
		Road road = obj.GetComponent<Road>();

		road.index = index;
		road.direction = direction;
		road.transform.position += Vector3.forward * index;
		// The parked car is placed before traversability is applied, so the two cells it blocks
		// are included.
		road.createParkedCar();
		road.SetTraversability(road.walkability);
		road.Populate(0, 1, false, -1);
		
		road.Init();
		
		return road;
	}

	private static Slice CreateBlank(int index, RoadDirection direction){
		GameObject obj = PrefabFactory.Instance.CreateSlice(17);
		
		Road road = obj.GetComponent<Road>();
		road.index = index;
		road.direction = direction;
		road.transform.position += Vector3.forward * index;
		road.Populate(0, 1, false, -1);
		road.Init();
		
		road.SetFullyTraversable();
		
		return road;
	}

	private void createParkedCar(){
		// Random.Range's exclusive upper bound of Length - 1 keeps indexInRow + 1 inside the
		// array, since the car blocks two cells.
		int indexInRow = UnityEngine.Random.Range(0, walkability.Length -1);
		
		GameObject obj = PrefabFactory.Instance.CreateBurningCar_Random();

		Transform tran = obj.transform;
		// Left-facing cars get one extra unit along x and a 180 degree turn.
		tran.position = tran.position + new Vector3(indexInRow + (direction == RoadDirection.Left ? 1:0), SurfaceHeight(),index);
		obj.transform.Rotate(0, direction == RoadDirection.Left ? 180: 0, 0);
		obj.transform.parent = transform;
		
		walkability[indexInRow] = false;
		walkability[indexInRow + 1] = false;
	}

	private void Init(){

		timeSinceLastCar = 0;
		timeUntilNextCar = UnityEngine.Random.Range(minPeriod, maxPeriod);

		// Markings compare this road against the previous Init call: blank if it was not directly
		// behind, white if it ran the same way, yellow if it ran the opposite way. Roads therefore
		// need to be initialized in index order.
		if(lastRoadIndex != (index - 1))
		{
			mainRoad.GetComponent<Renderer>().material = blankMat;
			for(int i = 0; i < oobRoads.Length; i++)
			{
				oobRoads[i].GetComponent<Renderer>().material = blankMat;
			}
		}
		else if(lastRoadDirection == direction)
		{
			mainRoad.GetComponent<Renderer>().material = whiteMat;
			for(int i = 0; i < oobRoads.Length; i++)
			{
				oobRoads[i].GetComponent<Renderer>().material = whiteMat;
			}
		}
		else
		{
			mainRoad.GetComponent<Renderer>().material = yellowMat;
			for(int i = 0; i < oobRoads.Length; i++)
			{
				oobRoads[i].GetComponent<Renderer>().material = yellowMat;
			}
		}

		lastRoadDirection = direction;
		lastRoadIndex = index;

		// The scale is set after the material is chosen because it applies to whichever material
		// instance is in place at this point; it tiles the texture 8 times across and flips it
		// vertically.
		mainRoad.GetComponent<Renderer>().material.mainTextureScale = new Vector2(8f, -1f);
		for(int i = 0; i < oobRoads.Length; i++)
		{
			oobRoads[i].GetComponent<Renderer>().material.mainTextureScale = new Vector2(8f, -1f);
		}
	}

	private Car createCar(float speed){

		if(emergency){
			CopCar cop = CopCar.Create(this, speed);
			// Range(0, 5) yields 0 to 4, so on average one cop car in five is set burning.
			if(UnityEngine.Random.Range(0, 5) == 0)
			{
				cop.Burn();
			}
			return cop;
		}else{
			return RegularCar.Create(this, speed);
		}
	}

	private void Update(){

		if(GameData.gameState == GameState.PAUSED){
			return;
		}

		if(!hasTraffic){ 
			return;
		}

		timeSinceLastCar += Time.deltaTime;
		// At most one car spawns per frame, and any time beyond the gap is dropped when the timer
		// resets.
		if(timeSinceLastCar > timeUntilNextCar){

			if(direction == RoadDirection.Right){
				Car car = createCar(speed);
				// Right-bound cars start 5 units, or 20 for emergency, left of the spawned
				// position. Left-bound cars are turned around, start 10 plus that margin to the
				// right, and move with negated speed.
				car.transform.position -= Vector3.right * (emergency ?20: 5);
				car.transform.parent = transform;
			}
			else{
				Car car = createCar(-speed);
				car.transform.Rotate(0,180, 0);
				car.transform.position += Vector3.right * (10 + (emergency ?20: 5));
				car.transform.parent = transform;
			}
			
			timeSinceLastCar = 0;
			timeUntilNextCar = UnityEngine.Random.Range(minPeriod, maxPeriod);
			
		}
	}


	private void preSimulate(int cars){
		float offset = 0;
		for(int i = 0; i < cars; i++){
			
			if(direction == RoadDirection.Right){
				Car car = createCar(speed);
				car.transform.position -= Vector3.right * (emergency ?20: 5);
				// Each pre-placed car is moved ahead by the distance it would have travelled: with
				// speed 2.5 and an accumulated offset of 3 s, it sits 7.5 units further along. The
				// first car has offset 0.
				car.transform.position += Vector3.right * speed * offset;
				car.transform.parent = transform;
			}
			else{
				Car car = createCar(-speed);
				car.transform.Rotate(0,180, 0);
				car.transform.position += Vector3.right * (10 + (emergency ?20: 5));
				car.transform.position -= Vector3.right * speed * offset;
				car.transform.parent = transform;
			}
			
			timeUntilNextCar = UnityEngine.Random.Range(minPeriod, maxPeriod);
			offset += timeUntilNextCar;

		}
		// The next live spawn waits for the last gap drawn in the loop, counted from now.
		timeSinceLastCar = 0;
	}


}
