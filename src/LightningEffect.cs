using UnityEngine;

/// <summary>
/// A lightning line between two points, fading from one colour to the other, removed after its
/// time.
/// </summary>
public class LightningEffect : MonoBehaviour
{
	public static LightningEffect Create(Vector3 from, Vector3 to, float time, Color startColor, Color endColor)
	{
		GameObject obj = PrefabFactory.Instance.CreateLightningEffect();
		LineRenderer line = obj.GetComponent<LineRenderer>();
		line.SetVertexCount(2);
		line.SetPosition(0, from);
		line.SetPosition(1, to);
		line.SetColors(startColor, endColor);
		Destroy(obj, time);
		return obj.GetComponent<LightningEffect>();
	}
}
