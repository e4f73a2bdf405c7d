/*
 * Component that only holds a public float delay set in the Inspector.
 */
using UnityEngine;




public class MenuPanelOptions : MonoBehaviour {

	public float delay;

}
