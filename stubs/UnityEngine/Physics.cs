// Stand-in for the Unity engine: rigid bodies moved each physics step over a flat ground at y = 0,
// box colliders and raycasts against them, layer masks. Contacts and triggers are not computed.
namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity; // angularVelocity: world axis, radians per second
		public float mass = 1, drag;
		public bool isKinematic;
		public RigidbodyInterpolation interpolation;
		Vector3 acceleration, velocityChange; // gathered by AddForce until the next step

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: acceleration += force / mass; break;
				case ForceMode.Acceleration: acceleration += force; break;
				case ForceMode.Impulse: velocityChange += force / mass; break;
				case ForceMode.VelocityChange: velocityChange += force; break;
			}
		}

		public void MovePosition(Vector3 position) => transform.position = position;
		public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;

		internal void Step(float dt)
		{
			if (!isKinematic)
			{
				velocity += acceleration * dt + velocityChange;
				velocity += Physics.gravity * dt;
				velocity *= 1 / (1 + drag * dt);
				Vector3 p = transform.position + velocity * dt;
				if (p.y <= 0)
				{
					p.y = 0;
					if (velocity.y < 0) velocity.y = 0;
				}
				transform.position = p;
				if (angularVelocity.sqrMagnitude > 0)
					transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
			}
			acceleration = velocityChange = Vector3.zero;
		}
	}

	/// <summary>A local box (center, size) on its object's transform.</summary>
	public class Collider : Component
	{
		public Vector3 center, size = Vector3.one;
		public bool isTrigger, enabled = true;
	}

	public class WheelCollider : Component { }

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform => collider.transform;
	}

	public struct LayerMask
	{
		static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player" };
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
		public static int NameToLayer(string name) => name == "" ? -1 : Array.IndexOf(Names, name);
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		internal static void Reset() => gravity = new Vector3(0, -9.81f, 0);

		/// <summary>One physics step: every non-kinematic body on an active object is moved.</summary>
		internal static void Simulate(float dt)
		{
			foreach (var go in Host.Objects)
				if (go.activeInHierarchy && go.GetComponent<Rigidbody>() is Rigidbody body) body.Step(dt);
		}

		/// <summary>Nearest enabled collider box on an active object whose layer is in the mask; the ray
		/// does not hit a box it starts inside.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask,
			QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = default;
			float best = maxDistance;
			direction = direction.normalized;
			foreach (var go in Host.Objects)
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (var c in go.GetComponents<Collider>())
				{
					if (!c.enabled || (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)) continue;
					// Local ray whose parameter is still the world distance.
					Matrix4x4 m = c.transform.worldToLocalMatrix;
					Vector3 o = m.MultiplyPoint3x4(origin), d = m.MultiplyVector(direction);
					Vector3 min = c.center - c.size / 2, max = c.center + c.size / 2;
					float near = float.NegativeInfinity, far = float.PositiveInfinity;
					for (int i = 0; i < 3 && near <= far; i++)
					{
						if (d[i] == 0)
						{
							if (o[i] < min[i] || o[i] > max[i]) far = float.NegativeInfinity;
							continue;
						}
						float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
						near = Mathf.Max(near, Mathf.Min(t1, t2));
						far = Mathf.Min(far, Mathf.Max(t1, t2));
					}
					if (near < 0 || near > far || near > best) continue;
					best = near;
					hitInfo.collider = c;
					hitInfo.distance = near;
					hitInfo.point = origin + direction * near;
				}
			}
			return hitInfo.collider != null;
		}
	}
}
