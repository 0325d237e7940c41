/*
 * On entering its sub-state machine, writes a randomly chosen death ID into the animator's
 * DeathAnimationID integer so that transitions can branch on it.
 */
using UnityEngine;

public class DeathStateBehaviour : StateMachineBehaviour
{
    string deathParameterName = "DeathAnimationID";
    readonly int[] deathStateID = { 0, 1 }; // Face down, face up

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        int randomID = Random.Range(0, deathStateID.Length);
        animator.SetInteger (deathParameterName, deathStateID[randomID]);
    }
}
