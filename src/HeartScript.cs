/*
 * Each frame shows heart k when player health is at least k, so 0 hides all hearts and 5 or more
 * shows all five; it plays the blood animation when health changes.
 */
using UnityEngine;

public class HeartScript : MonoBehaviour {

  public GameObject heart1;
  public GameObject heart2;
  public GameObject heart3;
  public GameObject heart4;
  public GameObject heart5;

  public Animation bloodAnim;

  int lastHealth = 4;

  void Start() {
  }
  void Update() {
    int health = GameData.playerHealth;
	  if (health >= 1) {
      heart1.SetActive(true);
    } else {
      heart1.SetActive(false);
    }
	  if (health >= 2) {
      heart2.SetActive(true);
    } else {
      heart2.SetActive(false);
    }
	  if (health >= 3) {
      heart3.SetActive(true);
    } else {
      heart3.SetActive(false);
    }
	  if (health >= 4) {
      heart4.SetActive(true);
    } else {
      heart4.SetActive(false);
    }
	  if (health >= 5) {
      heart5.SetActive(true);
    } else {
      heart5.SetActive(false);
    }

    // Plays on any change that ends at 1 to 4, gains included, but not on one that ends at 0 or 5.
    if (lastHealth != health && health > 0 && health < 5) {
      bloodAnim.Play();
    }

    lastHealth = health;
  }

  void OnEnable() {
    // Syncs on enable, so a change made while disabled does not play the animation.
    lastHealth = GameData.playerHealth;
  }
}
