// Part of the ads and analytics SDK stand-in (NAZARASDK.Mediation): a hidden engine object that keeps the ad
// callbacks given to Mediation.init and answers a shown ad through them on the next frame, as the
// Java SDK would call back once the ad was watched. It goes with the engine's objects, so after the
// engine is reset no ad is ready until Mediation.init runs again.
using System.Collections;
using UnityEngine;

namespace BeltarixUnityWrapper
{
    internal class MediationRunner : MonoBehaviour
    {
        internal AndroidJavaProxy VideoCallback { get; private set; }
        internal AndroidJavaProxy InterstitialCallback { get; private set; }

        internal void SetCallbacks(AndroidJavaProxy video, AndroidJavaProxy interstitial)
        {
            VideoCallback = video;
            InterstitialCallback = interstitial;
        }

        internal void AnswerNextFrame(AndroidJavaProxy callback, params string[] events)
        {
            StartCoroutine(Answer(callback, events));
        }

        // Each event carries the ad's details as a java.util.Map<String, String>; the stand-in has no
        // ad network to describe, so the map is empty.
        private IEnumerator Answer(AndroidJavaProxy callback, string[] events)
        {
            yield return null;
            foreach (string adEvent in events)
            {
                callback.Invoke(adEvent, new object[] { new AndroidJavaObject("java.util.HashMap") });
            }
        }
    }
}
