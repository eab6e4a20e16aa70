/*
 * Keeps the object turned toward a point five units above LookAtTransform. It faces that point as
 * soon as it is enabled and again every frame.
 */
using UnityEngine;

public class CCTVHandler : MonoBehaviour {

	public Transform LookAtTransform;

	void OnEnable () 
	{
		Quaternion RotToLook = Quaternion.LookRotation((LookAtTransform.position + (Vector3.up * 5) ) - transform.position);
		transform.rotation = RotToLook;
	}
	
	// Update is called once per frame
	void Update ()
	{
		Quaternion RotToLook = Quaternion.LookRotation( (LookAtTransform.position + ( Vector3.up * 5) ) - transform.position);
		transform.rotation = RotToLook;
	}
}
