/*
 * Rolls a burning barrel along x at a set speed, turning it to match the distance covered, and
 * removes it once x leaves the range -3 to 12.
 */
using UnityEngine;

public class RollingBarrel : MonoBehaviour {

	public float radius;
	float circumference;
	float speed;

	void Awake(){
		circumference = (Mathf.PI * 2) * radius;
		
	}

	public void SetSpeed(float speed){
		this.speed = speed;
		// SetSpeed raises the barrel by its radius and ignites it; each call lifts it again.
		transform.position += Vector3.up * radius;
		Burner burner = gameObject.GetComponent<Burner>();
		burner.Ignite();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(GameData.gameState == GameState.PAUSED){
			return;
		}

		float change = speed * Time.deltaTime;
		transform.position += Vector3.right * change;
		transform.Rotate(0, 0, RollDistToAngle(change));
		
		if( transform.position.x < -3 || 
		   transform.position.x >  12)
		{
			Destroy(gameObject);
		}
	}

	private float RollDistToAngle(float rollDist)
	{
		// This converts arc length to degrees: with radius 0.5 the circumference is about 3.14, so
		// rolling 0.1 units turns it about 11.5 degrees.
		return (rollDist / circumference) * 360.0f;
	}
}
