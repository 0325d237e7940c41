/*
 * Common base of the studio's scripts (Singleton<T>, the shop and world selection panels and
 * buttons, the navigation panel). It adds nothing to MonoBehaviour itself; it marks the scripts
 * as the studio's own so they share one root type.
 */
using UnityEngine;

namespace TALDEVIO
{
    public class QGMonobehaviour : MonoBehaviour
    {
    }
}
