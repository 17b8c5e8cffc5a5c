using UnityEngine;

/// <summary>
/// Gas-station flames: every period a burst along x for length tiles (the sign gives the side),
/// which hurts the player for burnTime.
/// </summary>
public class FlameEmitter : MonoBehaviour
{
	public GameObject flamePrefab;
	public float period = 3;
	public float burnTime = 1;

	private int length;
	private float nextBurst;

	public void StartEmitting(int length)
	{
		this.length = length;
		nextBurst = Time.time;
	}

	void Update()
	{
		if (length == 0 || GameData.gameState == GameState.PAUSED || Time.time < nextBurst)
			return;
		nextBurst = Time.time + period;
		foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
		{
			particles.Play();
		}
		GameObject flames = Instantiate(flamePrefab);
		flames.GetComponent<PlayerDamagingCollider>().Init(transform.position + new Vector3(length * 0.5f, 0.5f, 0), new Vector3(Mathf.Abs(length), 1, 0.8f), burnTime);
	}
}
