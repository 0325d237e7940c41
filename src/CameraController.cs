/*
 * Places and aims a camera rig that frames the player. Initialize caches the cameras and fits the
 * rig's distance to the player's range and the screen aspect. Each LateUpdate eases the holder
 * toward the shared offset vector and then turns it toward the player. MoveX and ChangeOffsetY
 * change only that target, so their motion is smoothed, and ChangeFov tweens the main and world-UI
 * cameras together. Each tween keeps its coroutine handle, so a new request stops the one before
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : Manager<CameraController>
{
    Transform cameraHolderTransform;
    Coroutine fovCoroutine;
    Coroutine moveCoroutine;
    [SerializeField] AnimationCurve fovCurve;
    [SerializeField] AnimationCurve moveCurve;

    [SerializeField] float smoothSpeed;

    [SerializeField] Vector3 offset;
    [SerializeField] Vector3 zoomInOffset;

    internal Camera MainCamera { get; private set; }
    internal Camera UICamera { get; private set; }
    internal Camera WorldUICamera { get; private set; }

    /// <summary>
    /// Expects child 0 to be the camera holder, child 1 the UI camera and the world-UI camera two
    /// levels under the holder; the player singleton must already exist for AdjustCamera.
    /// </summary>
    internal void Initialize()
    {
        MainCamera = Camera.main;
        cameraHolderTransform = transform.GetChild(0);
        UICamera = transform.GetChild(1).GetComponent<Camera>();
        WorldUICamera = cameraHolderTransform.GetChild(0).GetChild(0).GetComponent<Camera>();
        AdjustCamera();
    }

    void AdjustCamera()
    {
        // Sets the distance at which a 40-degree vertical view spans the height that matches a
        // width of twice the player range plus 4 at the screen's aspect; the divisor 2·tan(20°) is
        // about 0.728.
        var range = Singleton<PlayerBehaviour>.Instance.PlayerControl.PlayerRange * 2 + 4;
        var reso = range / Screen.width * Screen.height;
        reso /= (2 * Mathf.Tan(20 * Mathf.Deg2Rad));

        var pos = cameraHolderTransform.position;
        pos.z = -reso;
        cameraHolderTransform.position = offset = pos;

        // Must follow the z assignment, because GetOffsetY reads the holder's z; the second write
        // then snaps the holder to the result instead of easing there.
        ChangeOffsetY(-0.3f, 40);
        cameraHolderTransform.position = offset;
    }

    float GetOffsetY(float viewportY, float fov)
    {
        var dist = -cameraHolderTransform.position.z;

        var heightPerDist = Mathf.Tan(fov * Mathf.Deg2Rad);
        // Example: distance 10 and fov 40 give tan 0.839 and height 10 − 4.77 = 5.23, so viewportY
        // −0.3 returns 5.23 × 0.3 / 2 ≈ 0.78.
        var height = dist - 4 / heightPerDist;

        var pos = height * viewportY * -1 / 2;
        return pos;
    }

    void LateUpdate()
    {
        // Each frame covers the fraction smoothSpeed·deltaTime of the remaining gap; Lerp clamps
        // that fraction, so a product of 1 or more snaps straight to offset.
        var smoothedPosition = Vector3.Lerp(cameraHolderTransform.localPosition, offset, smoothSpeed * Time.deltaTime);
        cameraHolderTransform.localPosition = smoothedPosition;

        LookAtPlayer();
    }

    public void MoveX(float posX, float duration)
    {
        if (moveCoroutine != null)
            StopCoroutine(moveCoroutine);

        moveCoroutine = StartCoroutine(MovingX(posX, duration));
    }

    IEnumerator MovingX(float posX, float duration)
    {
        float startX = cameraHolderTransform.localPosition.x;

        var elapsed = 0f;
        while(elapsed < duration)
        {
            elapsed += Time.deltaTime;
            // Unclamped, so moveCurve may overshoot; elapsed can pass duration on the last frame,
            // so the curve is sampled slightly past 1.
            var newPosX = Mathf.LerpUnclamped(startX, posX, moveCurve.Evaluate(elapsed / duration));
            offset.x = newPosX;

            if (Manager<TournamentEnvironmentHandler>.Instance)
            {
                Manager<TournamentEnvironmentHandler>.Instance.UpdatePosition();
            }

            yield return null;
        }
    }

    void LookAtPlayer()
    {
        var playerTransform = Singleton<PlayerBehaviour>.Instance.PlayerControl.PlayerTransform;
        var target = playerTransform.position + Vector3.up;

        var rotation = Quaternion.LookRotation(target - cameraHolderTransform.position);
        var eulerAngles = rotation.eulerAngles;
        eulerAngles.x = cameraHolderTransform.transform.eulerAngles.x; //Only look at the player for horizontal rotation
        eulerAngles.z = 0;
        rotation = Quaternion.Euler(eulerAngles);
        cameraHolderTransform.transform.rotation = rotation;
    }

    public void ChangeOffsetY(float offsetY, float fov)
    {
        offset.y = GetOffsetY(offsetY, fov);
    }

    public void ChangeFov(float fov, float duration)
    {
        if (fovCoroutine != null)
            StopCoroutine(fovCoroutine);

        // The running tween is stopped first so it cannot overwrite an immediate change.
        if (duration <= 0)
        {
            MainCamera.fieldOfView = WorldUICamera.fieldOfView = fov;
        }
        else
        {
            fovCoroutine = StartCoroutine(ChangingFov(fov, duration));
        }
    }

    IEnumerator ChangingFov(float fov, float duration)
    {
        var elapsed = 0f;
        var startFov = MainCamera.fieldOfView;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            var newFov = Mathf.Lerp(startFov, fov, fovCurve.Evaluate(elapsed / duration));
            MainCamera.fieldOfView = WorldUICamera.fieldOfView = newFov;
            yield return null;
        }
    }

    internal void EnableWorldUICamera(bool enable) => WorldUICamera.enabled = enable;

    internal void ZoomIn()
    {
        var playerTransform = Singleton<PlayerBehaviour>.Instance.PlayerControl.PlayerTransform;
        var target = playerTransform.position + zoomInOffset;

        // Jumps 40% of the way at once without touching offset, so LateUpdate keeps easing the
        // holder back toward offset afterwards.
        var newPos = Vector3.Lerp(cameraHolderTransform.position, target, 0.4f);
        cameraHolderTransform.position = newPos;
    }
}
