/*
 * Timed ground shock: the damage child and the particles stop after ttl, and the object is
 * destroyed at four times ttl, so a ttl of 0.5 gives 0.5 s of damage and removal at 2 s.
 */
using UnityEngine;
using System.Collections;

public class GroundShockEffect : MonoBehaviour {

  public GameObject damage;
  float ttl;

  public static GroundShockEffect Create(Vector3 position, float time) {
    GameObject obj = PrefabFactory.Instance.CreateGroundShockEffect();
    GroundShockEffect g = obj.GetComponent<GroundShockEffect>();
    g.transform.position = position;
    g.ttl = time;
    Destroy(obj, time * 4);
    return g;
  }

  void Start() {
    // ttl is already set here, since Create assigns it before Start runs.
    StartCoroutine(WaitAndStop(ttl));
  }

  IEnumerator WaitAndStop(float waitTime) {
    yield return new WaitForSeconds(waitTime);
    damage.SetActive(false);
    foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) {
      ps.Stop();
    }
  }

}
