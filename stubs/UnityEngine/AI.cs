// Stand-in for the Unity engine's navigation: the flat world is all navmesh and every path is straight.
namespace UnityEngine.AI
{
	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
		public NavMeshPathStatus status;
	}

	public static class NavMesh
	{
		/// <summary>Every point is on the navmesh: the hit is the point itself.</summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}

	/// <summary>Plans straight paths; it does not move the agent along them, so Stop and Resume have nothing to stop.</summary>
	public class NavMeshAgent : Behaviour
	{
		public NavMeshPath path = new NavMeshPath();
		public bool hasPath;

		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			return true;
		}

		public bool SetDestination(Vector3 target)
		{
			path = new NavMeshPath { corners = new[] { transform.position, target } };
			return hasPath = true;
		}

		public void Stop() { }
		public void Resume() { }
	}
}
