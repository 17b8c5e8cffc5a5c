using UnityEngine;

/// <summary>
/// Sends burning RollingBarrels across the row at a signed speed, one every minPeriod to
/// maxPeriod seconds.
/// </summary>
public class BarrelEmitter : MonoBehaviour
{
	public GameObject barrelPrefab;
	public float minPeriod = 2;
	public float maxPeriod = 4;

	private int speed;
	private float nextBarrel;

	public void StartEmitting(int speed)
	{
		this.speed = speed;
		nextBarrel = Time.time;
	}

	void Update()
	{
		if (speed == 0 || GameData.gameState == GameState.PAUSED || Time.time < nextBarrel)
			return;
		nextBarrel = Time.time + Random.Range(minPeriod, maxPeriod);
		GameObject barrel = Instantiate(barrelPrefab, transform.position, Quaternion.identity) as GameObject;
		barrel.GetComponent<RollingBarrel>().SetSpeed(speed);
	}
}
