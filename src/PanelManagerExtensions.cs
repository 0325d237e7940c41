/*
 * Panel helpers: one clears a list of spawned rows and destroys them, and the other gives plain
 * child images random pastel tints.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class PanelManagerExtensions {
    public static void DestroyAll<T>(this List<T> collection) where T : MonoBehaviour {
        // Walks backwards so that RemoveAt never shifts entries not yet visited, and the list ends
        // empty.
        for (int i = collection.Count - 1; i >= 0; i--) {
            var entry = collection[i];
            collection.RemoveAt(i);

            Object.Destroy(entry.gameObject);
        }
    }

    public static void RecolorAllChildImages(this MonoBehaviour mono) {
        var images = mono.GetComponentsInChildren<Image>(true);
        int hueRandomIndex = Random.Range(0, 100);
        int saturRandomIndex = Random.Range(0, 100);

        for (int i = 0, length = images.Length; i < length; i++) {
            int count = images[i].transform.childCount;
            if (images[i].sprite == null) {
                if (images[i].color.a >= 1) {
                    // Only opaque images without a sprite change. The hue falls in one of 12
                    // bands, set by index plus a random shift, with jitter inside the band.
                    // Saturation is 0.1, 0.2 or 0.3 depending on child count. For example, i = 2
                    // with shift 5 gives band 7/12, about 0.58, plus up to 1/12.
                    images[i].color = Color.HSVToRGB((i + hueRandomIndex) % 12 / 12f + Random.value / 12f, 0.1f + (count + saturRandomIndex) % 3 / 3f * 0.3f, 1);
                }
            }
        }
    }
}
