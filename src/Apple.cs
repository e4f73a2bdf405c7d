/*
 * Whenever an apple is enabled, it rises 1.5 units with an overshooting ease and then shifts 1
 * unit back on z; FadeOut fades every listed sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class Apple : MonoBehaviour {
	public List<SpriteFadeOut> fadeOuts = new List<SpriteFadeOut>();

	void OnEnable () {
		iTween.MoveBy(gameObject, iTween.Hash("y", 1.5f, "easeType", "easeOutBack", "time", 0.7f));
		iTween.MoveBy(gameObject, iTween.Hash("z", -1f, "time", 0.1f, "delay", 0.7f));
	}

	public void FadeOut() {
		foreach (SpriteFadeOut fadeOut in fadeOuts) {
			fadeOut.FadeOut();
		}
	}
}
