/*
 * Turns animation events on this object into C# events: the Animator calls OnAttackCompleted, Land
 * and LandRecover by name, and each raises its matching event only when something is subscribed to
 * it.
 */
using System;
using UnityEngine;

public class CharacterBehaviour : MonoBehaviour
{
    internal Animator CharacterAnimator { get; private set; }

    internal event Action OnAttackCompletedEvent;
    internal event Action OnLandCompletedEvent;
    internal event Action OnLandRecoverCompletedEvent;

    void Awake()
    {
        CharacterAnimator = GetComponent<Animator>();
    }

    //Animation events
    void OnAttackCompleted()
    {
        if(OnAttackCompletedEvent != null)
        {
            OnAttackCompletedEvent();
        }
    }

    void Land()
    {
        if(OnLandCompletedEvent != null)
        {
            OnLandCompletedEvent();
        }
    }

    void LandRecover()
    {
        if(OnLandRecoverCompletedEvent != null)
        {
            OnLandRecoverCompletedEvent();
        }
    }
}
