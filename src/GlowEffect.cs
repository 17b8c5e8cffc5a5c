/*
 * Spawns a glow effect prefab at a position and destroys it after the given number of seconds.
 */
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
	public static GlowEffect Create(Vector3 position, float time)
	{
		GameObject glowEffectObj = PrefabFactory.Instance.CreateGlowEffect();
		GlowEffect ge = glowEffectObj.GetComponent<GlowEffect>();
        ge.transform.position = position;
        Destroy(glowEffectObj, time);
		
		return ge;
	}
}
