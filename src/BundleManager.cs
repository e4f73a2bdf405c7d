/*
 * Keeps a persisted list of the bundle versions this install has run, stored as a string list
 * under one key through ObscuredPlayerPrefs. On Awake, which also runs in the editor because of
 * ExecuteInEditMode, the current bundleVersion is added if new, then every recorded version is
 * logged, the current one included.
 */
using UnityEngine;


using System.Collections.Generic;



[ExecuteInEditMode]

public class BundleManager : Manager<BundleManager> {

	public string bundleName;
	public string bundleVersion;
	public string bundleIdentifier;

	// Use this for initialization
	void Awake () {
		
		SetInstalledVersion(bundleVersion);

		foreach(string ver in InstalledVersions()){
			Debug.Log ("Found previous installed version: " + ver);
		}
	}

	/// <summary>
	/// Compares part by part from major down: 2.0.0 against 1.5.0 matches no smaller-part test and
	/// returns true, while 1.2.3 against 1.3.0 returns false at the minor test.
	/// </summary>
	bool GreaterThan(string version1, string version2){

		int[] ver1 = SplitVersion(version1);
		int[] ver2 = SplitVersion(version2);
		
		if (ver1[0] < ver2[0])
		{
			//v1 is smaller
			return false;
		}
		if (ver1[0] <= ver2[0] && ver1[1] < ver2[1])
		{
			//v1 is smaller
			return false;
		}
		if (ver1[0] <= ver2[0] && ver1[1] <= ver2[1] && ver1[2] < ver2[2])
		{
			//v1 is smaller
			return false;
		}
		
		//v1 is greater
		return true;

	}

	/// <summary>
	/// Needs at least three dot-separated integers; int.Parse throws on fewer parts or non-numeric
	/// text.
	/// </summary>
	int[] SplitVersion(string version){
		char[] splitter = new[] { '.' };
		var verSplit = version.Split(splitter);
		var ver1 = int.Parse(verSplit[0]);
		var ver2 = int.Parse(verSplit[1]);
		var ver3 = int.Parse(verSplit[2]);
		return new int[]{ver1,ver2,ver3};
	}
	

	private List<string> InstalledVersions(){
			
		var stringList = ObscuredPlayerPrefs.GetStringList("BundleManager.InstalledVersions",string.Empty);
		return stringList;

	}

	private void SetInstalledVersion(string installedVersion){

		string key = "BundleManager.InstalledVersions";

		if (installedVersion != null){
			var stringList = InstalledVersions();
			// Versions already in the list are not added again, so each is stored once in
			// first-seen order.
			if (!stringList.Contains(installedVersion)){
				stringList.Add(installedVersion);

				print (installedVersion);

				ObscuredPlayerPrefs.SetStringList(key,stringList);
			}
		}
			
	}

}
