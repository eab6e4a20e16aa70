// Stand-in for EVP (Edy's Vehicle Physics): a plain drive of the body over the flat ground instead of
// wheel physics; damage and engine sound are not simulated.
using UnityEngine;

namespace EVP
{
	/// <summary>On the ground (y within 0.05 of 0) throttle pushes the body along its forward, brake slows it,
	/// steer turns it about world up in proportion to its speed; it does not slide sideways.</summary>
	public class VehicleController : MonoBehaviour
	{
		public float throttleInput, steerInput, brakeInput; // -1..1, -1..1, 0..1
		public int groundedWheels;
		public float acceleration = 15, brakeDeceleration = 20, topSpeed = 40; // m/s^2, m/s^2, m/s
		public float steerRate = 60, fullSteerSpeed = 10; // degrees per second, reached from this speed (m/s)

		void FixedUpdate()
		{
			groundedWheels = transform.position.y <= 0.05f ? 4 : 0;
			if (groundedWheels == 0) return;
			Rigidbody body = GetComponent<Rigidbody>();
			float dt = Time.deltaTime;
			Vector3 forward = transform.forward;
			forward.y = 0;
			float speed = Vector3.Dot(body.velocity, forward.normalized) + throttleInput * acceleration * dt;
			float brake = brakeInput * brakeDeceleration * dt;
			speed = Mathf.Clamp(speed - Mathf.Clamp(speed, -brake, brake), -topSpeed, topSpeed);
			transform.rotation = Quaternion.AngleAxis(steerInput * steerRate * Mathf.Clamp(speed / fullSteerSpeed, -1, 1) * dt, Vector3.up) * transform.rotation;
			forward = transform.forward;
			forward.y = 0;
			body.velocity = forward.normalized * speed + new Vector3(0, body.velocity.y, 0);
		}
	}

	public class VehicleDamage : MonoBehaviour
	{
		public void Repair() { }
	}

	public class VehicleAudio : MonoBehaviour { }
}
