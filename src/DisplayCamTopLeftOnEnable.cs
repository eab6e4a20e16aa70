/*
 * Fetches the UILabel on the same object once in Awake; OnEnable does nothing.
 */
using UnityEngine;

public class DisplayCamTopLeftOnEnable : MonoBehaviour 
{
	private UILabel SelfLabel;

	// Use this for initialization
	void Awake () 
	{
		SelfLabel = GetComponent<UILabel>();
	}
	
	void OnEnable()
	{

	}
}
