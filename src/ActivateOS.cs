/*
 * When enabled, shows target if the selected operating system is Android and hides it if Apple.
 */
using UnityEngine;




public class ActivateOS : MonoBehaviour {


	public enum OperatingSystem{Apple,Android}

	public GameObject target;

	public OperatingSystem operatingSystem = OperatingSystem.Android;

	private void OnEnable(){
		if (operatingSystem == OperatingSystem.Android)
			target.SetActive(true);
		else
			target.SetActive(false);
	}


}
