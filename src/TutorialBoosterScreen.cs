/*
 * Empty screen type whose behaviour comes only from the generic Screen base.
 */
using UI.Abstract;
using UnityEngine;

public class TutorialBoosterScreen : UI.Abstract.Screen<TutorialBoosterScreen> {
}
