using UnityEngine;

/// <summary>
/// Something in a row that shots hit. A destructible one is removed once hits use up its health;
/// a pierceable one lets a piercing shot pass.
/// </summary>
public class Obstacle : MonoBehaviour
{
	public bool destructible;
	public int health = 1;
	public bool pierceable;

	public void Hit(int damage)
	{
		if (!destructible)
			return;
		health -= damage;
		if (health <= 0)
			Destroy(gameObject);
	}

	public bool CanPierce(Piercing piercing)
	{
		return piercing != Piercing.NONE && pierceable;
	}
}
