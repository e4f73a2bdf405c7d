/*
 * Base MonoBehaviour with coroutine timing helpers that measure waits with
 * Time.realtimeSinceStartup, so they keep running while Time.timeScale is 0. Each public method
 * starts a coroutine that yields every frame until its deadline passes and then runs the callback.
 */
using UnityEngine;
using System.Collections;

public class MonoBehaviourBase : MonoBehaviour
{
    public void Pause(float wait, System.Action onComplete)
    {

        StartCoroutine(_Pause(wait, onComplete));
    }

    public  void RealInvoke(float wait, System.Action method)
    {
        StartCoroutine(_RealInvoke(wait, method));
    }

    public void RealInvokeRepeating(float wait, System.Action method)
    {
        StartCoroutine(_RealInvokeRepeating(wait, method));
    }

    IEnumerator _RealInvoke(float wait, System.Action method)
    {
        float pauseEndTime = Time.realtimeSinceStartup + wait;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            // Checked once per frame, so the callback runs on the first frame at or after the
            // deadline.
            yield return 0;
        }
        method();
    }

    IEnumerator _RealInvokeRepeating(float wait, System.Action method)
    {
        float pauseEndTime = Time.realtimeSinceStartup + wait;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }
        method();
        // Each cycle starts a fresh coroutine after method returns, so repeats continue until this
        // object's coroutines are stopped or it is destroyed.
        StartCoroutine(_RealInvokeRepeating(wait, method));
    }
    IEnumerator _Pause(float wait, System.Action onComplete)
    {
        // Freezes scaled time for the wait, and the pause always ends with timeScale at 1,
        // whatever it was before.
        Time.timeScale = 0;
        float pauseEndTime = Time.realtimeSinceStartup + wait;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }
        Time.timeScale = 1;
        onComplete();
    }
}
