/*
 * Downloads key-value configuration from a web app that serves a spreadsheet, stores each pair in
 * ObscuredPrefs, and offers typed static getters over the stored values. Load starts the _Load
 * coroutine unless one is running; it picks the Apple or Android endpoint, waits up to
 * maxWaitTime, checks for errors, parses a JSON array and passes it to OnLoadSucceeded or
 * OnLoadFailed, both of which clear the loading flag. Loads run on Start and, if enabled, on each
 * resume from pause.
 */
using UnityEngine;

using System.Collections;

using LitJson;

using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine.Events;

using Firebase.Analytics;



[System.Serializable]

public class RemoteApp
{
	public string url = "https://script.google.com/macros/s/YOUR_SCRIPT_ID/exec";
	public string sheetKey = "YOUR_SHEET_KEY";
	public string sheetName = "Config";

	public RemoteApp()
	{
		//Default constructor
	}

	public string GetUrl()
	{
		// With sheetKey "abc" and sheetName "Config" this appends
		// "?ssid=abc&sheet=Config&action=GetData" to url.
		var url = this.url + "?ssid=" + sheetKey + "&sheet=" + sheetName + "&action=GetData";
		return url;
	}
}



public class RemoteConfig : MonoBehaviour
{
	/// <summary>
	/// Raised after every successful load, after the instance's OnLoaded UnityEvent.
	/// </summary>
	public static event OnLoadedHandler onLoaded;
	public delegate void OnLoadedHandler ();

	public RemoteApp appleApp;
	public RemoteApp androidApp;

	public bool debugMode;
	private bool loading;

	public float maxWaitTime = 10f;
	public bool loadOnApplicationPause;
	public bool loadOnStart = true;
	public UnityEvent OnLoaded;

	private string currentStatus;

	//---------------------------UNITY Methods------------------------ -------

	public virtual void Start(){
		loading = false;
		currentStatus = "Offline";
		if (loadOnStart)Load();
	}

	void OnApplicationPause(bool state){
		if (!state && loadOnApplicationPause)
			Load();
	}

	//------------------------ COROUTINE ---------------------------------

	public string GetUrl()
	{
		// Only the iPhone player uses appleApp; every other platform, the editor included, uses
		// androidApp.
		return Application.platform == RuntimePlatform.IPhonePlayer ? appleApp.GetUrl() : androidApp.GetUrl();
	}

	public void Load()
	{
		// The flag stops overlapping requests; it is cleared only in OnLoadSucceeded or
		// OnLoadFailed.
		if (loading) return;
		loading = true;
		StartCoroutine (_Load());
	}

	private IEnumerator _Load()
	{
		var url = GetUrl();
		if (debugMode) Debug.Log("Connecting to webapp url: " + url);

		using WWW www = new WWW(url);

		currentStatus = "Stablishing Connection... ";

		float elapsedTime = 0.0f;
        while(!www.isDone)
         {
            // The timeout adds up Time.deltaTime, so it follows scaled frame time, not wall-clock
            // time.
            elapsedTime += Time.deltaTime;

            if (elapsedTime >= maxWaitTime){
				OnLoadFailed("Max wait time reached, connection aborted.");
                  yield break;
            }
            yield return null;
         }

		if (!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			OnLoadFailed("Connection error after" + elapsedTime + "seconds: " + www.error);
			yield break;
		}

		var response = www.text;
		
		if (debugMode)Debug.Log("Load Time: " + elapsedTime);
		if (debugMode)Debug.Log("Response: " + response);

		currentStatus = "Connection stablished, parsing data...";

		// The server reports bad credentials as this exact quoted JSON string, not as an HTTP
		// error.
		if (response == "\"Incorrect Password.\"")
		{
			OnLoadFailed("Connection error: Incorrect Password.");
			yield break;
		}

		JsonData[] table = null;

		try
		{
			// The response must be a top-level JSON array of row objects; anything else lands in
			// the catch.
			table = JsonMapper.ToObject<JsonData[]>(response);
		}
		catch
		{
			OnLoadFailed("Data error: could not parse retrieved data as json.");
			yield break;
		}

		OnLoadSucceeded(table);
    }


	public virtual void OnLoadSucceeded(JsonData[] table)
	{
		// Prefs are written before the callbacks run, so listeners read the new values.
		UpdatePrefs(table);

		loading = false;

		OnLoaded.Invoke ();

		if(onLoaded != null)
		{
			onLoaded ();
		}
	}

	public virtual void OnLoadFailed(string e){
		currentStatus = e;
		Debug.LogError(e);
		loading = false;
	}


	//------------------------ PUBLIC GET ---------------------------------

	public void UpdatePrefs(JsonData[] table)
	{
		for (int i=0; i < table.Length; i++){
			// Rows missing key or value, or with either empty, are skipped; a later row with the
			// same key overwrites an earlier one.
			if (table[i].Keys.Contains("key") && table[i].Keys.Contains("value")){
				var key = table[i]["key"].ToString();
				var value = table[i]["value"].ToString();
				if (key != string.Empty && value != string.Empty){
					if (debugMode)Debug.Log("Setting Variable: " + key + " " + value);
					ObscuredPrefs.SetString(key, value);
				}
			}

		}
			
	}

	public static string GetString(string key, string defaultValue)
	{
		return ObscuredPrefs.GetString(key, defaultValue);
	}

	public static int GetInt(string key, int defaultValue)
	{
		// Stored text that won't parse falls back to the default: "12" gives 12, "abc" gives
		// defaultValue.
		var s = GetString(key, defaultValue.ToString());
		int value;
		var b = int.TryParse(s, out value);
		return b ? value : defaultValue;
	}

	public static float GetFloat(string key, float defaultValue)
	{
		var s = GetString(key, defaultValue.ToString());
		float value;
		// float.TryParse here uses the current culture's number format.
		var b = float.TryParse(s, out value);
		return b ? value : defaultValue;
	}

	public static bool GetBool(string key, bool defaultValue)
	{
		var s = GetString(key, defaultValue.ToString());
		// True for "true" in any letter case or for "1"; any other text is false. A missing key
		// with default true yields "True", which lowercases to "true".
		return s.ToLower() == "true" || s == "1";
	}


}
