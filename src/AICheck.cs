/*
 * Marks one waypoint in a chain that AI cars follow through NextCheck, and gives out a random goal
 * point next to it.
 */
using UnityEngine;

public class AICheck : MonoBehaviour
{
	public AICheck NextCheck;
	private Transform transform;
	// 多角形の中心にあるCheckを取得

	public Vector3 GetGoal(float DistOK)
	{
		// The goal is offset 0 to DistOK units toward negative x and toward negative z. Before
		// Awake caches the Transform, this returns the origin.
		if (transform != null)
		{
			Vector3 p = transform.position;
			// 中心オブジェクトから、設定されたDistOKの角に飛ばす
			p.x -= Random.Range(0, DistOK);
			p.z -= Random.Range(0, DistOK);
			

			return p;
		}

		return Vector3.zero;
	}

	void Awake()
	{
		transform = GetComponent<Transform>();
	}
}
