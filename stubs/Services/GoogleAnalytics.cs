// Stand-in for the Google Analytics plugin: no service; each event is logged.
using UnityEngine;

public class GoogleAnalytics
{
	static GoogleAnalytics instance;
	public static GoogleAnalytics Instance => instance ??= new GoogleAnalytics();

	public void LogEvent(string category, string action, string label, long value) =>
		Debug.Log("GoogleAnalytics " + category + " / " + action + " / " + label + " / " + value);
}
