/*
 * Hit surface that fires OnArrowHit on any collision and, when fadeOutArrow is set, fades the
 * colliding arrow; Arrow reads its gameOver, score and emitter fields.
 */
using UnityEngine;
using UnityEngine.Events;

public class Target : MonoBehaviour {

	public bool gameOver;
	public int score = 1;
	public bool stopArrow = true;
	public bool fadeOutArrow;
	public ParticleSystem emitter;
	public UnityEvent OnArrowHit;

	// Use this for initialization
	void Start () {
	}

	void OnCollisionEnter(Collision other) {
		OnArrowHit.Invoke();

		if (fadeOutArrow) {
			Arrow arrow = other.transform.GetComponent<Arrow>();
			arrow.FadeOut();
		}
	}
}
