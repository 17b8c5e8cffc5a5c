using UnityEngine;

/// <summary>
/// An enemy's shot: flies along its direction and hurts the player it hits; it is removed on the
/// hit or after timeToLive.
/// </summary>
public class EnemyProjectile : MonoBehaviour
{
	public float speed = 6;
	public float timeToLive = 3;
	public int damage = 1;

	public void Init(Vector3 origin, Vector3 direction)
	{
		transform.position = origin;
		transform.forward = direction;
		Destroy(gameObject, timeToLive);
	}

	void Update()
	{
		if (GameData.gameState == GameState.PAUSED)
			return;
		transform.position += transform.forward * speed * Time.deltaTime;
	}

	void OnTriggerEnter(Collider other)
	{
		MainPlayer player = other.GetComponent<MainPlayer>();
		if (player == null)
			return;
		player.Hurt(damage);
		Destroy(gameObject);
	}
}
