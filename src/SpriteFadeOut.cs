/*
 * Fades the sprite's alpha from its current value to 0 over one second, after an optional delay,
 * with an iTween ValueTo tween, then destroys the whole GameObject.
 */
using UnityEngine;
using System.Collections;

public class SpriteFadeOut : MonoBehaviour
{
    public SpriteRenderer sprite;

    public void FadeOut()
    {
        FadeOut(0);
    }

    public void FadeOut(float delay)
    {
        Color from = sprite.color;
        Color to = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0);

        Hashtable args = new Hashtable();
        args.Add("from", from);
        args.Add("to", to);
        args.Add("time", 1.0f);
        // iTween calls these callbacks by method name on gameObject, so renaming either method
        // stops the updates or the destroy.
        args.Add("onupdate", "OnColorUpdated");
        args.Add("onComplete", "OnFadeOutComplete");
        args.Add("delay", delay);

        iTween.ValueTo(gameObject, args);
    }

    void OnFadeOutComplete()
    {
        Destroy(gameObject);
    }

    void OnColorUpdated(Color color)
    {
        sprite.color = color;
    }
}
