/*
 * Handles one paddle: Player calls OnKey, trigger events track the enemy inside it, and Update
 * acts on the flag after a short cooldown, bouncing a matching enemy and adding score by distance.
 */
using UnityEngine;

public class Paddle : MonoBehaviour {
	private const float KEY_DELAY = 0.1f;
	
	public string keyName;
	public float keyDelay;
	public Animator cloneAnimator;
	private float timeEnterEnemy;
	private Animator animator;
	private Enemy currentEnemy;
	private bool onKey;
	
	public int paddleType;

	void Start () {
		keyDelay = 0f;
		animator = GetComponent<Animator>();
		timeEnterEnemy = -1f;
		onKey = false;
	}
	
	void Update () {
		// While keyDelay is zero or above, presses stay flagged and run once it drops below zero;
		// e.g. after a handled press the next waits about 0.1 s.
		if (keyDelay >= 0f) {
			keyDelay -= Time.deltaTime;
		} else if (onKey) {
			onKey = false;
			keyDelay = KEY_DELAY;
			if (currentEnemy == null) {
				if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash("PaddleHit"))
				{
					animator.Play("PaddleHit");
				}
			} else {
				if (!currentEnemy.bounced) {
					if (currentEnemy.enemyType == paddleType) {
						currentEnemy.Bounce();
						float enemyDistance = Vector2.Distance(new Vector2(gameObject.transform.position.x, gameObject.transform.position.y), new Vector2(currentEnemy.transform.position.x, currentEnemy.transform.position.y));
						GameManager.instance.AddScore(enemyDistance);
					}
				}
				cloneAnimator.Play("PaddleCorrectCollision");
			}
		}
	}
	
	public void OnKey() {
		onKey = true;
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "Enemy") {
			timeEnterEnemy = Time.timeSinceLevelLoad;
			// Only one enemy is held; a new one entering replaces it, and any enemy leaving clears
			// it.
			currentEnemy = other.GetComponent<Enemy>();
		}
	}
	
	void OnTriggerExit2D(Collider2D other) {
		if (other.tag == "Enemy") {
			timeEnterEnemy = -1f;
			currentEnemy = null;
		}
	}
}
