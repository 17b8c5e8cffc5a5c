/*
 * Builds a TNT object from the prefab factory at a given pose, then spawns the explosion effect at
 * its position with a random rotation 0.02 seconds before its ttl elapses.
 */
using UnityEngine;
using System.Collections;

public class TNT : Gibs
{
	public GameObject explosionEffect;

	

	public static TNT Create(Vector3 position, Quaternion rotation)
	{
		GameObject gibsObj = PrefabFactory.Instance.CreateTnt();
        TNT tnt = gibsObj.GetComponent<TNT>();
		tnt.transform.position = position;
		tnt.transform.rotation = rotation;
		return tnt;
	}
	
	void Start()
	{
		StartCoroutine(WaitThenExplode(this.ttl));
	}

    IEnumerator WaitThenExplode(float waitTime)
    {
        yield return new WaitForSeconds(waitTime - 0.02f);

		if(this.explosionEffect != null)
		{
			Instantiate(explosionEffect, transform.position, Random.rotation);
		}
    }
}
