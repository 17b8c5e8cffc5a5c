using UnityEngine;

/// <summary>
/// A trigger box that hurts the player who comes inside it, for ttl seconds.
/// </summary>
public class PlayerDamagingCollider : MonoBehaviour
{
	public int damage = 1;

	public void Init(Vector3 centre, Vector3 size, float ttl)
	{
		transform.position = centre;
		BoxCollider box = GetComponent<BoxCollider>();
		box.center = Vector3.zero;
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
