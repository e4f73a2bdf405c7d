/*
 * Sends screen views and events to the Google Analytics collect endpoint as HTTP GET requests
 * built from query strings. Start chooses the tracking id by platform, reads bundle details from
 * BundleManager, and records the screen size and a client id kept in PlayerPrefs. It then logs the
 * first screen. Start must run before other logging calls so these fields are filled. Every
 * LogEvent overload ends in the four-argument one, and each request runs in a coroutine that only
 * logs the result.
 */
using UnityEngine;
using System.Collections;
using System;


[ExecuteInEditMode]
public class GoogleAnalytics : Manager<GoogleAnalytics> 
{
	public string trackingIdIOS;
	public string trackingIdAndroid;
	private string clientID;
	private string screenRes;
	private string trackingID;
	private string bundleName;
	private string bundleVersion;
	private string bundleIdentifier;

	void Start()
	{
		// Every platform other than iPhone, the editor included, uses the Android tracking id.
		trackingID = Application.platform == RuntimePlatform.IPhonePlayer ? trackingIdIOS : trackingIdAndroid;
		bundleName = Manager<BundleManager>.instance.bundleName;
		bundleVersion = Manager<BundleManager>.instance.bundleVersion;
		bundleIdentifier = Manager<BundleManager>.instance.bundleIdentifier;
		screenRes = Screen.width + "x" + Screen.height;
		clientID = GetUniqueID();
		// log first screen here
		Manager<GoogleAnalytics>.instance.LogScreen("Start Menu");
	}

	/// <summary>
	/// Generates a new Unique User Id used for tracking
	/// </summary>
	public static string NewUniqueID()
	{
		System.Random random = new System.Random();		
		DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);		
		double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds; 					
		// The id joins the system language, the platform, whole seconds since epochStart,
		// Time.time in millionths, and a random number below 1000000000, with the last three
		// written in uppercase hex.
		string uuid = Application.systemLanguage + "-" + Application.platform + "-" +						
			string.Format ("{0:X}", Convert.ToInt32 (timestamp)) + "-" + 					
				string.Format ("{0:X}", Convert.ToInt32 (Time.time * 1000000)) + "-" + 					
				string.Format ("{0:X}", random.Next (1000000000));			
		Debug.Log ("Generated Unique ID: " + uuid);
		return uuid;
	}

	/// <summary>
	/// Returns a Unique User Id
	/// </summary>
	public static string GetUniqueID()
	{
		string key = "UniqueID";
		string uuid = string.Empty;
		// The id is generated once and then read back from PlayerPrefs, so the client id stays the
		// same across sessions while the key exists.
		if(PlayerPrefs.HasKey(key))
		{
			uuid = PlayerPrefs.GetString(key);
		}
		else
		{
			uuid = NewUniqueID();
			PlayerPrefs.SetString(key,uuid);
			PlayerPrefs.Save();
		}
		print("Unique ID: " + uuid);
		return uuid;
	}

	void OnApplicationQuit()
	{
		PlayerPrefs.Save();
	}

	public void LogScreen(string title)
	{
		// A disabled component sends nothing.
		if(enabled == false)
			return;

		if(Debug.isDebugBuild)
			Debug.Log("Google Analytics: Log Screen: " + title);

		// The title and client id are URL-escaped; screenRes, the tracking id, the bundle
		// identifier and the version go in unescaped.
		title = WWW.EscapeURL(title);
		string url = "http://www.google-analytics.com/collect?v=1&ul=en-us&t=appview&sr=" + screenRes + "&an=" + WWW.EscapeURL(bundleName) + "&a=448166238&tid=" + trackingID + "&aid=" + bundleIdentifier + "&cid=" + WWW.EscapeURL(clientID) + "&_u=.sB&av=" + bundleVersion + "&_v=ma1b3&cd=" + title + "&qt=2500&z=185";
		StartCoroutine(Process( new WWW(url) ) );
	}
	
	public void LogEvent(string category)
	{
		LogEvent(category,string.Empty);
	}
	
	public void LogEvent(string category, string action)
	{
		LogEvent(category, action, string.Empty);
	}
	
	public void LogEvent(string category, string action, string label)
	{
		LogEvent(category, action, label, 0);
	}
	
	public void LogEvent(string category, string action, string label, int value)
	{
		if(enabled == false)
			return;

		// An empty tracking id, such as an unfilled inspector field for this platform, drops the
		// event without a log.
		if(trackingID == string.Empty)
			return;
		
		label = WWW.EscapeURL(label);
		action = WWW.EscapeURL(action);
		category = WWW.EscapeURL(category);
		// The shorter overloads supply empty strings and 0, so a one-argument call sends ev=0 with
		// an empty action and label.
		string stringValue = WWW.EscapeURL(value.ToString());
		
		string url = "http://www.google-analytics.com/collect?v=1&ul=en-us&t=event&sr=" + screenRes + "&an=" + WWW.EscapeURL(bundleName) + "&a=448166238&tid=" + trackingID + "&aid=" + bundleIdentifier + "&cid=" + WWW.EscapeURL(clientID) + "&_u=.sB&av=" + bundleVersion + "&_v=ma1b3&ec=" + category + "&el=" + label + "&ev=" + stringValue + "&ea=" + action + "&qt=2500&z=185";

		StartCoroutine(Process(new WWW(url)));
	}

	IEnumerator Process(WWW www)
	{
		// Waits for the request to finish before checking the result.
		yield return www;
		
		if (www.error == null)
		{
			if(www.responseHeaders.ContainsKey("STATUS"))
			{		
				// Only this exact status line counts as success. Any other status, a missing
				// STATUS header or a transport error is logged as a warning.
				if(www.responseHeaders["STATUS"] == "HTTP/1.1 200 OK")
				{
					if(Debug.isDebugBuild)
					{
						Debug.Log("Google Analytics: Success");
					}
				}
				else
				{
					Debug.LogWarning(www.responseHeaders["STATUS"]);
				}
			}
			else
			{
				Debug.LogWarning("Google Analytics: Failed");
			}
		}
		else
		{
			Debug.LogWarning(www.error.ToString());
		}
		
		// Every branch reaches this line, so the request is disposed of in each case.
		www.Dispose();
	}
}
