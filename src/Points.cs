/*
 * A floating score label: FadeOut tweens the UI text alpha to 0 over 1 s after a delay (0.5 s by
 * default), then destroys the object. The upward 0.5 drift starts at once, without the delay.
 */
using UnityEngine;
using System.Collections;

public class Points : MonoBehaviour {
	
	public UnityEngine.UI.Text text;

	public void FadeOut() {
		FadeOut(0.5f);
	}

	public void FadeOut(float delay) {
		Color to = new Color(text.color.r, text.color.g, text.color.b, 0f);
		Hashtable args = new Hashtable();
		args.Add("from", text.color);
		args.Add("to", to);
		args.Add("time", 1);
		args.Add("onupdate", "OnColorUpdated");
		args.Add("onComplete", "OnFadeOutComplete");
		args.Add("delay", delay);
		iTween.ValueTo(gameObject, args);
		iTween.MoveBy(gameObject, iTween.Hash("y", 0.5f, "easeType", "easeOutInExpo", "time", 1.5));
	}

	void OnFadeOutComplete() {
		Destroy(gameObject);
	}

	void OnColorUpdated(Color color) {
		text.color = color;
	}
}
