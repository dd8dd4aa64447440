/*
 * Moves an enemy each frame along the direction in speed, scaled by speedMagnitude in units per
 * second. Bounce reverses it, marks it bounced, plays its death animation and destroys it 10 s
 * later.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public Vector3 speed;
    public float speedMagnitude;
    public bool bounced;
    public int enemyType;

    private Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
        bounced = false;
    }

    void Update()
    {
        float move = speedMagnitude * Time.deltaTime;
        transform.position += speed * move;
    }

    public void Bounce()
    {
        bounced = true;
        speed *= -1;
        animator.Play("Death");

        // Ensure destruction after the animation has finished
        Destroy(gameObject, 10.0f);
    }
}
