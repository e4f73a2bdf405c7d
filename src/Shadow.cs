/*
 * Pins the object to a fixed world y every frame, in edit mode too, while x stays free; assigning
 * a Vector2 also sets z to 0.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Shadow : MonoBehaviour {

	public float y;

	// Use this for initialization
	void Start () {
	}
	
	void Update () {
		transform.position = new Vector2(transform.position.x, y);
	}
}
