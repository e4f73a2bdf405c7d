using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;

/// <summary>
/// Typed values and lists kept as strings through ObscuredPrefs; a list is stored as a JSON array.
/// </summary>
public static class ObscuredPlayerPrefs {

	public static bool GetBool(string key, bool defaultValue){
		return GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	public static void SetBool(string key, bool value){
		SetInt(key, value ? 1 : 0);
	}

	public static int GetInt(string key, int defaultValue){
		return int.Parse(ObscuredPrefs.GetString(key, defaultValue.ToString()));
	}

	public static void SetInt(string key, int value){
		ObscuredPrefs.SetString(key, value.ToString());
	}

	/// <summary>
	/// When the key is absent, the list holds defaultSize copies of defaultValue.
	/// </summary>
	public static List<string> GetStringList(string key, string defaultValue, int defaultSize = 0){
		string json = ObscuredPrefs.GetString(key, null);
		return json == null ? Enumerable.Repeat(defaultValue, defaultSize).ToList() : JsonMapper.ToObject<List<string>>(json);
	}

	public static void SetStringList(string key, List<string> value){
		ObscuredPrefs.SetString(key, JsonMapper.ToJson(value));
	}

	public static List<int> GetIntList(string key){
		string json = ObscuredPrefs.GetString(key, null);
		return json == null ? new List<int>() : JsonMapper.ToObject<List<int>>(json);
	}

	public static void SetIntList(string key, List<int> value){
		ObscuredPrefs.SetString(key, JsonMapper.ToJson(value));
	}

	public static void Save(){
		PlayerPrefs.Save();
	}
}
