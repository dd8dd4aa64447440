/*
 * When an enemy touches this object it is destroyed, optional camera and sphere hit animations
 * play, and GameManager records the damage.
 */
using UnityEngine;

public class PlayerDamage : MonoBehaviour {
	public Animator cameraAnimator;
	Animator animator;
	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
	}
	
	void OnTriggerEnter2D (Collider2D other) {
		if (other.tag == "Enemy") {
			Destroy(other.gameObject);
			if (cameraAnimator)
			{
				cameraAnimator.Play("CameraDamage");
			}
			if (animator)
			{
				animator.Play("CenterSphereHit");
			}
			GameManager.instance.ReceiveDamage();
		}
	}
}
