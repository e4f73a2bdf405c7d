/*
 * Runs rounds of the archery game by listening to Arrow's static hit and miss events. Hits are
 * scored through Level.current, spawn feedback text and apples, move the target to a random spot
 * and tint the camera background by total score. Play recreates the target and fades out the
 * previous round's apples. A hit on a gameOver target with a positive score resets the tint and,
 * when resetOnMissed is set, restarts the round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameManager : MonoBehaviour {

	public int score;
	public GameObject applePrefab;
	public GameObject targetPrefab;
	public GameObject pointsPrefab;
	public List<Color> colors;
	public new Camera camera;

	GameObject target;
	List<Apple> apples = new List<Apple>();

	public bool resetOnMissed = true;

	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 60;
	}

	void OnEnable() {
		Arrow.onTargetHit += onTargetHit;
		Arrow.onTargetMissed += onTargetMissed;
	}
	void OnDisable() {
		Arrow.onTargetHit -= onTargetHit;
		Arrow.onTargetMissed -= onTargetMissed;
	}

	void onTargetMissed(Arrow arrow) {
		// Every miss ends the game through Level.current.
		GameOver();	
	}

	public void Play() {
		ResetGame();
	}
	
	public void GameOver() {
		Level.current.GameOver();
	}
	
	public void ResetGame() {
		CreateTarget();
		foreach(Apple apple in apples) {
			if (apple != null) {
				apple.FadeOut();
			}
		}
		apples = new List<Apple>();
	}

	void onTargetHit(Arrow arrow, Target target) {
		// Arrow raises onTargetHit before onTargetMissed, so this reset runs before GameOver is
		// called.
		if (target.gameOver == true) {
			if (Level.current.Score() > 0) {
				SetBackgroundColor(colors[0]);
				if (resetOnMissed == true) {
					Play();
				}
			}
		} else {
			int targetScore = target.score;
			string text = "+" + targetScore.ToString();
			// A score of exactly 10 shows "Perfect" and adds an apple; the target moves for any
			// score up to 10.
			if (target.score == 10) {
				text = "Perfect";
				CreateApple(target.transform.parent.transform.position);
			}
			CreateText(target.transform.parent.transform.position, text);
			if (target.score <= 10) {
				RandomPosition();
			}

			Level.current.AddScore(targetScore);
			score = Level.current.Score();

			// Bands of the running total pick a colour, so 60 falls in 50–99 and uses colors[2];
			// totals of 300 or more leave the colour unchanged, and colors needs at least six
			// entries.
			if (score < 25) {
				SetBackgroundColor(colors[0]);
			} else if (score < 50) {
				SetBackgroundColor(colors[1]);
			} else if (score < 100) {
				SetBackgroundColor(colors[2]);
			} else if (score < 150) {
				SetBackgroundColor(colors[3]);
			} else if (score < 200) {
				SetBackgroundColor(colors[4]);
			} else if (score < 250) {
				SetBackgroundColor(colors[5]);
			} else if (score < 300) {
				SetBackgroundColor(colors[5]);
			}
		}
	}

	public void SetRandomBackgroundColor() {
		// The integer Range excludes its upper bound, so any valid index can be drawn.
		int index = UnityEngine.Random.Range(0, colors.Count);
		SetBackgroundColor(colors[index]);
	}

	public void SetBackgroundColor(Color color) {
		// Tweens from the current background over 1 s, and each step is applied by OnColorUpdated.
		Hashtable args = new Hashtable();
		args.Add("from", camera.backgroundColor);
		args.Add("to", color);
		args.Add("time", 1);
		args.Add("onupdate", "OnColorUpdated");
		iTween.ValueTo(gameObject, args);
	}

	void OnColorUpdated(Color color){
		camera.backgroundColor = color;
	}

	public void RandomPosition() {
		// Picks x in [0, 7] and y in [-2.5, 2.5]; MoveTo keeps the target's current z.
		float x = UnityEngine.Random.Range(0f, 7f);
		float y = UnityEngine.Random.Range(-2.5f, 2.5f);

		MoveTo(new Vector2(x,y));
	}

	public void MoveTo(Vector2 position) {
		Vector3 pos = new Vector3(position.x, position.y, target.transform.localPosition.z);

		iTween.MoveTo(target, iTween.Hash("position", pos, "easeType", "easeInOutExpo", "delay", .1));
	}
	
	public void CreateApple(Vector3 position) {
		GameObject gameObject = GameObject.Instantiate(applePrefab, position, Quaternion.identity);
		gameObject.transform.parent = transform;
		Apple apple = gameObject.GetComponent<Apple>();
		apples.Add(apple);
	}

	/// <summary>
	/// Same as CreateText, with the text built as "+" followed by the score.
	/// </summary>
	public void CreatePoints(Vector3 position, int score) {
		GameObject gameObject = GameObject.Instantiate(pointsPrefab, position, Quaternion.identity);
		gameObject.transform.parent = transform;
		Points point = gameObject.GetComponent<Points>();
		point.text.text = "+" + score.ToString();
		point.FadeOut();
	}

	public void CreateText(Vector3 position, string text) {
		GameObject gameObject = GameObject.Instantiate(pointsPrefab, position, Quaternion.identity);
		gameObject.transform.parent = transform;
		Points point = gameObject.GetComponent<Points>();
		point.text.text = text;
		point.FadeOut();
	}

	public void CreateTarget() {
		// The old target is destroyed first; the new one appears at y 7 and tweens to (0, 0).
		if (target != null) {
			Destroy(target);
			target = null;
		}
		target = GameObject.Instantiate(targetPrefab, new Vector3(0f, 7f, 0f), Quaternion.identity);
		target.transform.parent = transform;
		MoveTo(Vector3.zero);
	}
	
}
