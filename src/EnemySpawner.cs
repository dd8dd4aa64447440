/*
 * Spawns enemies that fly from the spawner toward the Player-tagged object, timed to reach the
 * nearest paddle in distanceInBeats beats of the music. Awake picks that paddle and computes the
 * travel speed once. SpawnEnemy copies the speed, colour and type into each new enemy, and the two
 * animation methods fire win and game-over triggers.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public GameObject enemy;
    public Color enemyColor;
    public int enemyType;
    public int distanceInBeats = 2;

    Transform target;
    Player player;
    Transform targetPaddle;
    float enemySpeedMagnitude;
    Animator animator;

    void Awake()
    {
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        target = playerObj.transform;
        player = playerObj.GetComponent<Player>();
        animator = GetComponent<Animator>();

        // Squared distances are enough to find the nearest paddle; because the comparisons are
        // strict, a tie keeps the earlier paddle in the order north, south, east, west.
        float targetDist = (transform.position - player.paddleNorth.transform.position).sqrMagnitude;
        targetPaddle = player.paddleNorth.transform;

        if ((transform.position - player.paddleSouth.transform.position).sqrMagnitude < targetDist)
        {
            targetDist = (transform.position - player.paddleSouth.transform.position).sqrMagnitude;
            targetPaddle = player.paddleSouth.transform;
        }
        if ((transform.position - player.paddleEast.transform.position).sqrMagnitude < targetDist)
        {
            targetDist = (transform.position - player.paddleEast.transform.position).sqrMagnitude;
            targetPaddle = player.paddleEast.transform;
        }
        if ((transform.position - player.paddleWest.transform.position).sqrMagnitude < targetDist)
        {
            targetDist = (transform.position - player.paddleWest.transform.position).sqrMagnitude;
            targetPaddle = player.paddleWest.transform;
        }

        // Compute the speed to cover the distance in "distanceInBeats" beats
        float beatDurationSeconds = 60.0f / AudioManager.instance.BPM;
        targetDist = Mathf.Sqrt(targetDist);
        // At 140 BPM a beat lasts 60 / 140 = 0.4286 s, so with 2 beats a paddle 18 units away
        // gives 18 / 0.857 = 21 units per second.
        enemySpeedMagnitude = targetDist / ((beatDurationSeconds * distanceInBeats));
    }

    public void SpawnEnemy()
    {
        GameObject newEnemy = Instantiate(enemy, transform.position, Quaternion.identity) as GameObject;
        newEnemy.GetComponent<SpriteRenderer>().color = enemyColor;
        Enemy enemyScript = newEnemy.GetComponent<Enemy>();
        enemyScript.enemyType = enemyType;

        // The enemy heads for the player's position, not the chosen paddle, which only set the
        // speed.
        Vector3 direction = target.position - transform.position;
        direction.Normalize();
        enemyScript.speed = direction;
        enemyScript.speedMagnitude = enemySpeedMagnitude;
    }

    public void PlayAnimationWin()
    {
        animator.SetTrigger("win");
    }

    public void PlayAnimationGameOver()
    {
        animator.SetTrigger("gameover");
    }
}
