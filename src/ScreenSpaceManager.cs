/*
 * Parents transforms to this object and positions them from screen pixel coordinates, converted
 * into local units scaled by the child camera's orthographic size. MoveTo places a transform at a
 * point at once, while MoveTowards animates it along a quadratic Bezier curve whose control point
 * is a random offset from the start. Both first copy this object's layer onto the whole subtree.
 */
using System.Collections;
using UnityEngine;

// This is used to handle infinity background
public class ScreenSpaceManager : Singleton<ScreenSpaceManager>
{
    private Camera cam;
    public Camera Cam
    {
        get
        {
            if (cam == null)
            {
                cam = GetComponentInChildren<Camera>();
            }
            return cam;
        }
    }

    private void AssignLayers(Transform trans)
    {
        // Recurses through every descendant, so the whole hierarchy takes this object's layer.
        trans.gameObject.layer = gameObject.layer;
        for (int i = 0, n = trans.childCount; i < n; ++i)
        {
            AssignLayers(trans.GetChild(i));
        }
    }

    public void MoveTo(Transform trans, Vector3 screenSpace)
    {
        if (Cam == null)
        {
            return;
        }

        AssignLayers(trans);

        trans.SetParent(transform);
        trans.localPosition = ScreenSpaceToOrtho(screenSpace);
    }

    public void MoveTowards(Transform trans, Vector3 fromScreenSpace, Vector3 toScreenSpace, float force = 20F, float duration = 1F)
    {
        if (Cam == null)
        {
            return;
        }

        AssignLayers(trans);

        trans.SetParent(transform);
        Vector3 fromOrthoSpace = ScreenSpaceToOrtho(fromScreenSpace);
        Vector3 toOrthoSpace = ScreenSpaceToOrtho(toScreenSpace);
        // The control point lies within force units of the start, so each call bends the path
        // differently.
        Vector2 curvePoint = new Vector2(fromOrthoSpace.x, fromOrthoSpace.y) + Random.insideUnitCircle * force;
        StartCoroutine(MoveIt(trans, fromOrthoSpace, toOrthoSpace, curvePoint, duration));
    }

    private Vector3 ScreenSpaceToOrtho(Vector3 screenSpace)
    {
        // Example: on a 1920 by 1080 screen with orthographic size 5, pixel (1440, 540) gives
        // ratios 0.75 and 0.5, centred values 0.5 and 0, and a result of about (4.44, 0, 0).
        Vector2 relativeScreenSpace = new Vector2(CenteredValue(screenSpace.x / Screen.width), CenteredValue(screenSpace.y / Screen.height));
        float aspect = (float)Screen.width / Screen.height;
        float verticalSize = Cam.orthographicSize;
        return new Vector3(relativeScreenSpace.x * verticalSize * aspect, relativeScreenSpace.y * verticalSize, 0);
    }

    private float CenteredValue(float value)
    {
        // Maps the range 0 to 1 onto -1 to 1, with 0.5 becoming 0.
        return (value - .5F) * 2;
    }

    IEnumerator MoveIt(Transform trans, Vector2 fromOrthoSpace, Vector2 toOrthoSpace, Vector2 curvePoint, float duration)
    {
        trans.localPosition = fromOrthoSpace;
        float elapsed = 0;
        // The do-while runs at least one frame, and t can pass 1 on the last step; the assignment
        // after the loop snaps the transform to the exact end point.
        do
        {
            elapsed += Time.deltaTime;
            // The transform may be destroyed while the move runs, so each step is skipped for a
            // null transform.
            if (trans != null)
            {
                trans.localPosition = Bezier2(fromOrthoSpace, curvePoint, toOrthoSpace, elapsed / duration);
            }
            yield return null;
        } while (elapsed < duration);

        if (trans != null)
        {
            trans.localPosition = toOrthoSpace;
        }
        yield return null;
    }

    private Vector2 Bezier2(Vector2 start, Vector2 control, Vector2 end, float t)
    {
        // Quadratic Bezier: t of 0 gives start, t of 1 gives end, and t of 0.5 gives 0.25 start
        // plus 0.5 control plus 0.25 end.
        return (1 - t) * (1 - t) * start + 2 * t * (1 - t) * control + t * t * end;
    }
}
