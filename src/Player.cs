/*
 * Turns the player core in 90-degree steps and routes each direction button to the paddle
 * currently facing that screen direction. Start colours the four paddles and tags their types from
 * GameManager; Update reads rotation and paddle input unless the game is won or over. currentAngle
 * jumps to the target at once while SmoothRotation eases the Rigidbody2D toward it, so paddle
 * mapping follows the target angle, not the visible one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour {
	public float rotationSpeedMagnitude;
	public float defaultInputDelay = 0.1f;
	public string keyNorth = "Fire1";
	public string keySouth = "Jump";
	public string keyEast = "Fire2";
	public string keyWest = "Fire3";
	bool rotating = false;
	Rigidbody2D rb2d;
	float targetAngle;
	float inputDelay;
	float direction;
	float currentAngle;

	public GameObject paddleNorth;
	public GameObject paddleSouth;
	public GameObject paddleEast;
	public GameObject paddleWest;
	Paddle paddleScriptNorth;
	Paddle paddleScriptSouth;
	Paddle paddleScriptEast;
	Paddle paddleScriptWest;
	private Animator animator;
	private float prevAxisHorizontal;
	private float prevAxisVertical;

	public SpriteRenderer rendererNorth;
	public SpriteRenderer rendererSouth;
	public SpriteRenderer rendererEast;
	public SpriteRenderer rendererWest;

	// Use this for initialization
	void Start () {
		rotating = false;
		rb2d = GetComponent<Rigidbody2D>();
		currentAngle = rb2d.rotation;
		animator = GetComponent<Animator>();
		// The animator stays off until PlayAnimationWin or PlayAnimationGameOver turns it on.
		animator.enabled = false;
		prevAxisVertical = 0f;
		prevAxisHorizontal = 0f;
		
		this.SetPaddleColors();
	}
	
	/// <summary>
	/// Each side's indicator renderer and paddle sprite share one colour, and paddleType links the
	/// paddle to the ENEMY_TYPE that Paddle compares before bouncing an enemy.
	/// </summary>
	void SetPaddleColors() {
		rendererNorth.color = GameManager.instance.colorNorth;
		paddleNorth.GetComponent<SpriteRenderer>().color = rendererNorth.color;
		paddleScriptNorth = paddleNorth.GetComponent<Paddle>();
		paddleScriptNorth.paddleType = (int) ENEMY_TYPE.NORTH;
		
		rendererEast.color = GameManager.instance.colorEast;
		paddleEast.GetComponent<SpriteRenderer>().color = rendererEast.color;
		paddleScriptEast = paddleEast.GetComponent<Paddle>();
		paddleScriptEast.paddleType = (int) ENEMY_TYPE.EAST;
		
		rendererSouth.color = GameManager.instance.colorSouth;
		paddleSouth.GetComponent<SpriteRenderer>().color = rendererSouth.color;
		paddleScriptSouth = paddleSouth.GetComponent<Paddle>();
		paddleScriptSouth.paddleType = (int) ENEMY_TYPE.SOUTH;
		
		rendererWest.color = GameManager.instance.colorWest;
		paddleWest.GetComponent<SpriteRenderer>().color = rendererWest.color;
		paddleScriptWest = paddleWest.GetComponent<Paddle>();
		paddleScriptWest.paddleType = (int) ENEMY_TYPE.WEST;
	}

	void Update () {
		if (GameManager.instance.isWin || GameManager.instance.isGameOver) {
			return;
		}
		if (inputDelay > 0f) {
			inputDelay -= Time.deltaTime;
		}
		float axisHorizontal = Input.GetAxis ("Rotation");
		// Edge trigger: the axis counts only when last frame's value was near zero, so holding the
		// stick rotates once; positive values turn counterclockwise.
		if (Mathf.Abs(prevAxisHorizontal) < 0.01f) {
			if (axisHorizontal >= 0.01f) {
					RotateCounterClockwise();
			}
			if (axisHorizontal <= -0.01f) {
					RotateClockwise();
			}
		}
		prevAxisHorizontal = axisHorizontal;
		if (Input.GetButtonDown("RotateClockwise")) {
			RotateClockwise();
		} else if (Input.GetButtonDown("RotateCounterClockwise")){
			RotateCounterClockwise();
		}
		if (Input.GetButtonDown("PaddleNorth")) {
			OnKeyNorth();
		}
		if (Input.GetButtonDown("PaddleSouth")) {
			OnKeySouth();
		}
		if (Input.GetButtonDown("PaddleEast")) {
			OnKeyEast();
		}
		if (Input.GetButtonDown("PaddleWest")) {
			OnKeyWest();
		}
	}
	
	/// <summary>
	/// Wraps to [0, 360): C# % keeps the dividend's sign, so -90 % 360 is -90 and becomes 270,
	/// while 450 gives 90.
	/// </summary>
	float CurrentEulerAngles() {
		float euler = (currentAngle % 360);
		if (euler < 0) {
			euler = 360f + euler;
		}
		return euler;
	}
	
	/// <summary>
	/// Comparisons are exact, so only multiples of 90 map a press; at 90 the east paddle has turned
	/// to face north, so it gets the north button.
	/// </summary>
	void OnKeyNorth() {
		float euler = CurrentEulerAngles();
		if (euler == 0f) {
			paddleScriptNorth.OnKey();
		} else if (euler == 90f) {
			paddleScriptEast.OnKey();
		} else if (euler == 180f) {
			paddleScriptSouth.OnKey();
		} else if (euler == 270f) {
			paddleScriptWest.OnKey();
		}
	}
	
	void OnKeyEast() {
		float euler = CurrentEulerAngles();
		if (euler == 0f) {
			paddleScriptEast.OnKey();
		} else if (euler == 90f) {
			paddleScriptSouth.OnKey();
		} else if (euler == 180f) {
			paddleScriptWest.OnKey();
		} else if (euler == 270f) {
			paddleScriptNorth.OnKey();
		}
	}
	
	void OnKeySouth() {
		float euler = CurrentEulerAngles();
		if (euler == 0f) {
			paddleScriptSouth.OnKey();
		} else if (euler == 90f) {
			paddleScriptWest.OnKey();
		} else if (euler == 180f) {
			paddleScriptNorth.OnKey();
		} else if (euler == 270f) {
			paddleScriptEast.OnKey();
		}
	}
	
	void OnKeyWest() {
		float euler = CurrentEulerAngles();
		if (euler == 0f) {
			paddleScriptWest.OnKey();
		} else if (euler == 90f) {
			paddleScriptNorth.OnKey();
		} else if (euler == 180f) {
			paddleScriptEast.OnKey();
		} else if (euler == 270f) {
			paddleScriptSouth.OnKey();
		}
	}
	
	public void PlayAnimationWin() {
		this.animator.enabled = true;
		this.animator.SetTrigger("win");
	}
	
	public void PlayAnimationGameOver() {
		this.animator.enabled = true;
		this.animator.SetTrigger("gameover");
	}
	
	void RotateCounterClockwise() {
		inputDelay = defaultInputDelay;
			// targetAngle starts at 0 and is never wrapped, so it grows or shrinks without bound;
			// CurrentEulerAngles handles the wrap.
			targetAngle += 90f;
			currentAngle = targetAngle;
			direction = 1f;
			StartCoroutine(SmoothRotation());
	}
	
	void RotateClockwise() {
		inputDelay = defaultInputDelay;
			targetAngle -= 90f;
			currentAngle = targetAngle;
			direction = -1f;
			StartCoroutine(SmoothRotation());
	}
	
	protected IEnumerator SmoothRotation() {
		// Moves by rotationSpeedMagnitude degrees per second and snaps to targetAngle on the step
		// that would reach or pass it; e.g. at 360 with 0.02 s frames, 0 to 90 takes twelve 7.2°
		// steps then a snap. Each press starts another coroutine, and all of them read the shared
		// targetAngle and direction.
		bool check = (direction > 0 && rb2d.rotation < targetAngle) || (direction < 0 && rb2d.rotation > targetAngle);
		while (check) {
			float newRotation = rb2d.rotation + this.rotationSpeedMagnitude * direction * Time.deltaTime;
			check = (direction > 0 && newRotation < targetAngle) || (direction < 0 && newRotation > targetAngle);
			if (check) {
				rb2d.MoveRotation(newRotation);
			} else {
				rb2d.MoveRotation(targetAngle);
			}
			yield return null;
		}
		rotating = false;
	}
}
