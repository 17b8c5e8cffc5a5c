/*
 * Blinks every Renderer and Light under this object: starting visible, it stays on for onPeriod,
 * then off for offPeriod, and repeats.
 */
using UnityEngine;


public class Blinker : MonoBehaviour 
{
	public float onPeriod;
	public float offPeriod;
	
	private bool isOn;
	private float nextTransition;
	
	void Start()
	{
		isOn = true;
		nextTransition = Time.time + onPeriod;
	}
	void Update()
	{
		// At most one switch happens per frame, and the components are fetched again at every
		// switch, so children added later also blink.
		if (Time.time >= nextTransition)
		{
			if (isOn)
			{
				foreach (Renderer renderer in GetComponentsInChildren<Renderer>()) renderer.enabled = false;
				foreach (Light light in GetComponentsInChildren<Light>()) light.enabled = false;
				isOn = false;
				
				nextTransition = Time.time + offPeriod;
			}
			else
			{
				foreach (Renderer renderer in GetComponentsInChildren<Renderer>()) renderer.enabled = true;
				foreach (Light light in GetComponentsInChildren<Light>()) light.enabled = true;
				isOn = true;
				
				nextTransition = Time.time + onPeriod;
			}
		}
	}
}
