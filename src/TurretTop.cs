/*
 * Passes Projectile trigger hits to the parent Turret's Damage. It records a kill only when Damage
 * reports that this hit destroyed the turret.
 */
using UnityEngine;

public class TurretTop : MonoBehaviour {

	Turret turret;	

	// Use this for initialization
	void Start () {
	
		turret = GetComponentInParent<Turret>();
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (turret == null)
			return;
	
		if (other.gameObject.GetComponent<Projectile>() != null)
		{
			bool wasKill = turret.Damage(other.gameObject.GetComponent<Projectile>().Damage());
			
			if (wasKill)
				GameServiceManager.Instance.RecordKill();
		}
	}
}
