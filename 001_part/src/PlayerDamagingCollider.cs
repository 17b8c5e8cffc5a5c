using UnityEngine;

/// <summary>
/// A trigger box that hurts the player who comes inside it, for ttl seconds. It runs size.x along
/// x from its start point, centred there across y and z.
/// </summary>
public class PlayerDamagingCollider : MonoBehaviour
{
	public int damage = 1;

	public void Init(Vector3 start, Vector3 size, float ttl)
	{
		transform.position = start;
		BoxCollider box = GetComponent<BoxCollider>();
		box.center = new Vector3(size.x / 2, 0, 0);
		box.size = size;
		Destroy(gameObject, ttl);
	}

	void OnTriggerEnter(Collider other)
	{
		MainPlayer player = other.GetComponent<MainPlayer>();
		if (player != null)
			player.Hurt(damage);
	}
}
