/*
 * Generic singleton base: instance is found in the scene on first use; in Awake a duplicate
 * destroys its GameObject, and the kept one gets an optional Init message.
 */
using UnityEngine;




public class Manager<T> : MonoBehaviour where T : Component {





	private static T _instance;



	public static T instance {

		get {if (!_instance) _instance = FindObjectOfType<T>(); return _instance;}

		set {_instance = value;}

	}



	public virtual void Awake(){

		if (instance != this as T) {

			Destroy(this.gameObject);

			return;

		}

		SendMessage("Init", null, SendMessageOptions.DontRequireReceiver);


	}



}
