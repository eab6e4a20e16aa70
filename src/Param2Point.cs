/*
 * Computes the horizontal distance, vertical offset and relative heading from one point to
 * another, given the first point's yaw.
 */
using UnityEngine;

public class Param2Point {
	public float angleXZ;
	public float angleXY;
	public float distanceXZ;
	public float distanceY;

	private Vector3 vDiff;
	
	public Param2Point(){
		vDiff = new Vector3(0, 0, 0);
	}

	/// <summary>
	/// angleXZ is measured from +z turning toward +x, then made relative to initAngle and wrapped
	/// into -180..180. For example, an offset of (1,0,1) with yaw 0 gives 45, and with yaw 90 gives
	/// -45.
	/// </summary>
	public void calculParam(Vector3 p1, Vector3 p2, float initAngle){
		vDiff.x = p2.x - p1.x;
		vDiff.y = p2.y - p1.y;
		vDiff.z = p2.z - p1.z;

		distanceXZ = Mathf.Sqrt(vDiff.x * vDiff.x + vDiff.z * vDiff.z); // distance XZ base Goal
		distanceY = vDiff.y;

        if (distanceXZ == 0)
        {
            angleXZ = 0;
            angleXY = 0;
        }
        else
        {
            if (vDiff.x == 0)
            {
                if (vDiff.z <= 0) angleXZ = 180;
                else angleXZ = 0;
            }
            else
            {
                angleXZ = Mathf.Acos(vDiff.z / distanceXZ) * Mathf.Rad2Deg;//角度を求める
            }
            if (vDiff.x < 0)
            {
                angleXZ = 360 - angleXZ;
            }
            angleXZ = angleXZ - (initAngle);
            if (angleXZ > 180) angleXZ -= 360;
            if (angleXZ < -180) angleXZ += 360;

            // Positive when the target is lower than p1.
            angleXY = -Mathf.Atan(distanceY / distanceXZ) * Mathf.Rad2Deg;
        }
    }

	public float maxDistance(){
		return Mathf.Max(distanceXZ, Mathf.Abs(distanceY));
	}
}
