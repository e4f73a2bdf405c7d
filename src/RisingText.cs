/*
 * Floating number on a TextMesh that rises at a set speed, fades its material alpha linearly and
 * destroys itself once fully transparent, while copying the main camera's rotation so it faces the
 * view.
 */
using UnityEngine;

[RequireComponent (typeof(TextMesh))]
public class RisingText : MonoBehaviour {
    public Color color = Color.white;
   
    Vector3 crds_delta = new Vector3(0, 1, 0);
	float alpha;
	float life_loss = .5f;
    Camera cam;
   
    public void setup(int points, float duration, float rise_speed) {
        GetComponent<TextMesh>().text = points.ToString();	
        // The fade rate is the reciprocal of duration, so a duration of 2 loses 0.5 alpha per
        // second and disappears after 2 s.
        life_loss = 1f / duration;
        crds_delta = new Vector3(0, rise_speed, 0);
    }
   
    // Use this for initialization
	void Start () {
		alpha = 1f;
        cam = GameObject.Find("MainCamera").GetComponent<Camera>();
	}
    
    // Update is called once per frame
	void Update () {
        transform.Translate(crds_delta * Time.deltaTime);
		alpha -= Time.deltaTime * life_loss;
        GetComponent<Renderer>().material.color = new Color(color.r, color.g, color.b, alpha);
		if (alpha <= 0) {
			Destroy(gameObject);	
        }
        transform.LookAt(cam.transform.position);
		transform.rotation = cam.transform.rotation;
	}
}
