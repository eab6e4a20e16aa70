/*
 * Turns a target position into throttle and steering for the vehicle controller, using Param2Point
 * for the distance and the angle relative to the car's yaw.
 */
using UnityEngine;
using EVP;


public class AIMoveToPoint : MonoBehaviour
{
	public Param2Point myParam2Point;
	public VehicleController m_CarControl;


	private Transform aiTransform;
	public float FORCE_BREAK = 0.5f;

	void Start()
	{
		m_CarControl = GetComponent(typeof(VehicleController)) as VehicleController;
		myParam2Point = new Param2Point();

		aiTransform = this.transform;
	}

	/// <summary>
	/// Throttle is set to full only beyond 3 units; closer than that, it keeps its last value.
	/// Steering is the relative angle divided by 45 and clamped, so 22.5 degrees gives 0.5 and 45
	/// or more gives full lock.
	/// </summary>
	public float Go(Vector3 vGoal)
	{
		myParam2Point.calculParam(aiTransform.position, vGoal, aiTransform.eulerAngles.y);
		float FORCE_ACCEL = 1;
		if (myParam2Point.distanceXZ > 3)
		{

			m_CarControl.throttleInput = FORCE_ACCEL;
		}

		float aceDelta = Mathf.Clamp(myParam2Point.angleXZ / 45, -1.0f, 1.0f);
		m_CarControl.steerInput = aceDelta;


		return myParam2Point.distanceXZ;
	}
	public void Go(Transform Ball)
	{
		myParam2Point.calculParam(aiTransform.position, Ball.position, aiTransform.eulerAngles.y);
		float FORCE_ACCEL = 1;

		// This clears any brake left on by Stop.
		m_CarControl.brakeInput = 0;
		m_CarControl.throttleInput = FORCE_ACCEL;

		float aceDelta = Mathf.Clamp(myParam2Point.angleXZ / 45, -1.0f, 1.0f);
		m_CarControl.steerInput = aceDelta;
	}
	public void Stop()
	{
		m_CarControl.throttleInput = 0;
		m_CarControl.brakeInput = 0.6f;
	}


}
