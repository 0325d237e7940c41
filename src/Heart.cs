/*
 * Holds one heart icon's Animator, fetched on each enable, and sets its IdleSpeed from health: 5
 * up to 2, 3 up to 4, else 1.
 */
using UnityEngine;

public class Heart : MonoBehaviour
{
    public Animator animator;

    private void OnEnable()
    {
        animator = GetComponent<Animator>();
    }

    public void CheckHealth(float playerHealth)
    {
        if (playerHealth <= 2)
            animator.SetFloat("IdleSpeed", 5f);
        else if (playerHealth <= 4)
            animator.SetFloat("IdleSpeed", 3f);
        else
            animator.SetFloat("IdleSpeed", 1f);
    }
}
