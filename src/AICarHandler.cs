/*
 * Each physics step turns the car toward the current corner of its path and sets its velocity from
 * MaxSpeed. Within DistanceToReachWaypoint of a corner, it moves on to the next one and stops
 * after the last.
 */
using UnityEngine;

/// <summary>
/// Drives a traffic car along VehicleData.GeneratedPath at VehicleConfig.MaxSpeed (km/h).
/// </summary>
public class AICarHandler : MonoBehaviour
{
	public AICarVehicleData VehicleData = new AICarVehicleData();
	public AICarVehicleConfig VehicleConfig = new AICarVehicleConfig();

	private Rigidbody SelfRigidbody;

	void Awake()
	{
		SelfRigidbody = GetComponent<Rigidbody>();
	}

	void FixedUpdate()
	{
		if (VehicleData.HasReachedDestination || VehicleData.GeneratedPath.Count == 0)
			return;

		Vector3 ToCorner = VehicleData.GeneratedPath[VehicleData.CornerId] - transform.position;
		// Zeroing height keeps LookRotation level and makes the reach test horizontal.
		ToCorner.y = 0;
		if (ToCorner.magnitude < VehicleData.DistanceToReachWaypoint)
		{
			VehicleData.CornerId++;
			if (VehicleData.CornerId >= VehicleData.GeneratedPath.Count)
			{
				VehicleData.HasReachedDestination = true;
				SelfRigidbody.velocity = Vector3.zero;
			}
			return;
		}

		transform.rotation = Quaternion.LookRotation(ToCorner);
		// Converts km/h to m/s: a MaxSpeed of 36 gives 10 m/s.
		SelfRigidbody.velocity = transform.forward * VehicleConfig.MaxSpeed / 3.6f;
	}
}
