/*
 * Snaps this object's x to the main camera's x on each UpdatePosition call, keeping its y and z,
 * so it follows the camera sideways.
 */
using UnityEngine;

public class TournamentEnvironmentHandler : Manager<TournamentEnvironmentHandler>
{
    Transform myTransform;
    private void Awake()
    {
        myTransform = transform;
    }

    public void UpdatePosition()
    {
        Vector3 newPosition = myTransform.position;
        newPosition.x = Camera.main.transform.position.x;
        myTransform.position = newPosition;
    }
}
