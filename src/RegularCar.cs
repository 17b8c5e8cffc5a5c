/*
 * A vehicle that spawns a random regular car prefab on a slice's row and stops updating while the
 * game is paused.
 */
using UnityEngine;

public class RegularCar : Car {

	public static Car Create(Slice slice, float speed){
		GameObject obj = PrefabFactory.Instance.CreateRegularVehicle_Random();
		
		RegularCar car = obj.GetComponent<RegularCar>();
		car.speed = speed;
		
		// These are added to the prefab's own position, lifting the car onto the slice surface and
		// shifting it by the slice index along z.
		car.transform.position += Vector3.up * slice.SurfaceHeight();
		car.transform.position += Vector3.forward * slice.Index();
		
		return car;
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update(){

		if(GameData.gameState == GameState.PAUSED){
			return;
		}
		base.Update();
	}

}
