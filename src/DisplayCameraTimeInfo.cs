using UnityEngine;

public class DisplayCameraTimeInfo : MonoBehaviour 
{

	private UILabel SelfLabel;

	// Use this for initialization
	void Awake () 
	{
		SelfLabel = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		System.DateTime DTValue = System.DateTime.Now;
		SelfLabel.text = DTValue.ToString("dd/MM/yyyy") + "\n" + DTValue.ToString("T");
	}
}
