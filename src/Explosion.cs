using UnityEngine;

/// <summary>
/// Marks an explosion's trigger, which sets off the cars it touches; removed after ttl.
/// </summary>
public class Explosion : MonoBehaviour
{
	public float ttl = 0.5f;

	void Start()
	{
		Destroy(gameObject, ttl);
	}
}
