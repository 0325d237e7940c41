/*
 * Asset of tuning values held in serialized internal fields. It covers the health cap, a coin
 * chance multiplier, sky dragon power capacity and gain per hit, player range, score thresholds
 * for health recovery, and the revive count and timer.
 */
using UnityEngine;



public class GameConfig : ScriptableObject {

    [SerializeField] internal int    maxHealth;
    [SerializeField] internal float  coinChanceMultiplier;
    [SerializeField] internal int    skyDragonPowerMaxAmount;
    [SerializeField] internal int    skyDragonPowerGainPerHit;
    [SerializeField] internal float  playerRange;

    [SerializeField] internal int defaultScoreNeedToRecoverHealth;

    [SerializeField] internal int scoreNeedToRecoverHealth1;
    [SerializeField] internal int scoreNeedToRecoverHealth2;
    [SerializeField] internal int scoreNeedToRecoverHealth3;
    [SerializeField] internal int scoreNeedToRecoverHealth4;

    [SerializeField] internal int   reviveCount;
    [SerializeField] internal float reviveTimer;
}
