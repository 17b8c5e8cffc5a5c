/*
 * Spins a projectile part at rotationRate degrees per second while unpaused; Projectile.Init uses
 * minLevel and maxLevel to keep or remove it.
 */
using UnityEngine;

public class ProjectileComponent : MonoBehaviour {

	public int minLevel;
	public int maxLevel;

	public Vector3 rotationRate = Vector3.zero;

	void Update(){
		if(GameData.gameState == GameState.PAUSED){
			return;
		}
		if(rotationRate != Vector3.zero){
			transform.Rotate(rotationRate * Time.deltaTime);
		}
	}
}
