using UnityEngine;




public class DontDestroyOnLoad : MonoBehaviour {


	// Use this for initialization
	void Awake () {



		// Keeps this GameObject alive when a new scene loads.
		DontDestroyOnLoad(gameObject);

	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
