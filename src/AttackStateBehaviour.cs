/*
 * Picks a random attack animation when the animator enters the sub-state machine this behaviour is
 * attached to. It also sets the IsAttacking flag, which OnStateExit clears again; both writes
 * happen only when the animator has that parameter.
 */
using UnityEngine;

public class AttackStateBehaviour : StateMachineBehaviour
{
    private bool hasIsAttackingParameter = false;

    string attackParameterName = "AttackAnimationID";
    string isAttackingParameterName = "IsAttacking";

    readonly int[] attackStateID = { 0, 1, 2, 3 }; // Front, Left, Right, Special

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator.HasParameter(isAttackingParameterName))
            animator.SetBool (isAttackingParameterName, false);
    }

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to 3
        // and every array entry is reachable.
        int randomID = Random.Range(0, attackStateID.Length);
        animator.SetInteger (attackParameterName, attackStateID[randomID]);

        if (animator.HasParameter (isAttackingParameterName))
            animator.SetBool (isAttackingParameterName, true);
    }

    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    { }
}
