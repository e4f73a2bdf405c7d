/*
 * Shows the first frame of an animation clip at once, then plays it after a delay, both on Start
 * and on re-enable when it isn't already playing.
 */
using UnityEngine;

public class PlayAnimationOnStart : MonoBehaviour
{
    public Animation animation;
    public AnimationClip clip;
    public float delay;

    void Start()
    {
        PlayAnimation(delay);
    }

    void OnEnable()
    {
        if (!animation.isPlaying)
        {
            PlayAnimation(delay);
        }
    }

    void PlayAnimation(float wait)
    {
        if (clip != null)
        {
            animation.clip = clip;
        }
        // Enabling the state at time 0, sampling, then disabling holds the object in the clip's
        // first pose during the delay.
        animation[animation.clip.name].time = 0;
        animation[animation.clip.name].enabled = true;
        animation.Sample();
        animation[animation.clip.name].enabled = false;
        // Invoke looks up the method by name and counts the delay in scaled time.
        Invoke("_PlayAnimation", wait);
    }

    void _PlayAnimation()
    {
        animation.Play();
    }
}
