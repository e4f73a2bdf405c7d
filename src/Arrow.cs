/*
 * Drives a fired arrow: Shoot turns on physics and launches it along its facing, and Update keeps
 * it pointed along its velocity. Contact with a Target raises static events that GameManager
 * listens to. The collision path first pins the arrow to what it struck, and a Target flagged
 * gameOver also fades the arrow and raises onTargetMissed.
 */
using UnityEngine;
using System.Collections;

public class Arrow : MonoBehaviour {

	public static event OnMissedHandler onTargetMissed;
	public static event OnTargetHitHandler onTargetHit;
	public static event OnAppleHitHandler onAppleHit;

	public delegate void OnMissedHandler(Arrow arrow);
	public delegate void OnTargetHitHandler(Arrow arrow, Target target);
	public delegate void OnAppleHitHandler(Arrow arrow, Apple apple);
	
	public GameObject arrowHead;
	public GameObject bow;
	public SpriteRenderer spriteRenderer;
	public SpriteRenderer spriteRendererArrowHead;

	private bool collisionOccurred;

	public void Shoot(float force) {
		GetComponent<Rigidbody>().isKinematic = false;

		// Rotating local +x by the arrow's rotation gives the launch direction; VelocityChange
		// sets speed regardless of mass, so force 10 at a z rotation of 30° gives about (8.66, 5,
		// 0).
		GetComponent<Rigidbody>().AddForce(Quaternion.Euler(transform.rotation.eulerAngles) * new Vector3(force, 0f, 0f), ForceMode.VelocityChange);
	}
	
	// Update is called once per frame
	void Update () {
		if (transform.GetComponent<Rigidbody>() != null && GetComponent<Rigidbody>().velocity != Vector3.zero) {
			Vector3 velocity = GetComponent<Rigidbody>().velocity;
			// The XY heading becomes the z rotation and the XZ heading the negated y rotation, so
			// the sprite follows its arc; this is skipped at zero velocity so a stopped arrow
			// keeps its angle.
			float angleZ = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
			float angleY = Mathf.Atan2(velocity.z, velocity.x) * Mathf.Rad2Deg;
			transform.eulerAngles = new Vector3(0f, -angleY, angleZ);
		}
	}

	public void FadeOut() {
		FadeOut(0f);
	}

	/// <summary>
	/// Tweens only alpha to 0 over 1 s after the delay, copying each step to both renderers, then
	/// destroys the arrow; iTween calls the named methods by message, so their names must match.
	/// </summary>
	public void FadeOut(float delay) {
		Color to = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0f);
		Hashtable args = new Hashtable();
		args.Add("from", spriteRenderer.color);
		args.Add("to", to);
		args.Add("time", 1);
		args.Add("onupdate", "OnColorUpdated");
		args.Add("onComplete", "OnFadeOutComplete");
		args.Add("delay", delay);
		iTween.ValueTo(gameObject, args);
	}

	void OnFadeOutComplete() {
		Destroy(gameObject);
	}

	void OnColorUpdated(Color color) {
		spriteRenderer.color = color;
		spriteRendererArrowHead.color = color;
	}

	void OnTriggerEnter(Collider other){
		print(other.gameObject.name);
		print(gameObject.name);
		Target target = other.transform.GetComponent<Target>();
		if (target != null) {

			// Particles play only when at least one listener is subscribed to onTargetHit.
			if (onTargetHit != null) {
				onTargetHit(this, target);
				if (target.emitter != null) {
					target.emitter.Play();
				}
			}

			if (target.gameOver == true) {
				FadeOut(0.2f);
				if (onTargetMissed != null) {
					onTargetMissed(this);
				}
			}
		}
	}

	void OnCollisionEnter(Collision other){
		if (other.transform.tag == "Target") {
			// A kinematic body marks an arrow that has already stuck, so only the first collision
			// is handled.
			if (!transform.GetComponent<Rigidbody>().isKinematic) {

				Target target = other.transform.GetComponent<Target>();
				// Stopping, freezing and disabling the collider ends further physics; parenting
				// below makes the arrow follow the target when it moves.
				transform.GetComponent<Rigidbody>().isKinematic = true;
				transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
				transform.GetComponent<BoxCollider>().enabled = false;
				transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX|
						RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ |
						RigidbodyConstraints.FreezeRotationX |
						RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
				arrowHead.SetActive(false);

				float height = other.contacts[0].point.y;
				height -= other.transform.position.y;

				transform.parent = other.transform;

				if (target != null) {

					if (onTargetHit != null) {
						onTargetHit(this, target);
						if (target.emitter != null) {
							target.emitter.Play();
						}
					}

					if (target.gameOver == true) {
						FadeOut(0.2f);
						if (onTargetMissed != null) {
							onTargetMissed(this);
						}
					}
				}
			}
		}
	}

	public void SetBow(GameObject _bow) {
		bow = _bow;
	}
}
