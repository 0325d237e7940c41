using UnityEngine;


public class EnemyCharacterScript : MonoBehaviour
{
    EnemyBehaviour enemyBehaviour;
    // Start is called before the first frame update
    void Start()
    {
        enemyBehaviour = GetComponentInParent<EnemyBehaviour>();
    }

    void AttackPlayer()
    {
        enemyBehaviour.AttackPlayer(enemyBehaviour.DefaultDamagePerHit);
    }
}
