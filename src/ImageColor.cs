using UnityEngine;




public class ImageColor : MonoBehaviour
{



	public GameObject target;



	private UnityEngine.UI.Image image;



	// Use this for initialization

	void Start ()

	{

		// Needs an Image on this same object.
		image = GetComponent<UnityEngine.UI.Image>();



	}



	// Update is called once per frame

	void Update ()

	{
		if (target == null) {
			return;
		}


		var cam = target.GetComponent<Camera>();



		// Leaves the colour unchanged when the target has no Camera.
		if (cam && image.color != cam.backgroundColor)

		{

			image.color = cam.backgroundColor;

		}


	}

}
