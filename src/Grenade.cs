/*
 * Thrown explosive that spawns an explosion effect at its current spot, with a random rotation,
 * once its inherited ttl is nearly up; Grenadier creates and launches it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Grenade : Gibs {

  public GameObject explosionEffect;

  public static Grenade Create(Vector3 position, Quaternion rotation) {
    GameObject obj = PrefabFactory.Instance.CreateGrenade();
    Grenade g = obj.GetComponent<Grenade>();
    g.transform.position = position;
    g.transform.rotation = rotation;
    return g;
  }

  // Use this for initialization
  void Start () {
    StartCoroutine(WaitThenExplode(ttl));
  }

  IEnumerator WaitThenExplode(float waitTime) {
    // Fires 0.02 seconds before ttl runs out, and spawns nothing if explosionEffect is unset.
    yield return new WaitForSeconds(waitTime - 0.02f);
    if (explosionEffect != null) {
      Instantiate(explosionEffect, transform.position, Random.rotation);
    }
  }
}
