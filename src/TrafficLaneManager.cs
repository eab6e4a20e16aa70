using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One traffic lane: waypoints in driving order.
/// </summary>
[System.Serializable]
public class TrafficLane
{
	public List<Transform> Waypoints = new List<Transform>();
}

/// <summary>
/// The traffic lanes of one map.
/// </summary>
[System.Serializable]
public class TrafficMap
{
	public List<TrafficLane> Lanes = new List<TrafficLane>();
}

/// <summary>
/// Spawns traffic cars from LevelManager.AICarTemplate on the active map's lanes.
/// </summary>
public class TrafficLaneManager : MonoBehaviour
{
	public static TrafficLaneManager Instance;
	public List<TrafficMap> Maps = new List<TrafficMap>();
	public int TotalAIVehicles { get { return Vehicles.Count; } }

	private List<Transform> MonitoredTransforms = new List<Transform>();
	private List<TrafficLane> ActiveLanes = new List<TrafficLane>();
	private List<GameObject> Vehicles = new List<GameObject>();

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	public void AddMonitoredTransform(Transform Target)
	{
		MonitoredTransforms.Add(Target);
	}

	public void SetActiveMap(int MapID)
	{
		ActiveLanes = Maps[MapID].Lanes;
	}

	/// <summary>
	/// Places one car on a random waypoint of a random lane, facing the next waypoint, and gives it
	/// the rest of the lane as its path. Each lane needs at least two waypoints.
	/// </summary>
	public void SpawnRandomTrafficVehicle()
	{
		List<GameObject> Templates = LevelManager.Instance.AICarTemplate;
		TrafficLane Lane = ActiveLanes[Random.Range(0, ActiveLanes.Count)];
		int StartID = Random.Range(0, Lane.Waypoints.Count - 1);
		Vector3 StartPosition = Lane.Waypoints[StartID].position;
		Quaternion StartRotation = Quaternion.LookRotation(Lane.Waypoints[StartID + 1].position - StartPosition);

		GameObject Car = Instantiate(Templates[Random.Range(0, Templates.Count)], StartPosition, StartRotation);
		AICarHandler Handler = Car.GetComponent<AICarHandler>();
		// A fresh data object, so no two cars share a path.
		AICarVehicleData Data = new AICarVehicleData();
		Data.DistanceToReachWaypoint = Handler.VehicleData.DistanceToReachWaypoint;
		for (int i = StartID + 1; i < Lane.Waypoints.Count; i++)
		{
			Data.GeneratedPath.Add(Lane.Waypoints[i].position);
		}
		Data.HasPathGenerated = true;
		Handler.VehicleData = Data;
		Car.SetActive(true);
		Vehicles.Add(Car);
	}

	public void DespawnAllTraffic()
	{
		foreach (GameObject Car in Vehicles)
		{
			Destroy(Car);
		}
		Vehicles.Clear();
	}
}
