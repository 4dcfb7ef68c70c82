/*
 * Drives the player character from touch input. EasyTouch handlers set moveDirection and swap
 * textures, and Update feeds moveDirection to the CharacterController each frame while adding
 * gravity and counting down the level timer. Trigger contacts with tagged objects switch between
 * large and small forms, start a short invincibility, kill the player or mark a win. Animation
 * works by replacing the main texture of the renderer's material, and coroutines gated by
 * canAnimate step through the run frames. Respawn saves progress to PlayerPrefs and reloads the
 * current scene.
 */
using UnityEngine;
using System.Collections;

public class PlayerController : MonoBehaviour {

	public Vector3 moveDirection = Vector3.zero;
	/// <summary>
	/// A fixed step per Update call, not frame time, so movement, gravity and the timer change by
	/// the same amount each frame whatever the frame rate.
	/// </summary>
	private float deltaTime = 0.01f;

	public CharacterController controller;

	/// <summary>
	/// Upward speed given on jump, death and power-down. Gravity takes 5 * 0.01 = 0.05 per airborne
	/// frame, so a 1.4 jump keeps rising for 28 frames.
	/// </summary>
	private float forceJump = 1.4f;
	private float gravity = 5;

	private bool isShoot = false;

	public GameObject bullet;
	public Transform posShot;
	private GameObject objBullet;

	public Texture2D dieTex;

	public Texture2D[] runTex;
	public Texture2D jumpTex;

	public Texture2D[] runTexMushroom;
	public Texture2D jumpTexMushroom;

	public Texture2D idleTex;
	public Texture2D idleTexMushroom;

	public GameObject smokeParticle;

	/// <summary>
	/// False while a run-frame coroutine is waiting, so touches during that 0.05 s wait start no
	/// second coroutine.
	/// </summary>
	private bool canAnimate = true;
	private int idRun = 0;
	private int idRunMushroom = 0;

	private bool hasMushroom = false;

	public enum StatePlayer {
		LargePlayer,
		SmallPlayer
	}

	public StatePlayer statePlayer;

	private bool isMove = false;
	public bool isChange = false;
	public bool isDead = false;
	public bool isPause = false;
	private bool isWin = false;
	private bool isInvicible = false;

	private Material animateMat;

	public enum StateDead {
		Position, Enemy
	}

	private RaycastHit hit;

	/// <summary>
	/// Extra downward speed taken away when the head hits something, so a jump stops short at a
	/// ceiling.
	/// </summary>
	private float afterHitForceDown = 1f;

	private float timeDead = 0;
	private float timeVisible = 0;

	//Win Lose
	public GameObject complete;
	public GameObject TryAgain;
	public GameObject Hud;

	//Star
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;

	private PlayerManager pm;

	private bool ishide = false;

	//Sound
	public AudioClip jumpClip;
	public AudioClip powerUp;
	public AudioClip powerDown;
	public AudioClip shoot;
	public AudioClip audioDead;

	/// <summary>
	/// Handlers are added here and removed in both OnDisable and OnDestroy. Removing a delegate
	/// that is not subscribed does nothing, so the second removal is harmless.
	/// </summary>
	private void OnEnable () {
		EasyTouch.On_TouchDown += On_TouchDown;
		EasyTouch.On_TouchUp += On_TouchUp;
		EasyTouch.On_TouchStart += On_TouchStart;
	}

	// Unregister
	private void OnDisable () {
		UnsubscribeEvent();
	}

	private void OnDestroy () {
		UnsubscribeEvent();
	}
	
