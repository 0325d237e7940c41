/*
 * Shakes the camera this script sits on when a hit lands. A shake moves the camera around its
 * rest position within a circle of the given strength, picking a new offset frequency times a
 * second; the offsets fade out linearly over the duration and the camera ends back at rest. A new
 * shake replaces the running one. It runs on unscaled time, so slow motion and pause do not
 * stretch it.
 */
using System;
using System.Collections;
using UnityEngine;

public class CameraShakeManager : Manager<CameraShakeManager>
{
    [Serializable]
    public class ShakeProperties
    {
        // Seconds the shake lasts.
        public float duration = 0.2f;
        // Largest distance from the rest position, in world units.
        public float strength = 0.15f;
        // New offsets picked per second.
        public float frequency = 30f;
    }

    private Coroutine shakeCoroutine;
    private Vector3 restPosition;

    public void StartShake(ShakeProperties properties)
    {
        if (properties == null || properties.duration <= 0)
        {
            return;
        }

        // A running shake is cut short; the rest position it recorded stays the rest position.
        if (shakeCoroutine != null)
        {
            StopCoroutine(shakeCoroutine);
        }
        else
        {
            restPosition = transform.localPosition;
        }

        shakeCoroutine = StartCoroutine(Shaking(properties));
    }

    private IEnumerator Shaking(ShakeProperties properties)
    {
        float interval = properties.frequency > 0 ? 1f / properties.frequency : properties.duration;
        float elapsed = 0;
        float nextPick = 0;
        Vector3 target = Vector3.zero;
        Vector3 offset = Vector3.zero;

        while (elapsed < properties.duration)
        {
            if (elapsed >= nextPick)
            {
                target = UnityEngine.Random.insideUnitCircle * properties.strength;
                nextPick += interval;
            }

            // Halfway towards the faded target each frame, so the camera moves smoothly.
            float fade = 1 - elapsed / properties.duration;
            offset = Vector3.Lerp(offset, target * fade, 0.5f);
            transform.localPosition = restPosition + offset;

            yield return null;
            elapsed += Time.unscaledDeltaTime;
        }

        transform.localPosition = restPosition;
        shakeCoroutine = null;
    }

    private void OnDisable()
    {
        // Coroutines stop with the object; the camera must not stay off its rest position.
        if (shakeCoroutine != null)
        {
            StopCoroutine(shakeCoroutine);
            shakeCoroutine = null;
            transform.localPosition = restPosition;
        }
    }
}
