/*
 * A weapon that fires concurrentShots projectiles, fanned evenly across spreadAngle degrees around
 * the aim direction, and tells the caller when its ammo is used up.
 */
using UnityEngine;

public class ProjectileWeapon : Weapon {

	public UnityEngine.Object projectileObject;
	public int concurrentShots;
	public float spreadAngle;
	public SoundType shootSoundType;

	protected override bool attack(Vector3 visualOrigin, Vector3 shotOrigin, Vector3 direction){

		if(ammo > 0){
			SoundsManager.PlaySound(shootSoundType, 1f);
			for(int i = 0; i < concurrentShots; i++){
				// Each shot sits at the centre of an equal slice of the spread: with 3 shots and
				// 30 degrees, the yaw offsets are -10, 0 and +10.
				Vector3 shotDir = Quaternion.AngleAxis((((i + 0.5f) / concurrentShots) * spreadAngle) - (spreadAngle * 0.5f), Vector3.up) * direction; 
				GameObject projectile = (Instantiate(projectileObject, visualOrigin, Quaternion.LookRotation(shotDir)) as GameObject);
				projectile.GetComponent<Projectile>().Init(visualOrigin, shotDir, damage, forceMultiplier, 0);
			}
		}

		// Ammo drops by one on every call, and true means the weapon is spent; for example, ammo 1
		// becomes 0 and returns true.
		if((ammo -= 1) <= 0){
			return true;
		}
		return false;
	}

}
