/*
 * Controls physics debris pieces under one object. They either start frozen, kinematic and without
 * collisions, or wake at once in Awake. StartGibbing detaches the object, turns physics on and
 * schedules destruction after ttl seconds. Force, torque and gravity changes apply only after
 * gibbing has begun, and collision sounds play at most once per half second.
 */
using UnityEngine;

public class Gibs : MonoBehaviour
{
	public float ttl = 3.0f;	// doesn't matter if startAsleep is true
	public bool startAsleep = false;

	private bool gibbing = false;
    private const float minTimeBetweenSounds = 0.5f;
	private float timeOfLastSound = 0;

	protected virtual void Awake()
	{
		if (startAsleep)
		{
			Sleep();
		}
		else
		{
			StartGibbing();
		}
	}

	public bool IsGibbing()
	{
		return gibbing;
	}

	public void StartGibbing()
	{
		if (gibbing)
		{
			return;
		}

		// Unparenting lets the pieces move free of whatever carried them and keeps them from being
		// destroyed along with that parent.
		transform.parent = null;
		WakeUp();
		gibbing = true;
		// A ttl of 0 or less keeps the pieces until something else destroys them.
		if (ttl > 0)
		{
			Destroy(gameObject, ttl);		// die in a while to free memory
		}
	}

	public void Sleep()
	{
		Rigidbody[] bodies = gameObject.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody body in bodies)
		{
			body.isKinematic = true;
			body.detectCollisions = false;
			body.Sleep();
		}

		Collider[] myColliders = gameObject.GetComponentsInChildren<Collider>();
		foreach (Collider collider in myColliders)
		{
			collider.enabled = false;
		}
	}

	// start gibbing
	public void WakeUp()
	{
		// wake the rigidbodies and turn their collisions back on
		Rigidbody[] bodies = gameObject.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody body in bodies)
		{
			body.WakeUp();
			body.detectCollisions = true;
			body.isKinematic = false;
		}

		Collider[] myColliders = gameObject.GetComponentsInChildren<Collider>();
		foreach (Collider collider in myColliders)
		{
			collider.enabled = true;
		}

	}

	public void AddForce(Vector3 force)
	{
		if (!gibbing)
		{
			return;
		}

		float maxAdditionalRandomForceInY = force.magnitude;

		Rigidbody[] bodies = gameObject.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody body in bodies)
		{
			// Each body gets the same push plus its own random upward boost between 0 and the
			// force's magnitude, so the pieces spread apart.
			body.AddForce(force + Vector3.up * Random.Range(0, maxAdditionalRandomForceInY));
		}
	}

	public void AddTorque(Vector3 torque)
	{
		if (!gibbing)
		{
			return;
		}

		Rigidbody[] bodies = gameObject.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody body in bodies)
		{
			body.AddTorque(torque);
		}
	}

	public void ZeroGravity()
	{
		if (!gibbing)
		{
			return;
		}

		Rigidbody[] bodies = gameObject.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody body in bodies)
		{
			body.useGravity = false;
		}
	}

   void OnCollisionEnter(Collision c)
   {
        if (GetComponent<AudioSource>() != null) 
        {
            if (Time.time - timeOfLastSound < minTimeBetweenSounds)
            {
                return;
            }
            GetComponent<AudioSource>().Play();
            timeOfLastSound = Time.time;
        }
   }
}
