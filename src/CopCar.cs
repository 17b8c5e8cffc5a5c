/*
 * Spawns a random emergency vehicle at the given speed, adding the row's surface height to its y
 * and the row's index to its z.
 */
using UnityEngine;

public class CopCar : Car
{
	public static CopCar Create(Slice slice, float speed)
	{
		GameObject obj = PrefabFactory.Instance.CreateEmergencyVehicle_Random();

		CopCar car = obj.GetComponent<CopCar>();
		car.speed = speed;

		car.transform.position += Vector3.up * slice.SurfaceHeight();
		car.transform.position += Vector3.forward * slice.Index();

		return car;
	}
}
