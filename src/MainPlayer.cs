using UnityEngine;

/// <summary>
/// The player. Its health is GameData.playerHealth, which the hits lower and HeartScript shows.
/// A tap fires the weapon it holds until the ammo is gone, and otherwise its hero's attack.
/// </summary>
public class MainPlayer : MonoBehaviour
{
	public static MainPlayer Instance;

	public int maxHealth = 4;
	public Hero hero;
	public Weapon weapon;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		GameData.playerHealth = maxHealth;
	}

	public Vector3 GroundTarget()
	{
		return transform.position;
	}

	public void Hurt(int damage)
	{
		GameData.playerHealth -= damage;
		Debug.Log("MainPlayer: hit, health " + GameData.playerHealth);
	}

	public void Tap(Vector3 direction)
	{
		if (weapon != null)
		{
			Vector3 origin = transform.position + Vector3.up * 0.5f;
			if (weapon.Fire(origin + direction * 0.5f, origin, direction))
			{
				Debug.Log("MainPlayer: " + weapon.weaponType + " is out of ammo");
				weapon = null;
			}
			return;
		}
		hero.Attack(direction);
	}
}