	void UnsubscribeEvent () {
		EasyTouch.On_TouchDown -= On_TouchDown;
		EasyTouch.On_TouchUp -= On_TouchUp;
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	void Awake () {

	}

	void Start () {
		AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_ID");
		controller = gameObject.GetComponent<CharacterController>();
		pm = gameObject.GetComponent<PlayerManager>();
		// Reading renderer.material gives this object its own material instance, so texture swaps
		// affect only this player.
		animateMat = gameObject.renderer.material;
		TryAgain.SetActive(false);
		Hud.SetActive(true);
	}

	void Update () {
		// After a win Update returns early, so movement and the timer stop. timeInGame counts
		// down, and the three ranges below never overlap: above 200 shows star3, above 150 up to
		// 200 shows star2, and 150 or less shows star1. For example, 180 shows only star2.
		if (isWin) {
			Ads();
			ishide = true;
			if(ishide == true) {
				foreach(Transform child in complete.transform) {
					child.gameObject.SetActive(true);
				}

				if(pm.timeInGame > 200) {
					foreach(Transform child in star3.transform) {
						child.gameObject.SetActive(true);
					}
				}

				if(pm.timeInGame > 150 && pm.timeInGame <= 200) {
					foreach(Transform child in star2.transform) {
						child.gameObject.SetActive(true);
					}
				}

				if(pm.timeInGame <= 150) {
					foreach(Transform child in star1.transform) {
						child.gameObject.SetActive(true);
					}
				}

				PlayerPrefs.SetInt("Life", pm.life);
				PlayerPrefs.SetInt("Coin", pm.coin);
				PlayerPrefs.SetInt("TimeLife", (int)pm.timeInGame);


				ishide = false;
			}

			return;
		}
		if (isDead) {
			Ads();
			DieAnimate();
			ShowTryAgain();
		}
		if (!isPause) {
			// The timer loses 0.01 * 3 = 0.03 per frame.
			pm.timeInGame -= deltaTime*3;
			// timeVisible reaches just over 1 after about 101 frames, and then invincibility ends.
			if (isInvicible) {
				timeVisible += deltaTime;
				if (timeVisible > 1f) {
					timeVisible = 0;
					isInvicible = false;
				}
			}

			controller.Move(moveDirection);
			
			// isChange is public and set from outside. ChangeForm clears it, so the sound and form
			// change run once per request.
			if (isChange) {
				audio.clip = powerUp;
				audio.Play();
				ChangeForm ();
			}

			if (!isMove && controller.isGrounded) {
				if(statePlayer == StatePlayer.SmallPlayer) {
					IdleAnimateNormal();
				} else {
					IdleAnimateMushroom();
				}
			}

			if (!controller.isGrounded) {
				// This compares for equality, so it matches only when the ceiling is the sole
				// contact. A 1.4 jump that bumps its head drops to 1.4 - 1 - 0.05 = 0.35.
				if (controller.collisionFlags == CollisionFlags.Above) {
					moveDirection.y -= afterHitForceDown;
				}
				moveDirection.y -= gravity * deltaTime;
			}
		}
	}

	private void ShowTryAgain() {
		// A time scale of 0 also pauses WaitForSeconds in the run coroutines. Respawn sets it back
		// to 1.
		Time.timeScale = 0;
		Hud.SetActive(false);
		TryAgain.SetActive(true);
	}

	/// <summary>
	/// Keyboard-driven animation. The sign of localScale.x flips the facing. Any case that is not
	/// "grounded with a Horizontal button held" shows the jump texture.
	/// </summary>
	public IEnumerator ControlAnimation() {
		if (controller.isGrounded && Input.GetButton ("Horizontal")) {
			if (canAnimate) {

				if (Input.GetAxis ("Horizontal") < 0) {
					transform.localScale = new Vector3 (-0.5f, 1, 1);
					if(!hasMushroom) {
						StartCoroutine (RunAnimateNormal ());
					} else {
						StartCoroutine (RunAnimateMushroom ());
					}
				} else if (Input.GetAxis ("Horizontal") > 0) {
					transform.localScale = new Vector3 (0.5f, 1, 1);
					if(!hasMushroom) {
						StartCoroutine (RunAnimateNormal ());
					} else {
						StartCoroutine (RunAnimateMushroom ());
					}
				}
			}
			
		} else {
			if(!hasMushroom) {
				JumpAnimateNormal();
			} else {
				JumpAnimateMushroom();
			}

		}

		yield return null;
	}

	/// <summary>
	/// runTex must hold at least one texture. The index wraps around, so with four frames the order
	/// is 0,1,2,3,0.
	/// </summary>
	public IEnumerator RunAnimateNormal () {
		canAnimate = false;
		yield return new WaitForSeconds (0.05f);
		animateMat.mainTexture = runTex [idRun];
		++idRun;
		if (idRun >= runTex.Length) {
			idRun = 0;
		}
		canAnimate = true;
	}

	public IEnumerator RunAnimateMushroom () {
		canAnimate = false;
		yield return new WaitForSeconds (0.05f);
		animateMat.mainTexture = runTexMushroom [idRunMushroom];
		++idRunMushroom;
		if (idRunMushroom >= runTexMushroom.Length) {
			idRunMushroom = 0;
		}
		canAnimate = true;
	}

	private void JumpAnimateNormal () {
		animateMat.mainTexture = jumpTex;
	}

	private void JumpAnimateMushroom () {
		animateMat.mainTexture = jumpTexMushroom;
	}

	private void IdleAnimateNormal () {
		animateMat.mainTexture = idleTex;
	}

	private void IdleAnimateMushroom () {
		animateMat.mainTexture = idleTexMushroom;
	}

	/// <summary>
	/// Moves with the current moveDirection and adds gravity, so the upward 1.4 set on death gives
	/// a hop followed by a fall.
	/// </summary>
	private void DieAnimate () {
		animateMat.mainTexture = dieTex;
		controller.Move(moveDirection);
		moveDirection.y -= gravity * deltaTime;
	}

	/// <summary>
	/// Reads statePlayer, which is set elsewhere. The large form turns on the mushroom textures and
	/// shooting, and the small form turns them off.
	/// </summary>
	public void ChangeForm () {
		if (statePlayer == StatePlayer.LargePlayer) {
			hasMushroom = true;
			isShoot = true;
		} else {
			hasMushroom = false;
			isShoot = false;
		}

		isChange = false;
	}

	void OnTriggerEnter (Collider col) {
		if (col.tag == "MushRoom") {
			hasMushroom = true;
		}
		if(col.tag == "Enemy") {
			if(!isInvicible) {
				// A small player dies: moves to layer 10, hides its children and hops. A large
				// player shrinks, bounces and becomes invincible instead.
				if (statePlayer == StatePlayer.SmallPlayer) {
					isDead = true;
					moveDirection.y = forceJump;
					gameObject.layer = 10;

					audio.clip = audioDead;
					audio.Play();

					foreach(Transform child in transform) {
						child.gameObject.SetActive(false);
					}
				} else {


					audio.clip = powerDown;
					audio.Play();

					statePlayer = StatePlayer.SmallPlayer;
					hasMushroom = false;
					moveDirection.y = forceJump; 
					isInvicible = true;
				}
			}
		}

		if(col.tag == "House") {
			isWin = true;
			ishide = true;
			// Unlocks the next level: with Level 3 stored, the key "4" is set to 1.
			PlayerPrefs.SetInt(""+(PlayerPrefs.GetInt("Level")+1), 1);
		}
	}

	public void AddForceJump () {
		moveDirection.y = 1f;
	}

	private void On_TouchDown (Gesture gesture) {
		GameObject pickObject = EasyTouch.GetCurrentPickedObject (gesture.fingerIndex);
		if (pickObject != null) {
			// Movement touches are ignored while dead or paused. ButtonRight and ButtonLeft set a
			// horizontal speed of 0.4 per frame and face the sprite through a localScale.x of
			// ±0.5.
			if(isDead || isPause) {
				return;
			}
			if(pickObject.name == "ButtonRight") {
				isMove = true;
				moveDirection.x = 0.4f;


				if (canAnimate) {
					transform.localScale = new Vector3 (0.5f, 1, 1);
					if(!hasMushroom) {
						StartCoroutine (RunAnimateNormal ());
					} else {
						StartCoroutine (RunAnimateMushroom ());
					}
				}
			} else if(pickObject.name == "ButtonLeft") {
				isMove = true;
				moveDirection.x = -0.4f;

				if (canAnimate) {
					transform.localScale = new Vector3 (-0.5f, 1, 1);
					if(!hasMushroom) {
						StartCoroutine (RunAnimateNormal ());
					} else {
						StartCoroutine (RunAnimateMushroom ());
					}
				}
			}
		}
	}

	private void On_TouchUp(Gesture gesture) {
		if (!isPause) {
			// A touch-up on any finger stops horizontal movement, including the release of the
			// jump or shot button.
			moveDirection.x = 0;
			isMove = false;
			if(controller.isGrounded) {
				if(statePlayer == StatePlayer.SmallPlayer) {
					IdleAnimateNormal();
				} else {
					IdleAnimateMushroom();
				}
			}
		}
	}
	
	void On_TouchStart(Gesture gesture) {
		if (gesture.pickObject != null) {
			if(isWin || isPause || isDead) {
				return;
			}
			// Jumping works only when grounded. The smoke effect spawns 3 units below the player.
			if (controller.isGrounded && gesture.pickObject.name == "ButtonJump") {
				audio.clip = jumpClip;
				audio.Play();

				Instantiate (smokeParticle, transform.position - new Vector3(0, 3f, 0), transform.rotation);
				moveDirection.y = forceJump;
				
				if(statePlayer == StatePlayer.SmallPlayer) {
					JumpAnimateNormal();
				} else {
					JumpAnimateMushroom();
				}
			}

			if(gesture.pickObject.name == "ButtonShot") {
				if(statePlayer == StatePlayer.LargePlayer) {

					audio.clip = shoot;
					audio.Play();

					objBullet = Instantiate(bullet, posShot.position, transform.rotation) as GameObject;
					// Speed is 20 times posShot's horizontal offset from the player, so its sign
					// follows the side posShot is on. An offset of 0.5 gives 10.
					objBullet.rigidbody.velocity = new Vector3((posShot.position.x - transform.position.x)*20f, 0, 0);
					objBullet.GetComponent<BulletScript>().velocityX = (posShot.position.x - transform.position.x)*20f;
				}
			}


		}
	}

	public void Respawn() {
		Time.timeScale = 1;
		isDead = false;
		Hud.SetActive(true);
		// This reads the same PlayerManager component that pm holds, so the saved Life already
		// includes this loss.
		gameObject.GetComponent<PlayerManager>().life--;
		timeDead = 0;

		PlayerPrefs.SetInt("Life", pm.life);
		PlayerPrefs.SetInt("Coin", pm.coin);
		PlayerPrefs.SetInt("TimeLife", (int)pm.timeInGame);

		Application.LoadLevel(Application.loadedLevel);
	}

	private void Ads() {
		// Called every frame while dead or won. The interstitial is shown only once it reports
		// ready.
		if(isDead || isWin) {
			if(AdMobAndroid.isInterstitalReady()) {
				AdMobAndroid.displayInterstital();
			}
		}
	}
}
