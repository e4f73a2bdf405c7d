/*
 * Handles drag-to-shoot: a touch start spawns an arrow parented to the bow, and drag updates
 * rotate the bow, pull the arrow and string back by the drag distance and draw a guide line.
 * Release launches or fades the arrow. Update redraws the three-point string from
 * bowStringPosition every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bow : MonoBehaviour {
	
	public GameObject bowString;

	public LineRenderer helper;
	 
	public GameObject arrowPrefab;

	private float length;

	/// <summary>
	/// Resting middle point of the string; Start adds the two fixed end points around it.
	/// </summary>
	private Vector3 bowStringDefaultPosition = new Vector3(-0.44f,-0.06f,0f);
	private Vector3 bowStringPosition;
	private List<Vector3> bowStringPositions;
	private GameObject arrow;

	// Use this for initialization
	void Start () {
		bowStringPositions = new List<Vector3>();
		bowStringPositions.Add(new Vector3(-0.44f,1.43f,0f));
		bowStringPositions.Add(bowStringDefaultPosition);
		bowStringPositions.Add(new Vector3(-0.43f,-1.32f,0f));

		bowStringPosition = bowStringDefaultPosition;
	}
	
	// Update is called once per frame
	void Update () {
		updatedBowString();
	}

	public void TouchStarted(Hovel.Touch touch) {
		length = 0;
		createArrow();
		helper.enabled = true;
	}

	public void TouchUpdated(Hovel.Touch touch) {
		length = touch.distance;
		transform.eulerAngles = touch.eulerAngles;
		updateArrow();

		// The string midpoint moves left by the pull, so a length of 0.5 gives x = -0.94.
		bowStringPosition = new Vector3(-(0.44f+length),-0.06f,0f);

		DrawHelper(touch);
	}

	public void TouchEnded(Hovel.Touch touch) {
		releaseBowString();
		shootArrow();
		helper.enabled = false;
	}

  	public void DrawHelper(Hovel.Touch touch) {
	    helper.SetPosition(0, touch.startPosition);
	    helper.SetPosition(1, touch.position);
	}

	public void releaseBowString() {
		bowStringPosition = bowStringDefaultPosition;
	}

	public void updatedBowString() {
		LineRenderer bowStringRenderer = bowString.GetComponent<LineRenderer>();
		bowStringRenderer.SetPosition(0, bowStringPositions[0]);
		bowStringRenderer.SetPosition(1, bowStringPosition);
		bowStringRenderer.SetPosition(2, bowStringPositions[2]);
	}

	public void createArrow() {
		arrow = Instantiate(arrowPrefab, Vector3.zero, Quaternion.identity);
		arrow.name = "arrow";
		// Set before parenting, so this is a world position equal to the bow's.
		arrow.transform.localPosition = transform.position + new Vector3(0f,0f,0f);
		arrow.transform.localRotation = transform.localRotation;
		arrow.transform.parent = transform;
		arrow.GetComponent<Arrow>().SetBow(gameObject);
	}

	public void updateArrow() {
		Vector3 position = arrow.transform.localPosition;
		// The arrow rests at local x 1.30 and slides back with the pull, so 0.5 gives 0.80.
		position.x = 1.30f - length;
		arrow.transform.localPosition = position;
	}

	public void shootArrow() {
		// Pulls of 0.25 or less fade the arrow instead; otherwise launch speed is 20 times length,
		// so 0.5 gives 10.
		if (length > 0.25f) {
			arrow.transform.parent = null;
			float force = 20f * length;
			arrow.GetComponent<Arrow>().Shoot(force);
		} else {
			arrow.GetComponent<Arrow>().FadeOut();
		}
	}
}
