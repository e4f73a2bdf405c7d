/*
 * Logs the inspector-set event to Google Analytics when the button receives OnClick, provided
 * category and action are not null.
 */
using UnityEngine;

public class UIButtonLogEvent : MonoBehaviour
{
	public string category;
	public string action;
	public string label;
	public int value;

	void OnClick()
	{
		if(category != null && action != null)
		{
			Manager<GoogleAnalytics>.instance.LogEvent(category, action, label, value); // log click		
		}
	}
}
