/*
 * Caches the UILabel on the same object in Awake; OnEnable is empty.
 */
using UnityEngine;

public class DisplayTaskOnEnable : MonoBehaviour 
{

	private UILabel SelfLabel;

	// Use this for initialization
	void Awake () 
	{
		SelfLabel = GetComponent<UILabel>();
	}
	
	void OnEnable () 
	{
		
	}
}
