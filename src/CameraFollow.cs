/*
 * Eases the camera toward a target that tracks the player. X is clamped to [3,6]. Z sits zOffset
 * ahead of the player but never below minZ+5. The static minZ only rises through IncreaseMinZ and
 * is reset to -5 in Start; TargetPlayer drops the z lead to zero.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour 
{
	
	private MainPlayer player;
	
	private float maxX;
	private float minX;
	private static float minZ;
	private static float zOffset;
	
	private float margin = 4;
	
	public static Vector3 xBasis;
	public static Vector3 zBasis;
	
	public static void IncreaseMinZ(float z)
	{
		minZ = Mathf.Max(minZ, z);
	}
	public static void TargetPlayer()
	{
		zOffset = 0;
	}
	
	void Start () 
	{
		player = MainPlayer.Instance;

		transform.position = new Vector3(5, transform.position.y, player.transform.position.z) + Vector3.forward * 2;

		// With a margin of 4, x is clamped between 3 and 6.
		maxX = 10f - margin;
		minX = margin * 0.75f;
		minZ = -5f;
		zOffset = 2f;
	}
	
	void Update () 
	{
        if (GameData.gameState == GameState.PAUSED)
            return;
			
		float newX = Mathf.Max(minX, Mathf.Min(maxX, player.transform.position.x));
		Vector3 targetPosition = new Vector3(newX, transform.position.y, Mathf.Max(player.transform.position.z + zOffset, minZ + 5));
		float dist = (targetPosition - transform.position).sqrMagnitude;
		// The step is the squared distance times deltaTime, so the camera speeds up the further it
		// lags: 2 units behind moves it at 4 units per second.
		transform.position = Vector3.MoveTowards(transform.position, targetPosition, Time.deltaTime * dist);
	}
}
