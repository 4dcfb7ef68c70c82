/*
 * Enemy covering four kinds picked by nameState, driven by a per-frame state machine. Nothing
 * happens while the player's PlayerController is paused or while the player is 60 or more units
 * away on x. Movement goes through the CharacterController and turns back toward homePosition
 * beyond returnHomeRanger on x. A hit from the player's foot, a brick or a bullet switches it to a
 * death state, whose handler for its kind then runs each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ocsen : MonoBehaviour {
	public enum EnemyState{
		moveLeft,
		moveRight,
		die,
		gohome,
		dieBrick,
	};
	
	public enum NameState{
		OcSen,
		Gian,
		Nhim,
		ChuonChuon,
	};
	
	public NameState nameState;
	
	public Transform homePosition;
	public Transform shell;
	public GameObject player;
	private GameObject shellObj;
	public Texture2D[] runTex;
	
	public Texture2D dieTex;
	
	/// <summary>
	/// Starts at the enum's first value, moveLeft, so the enemy first walks left.
	/// </summary>
	private EnemyState currentState;
	
	bool isRight;
	
	/// <summary>
	/// With deltaTime 0.001, the default gives 0.5 units of x per Move call, once per frame.
	/// </summary>
	public float moveSpeed =500;
	public float timeWait = 0.5f;
	public float returnHomeRanger = 10;
	private Vector3 velocity = Vector3.zero;
	private float gravity = 1;
	private float deltaTime = 0.001f;
	private Vector3 startPosition;
	private float distanceToHome;
	private float distanceToPlayer;
	
	private CharacterController controller;
	
	private Material animateMat;
	
	private int idRun;
	private bool canAnimate = true;
	
	private bool isDie;
	
	private PlayerController playerControl;
	// Use this for initialization
	void Start () {
		player = GameObject.Find("Player");
		playerControl = player.GetComponent<PlayerController>();
		startPosition = transform.position;
		controller = gameObject.GetComponent<CharacterController>();
		animateMat = gameObject.renderer.material;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(controller == null){
			return;	
		}
		
		if(playerControl.isPause){
			return;	
		}
		
		distanceToPlayer = transform.position.x - player.transform.position.x;
		distanceToPlayer = Mathf.Abs(distanceToPlayer);
		
		if(distanceToPlayer < 60){
			distanceToHome = homePosition.position.x - transform.position.x ;
			distanceToHome = Mathf.Abs(distanceToHome);
			switch(currentState){
			case EnemyState.moveLeft:
				MoveLeft();
				break;
			case EnemyState.moveRight:
				MoveRight();
				break;
			case EnemyState.die:
				Die();
				break;
			case EnemyState.dieBrick:
				DieBrick();
				break;
			}
		
			// Turns only when the enemy is more than returnHomeRanger from home on x; inside that
			// limit it keeps its last direction.
			if(distanceToHome > returnHomeRanger){
				GoHome();
			}
		}
		
		
	}
	
	void OnTriggerEnter(Collider col){
		if(col.tag == "Foot"){
			// The foot's parent object receives AddForceJump; a brick hit takes the separate
			// dieBrick path instead.
			col.transform.parent.SendMessage("AddForceJump");
			currentState = EnemyState.die;
		}	
		if(col.tag == "Brick"){
			currentState = EnemyState.dieBrick;
		}
		if(col.tag == "Bullet"){
			currentState = EnemyState.die;
		}
	}
	
	void MoveRight(){
		if(nameState == NameState.OcSen){
			// Flipping localScale x mirrors the sprite to face the move direction; OcSen uses
			// positive x for right, while Gian and Nhim use the opposite.
			transform.localScale = new Vector3(0.5f ,1.0f,0.5f);
			// Move takes a displacement, so -gravity drops the enemy 1 unit per call, and the
			// controller's collisions hold it on the ground.
			velocity.y = -gravity;
		
		}else if(nameState == NameState.Gian){
			transform.localScale = new Vector3(-0.5f ,1.0f,0.5f);
			velocity.y = -gravity;
		}else if(nameState == NameState.Nhim){
			transform.localScale = new Vector3(-0.5f, 1.0f, 0.5f);
			velocity.y = -gravity;
		}else if(nameState == NameState.ChuonChuon){
		}
		velocity.x = moveSpeed * deltaTime;
		controller.Move(velocity);
		if(canAnimate){
			StartCoroutine(RunAnimate());
		}
	}
	
	void MoveLeft(){
		if(nameState == NameState.OcSen){
			transform.localScale = new Vector3(-0.5f ,1.0f,0.5f);
			velocity.y = -gravity;
		
		}else if(nameState == NameState.Gian){
			transform.localScale = new Vector3(0.5f ,1.0f,0.4f);
			velocity.y = -gravity;
		}else if(nameState == NameState.Nhim){
			transform.localScale = new Vector3(0.5f, 1.0f, 0.5f);
			velocity.y = -gravity;
		}else if(nameState == NameState.ChuonChuon){
			transform.localScale = new Vector3(0.5f, 1.0f, 0.5f);
			// ChuonChuon keeps velocity.y at 0 and so flies level; its MoveRight branch changes
			// neither scale nor y.
			velocity.y = 0;
		}
		velocity.x = -moveSpeed * deltaTime;
		controller.Move(velocity);
		if(canAnimate){
			StartCoroutine(RunAnimate());
		}
	}
	
	void Die(){
		
		// Die runs every frame while the enemy is in range in this state, so the downward shifts
		// below repeat at 1 unit per frame.
		if(nameState == NameState.OcSen){
			Instantiate(shell, transform.position, transform.rotation);
			Destroy(gameObject);
		}else if(nameState == NameState.Gian){
			DieAnimate();
			moveSpeed = 0;
			gameObject.GetComponent<BoxCollider>().enabled = false;
			if(transform.childCount != 0){
				Destroy(transform.GetChild(0).gameObject);
			}
			gameObject.GetComponent<CharacterController>().enabled = false;
			Destroy(gameObject,0.5f);
		}else if(nameState == NameState.ChuonChuon){
			moveSpeed = 0;
			gameObject.GetComponent<BoxCollider>().enabled = false;
			gameObject.GetComponent<CharacterController>().enabled = false;
			transform.position -= new Vector3(0, gravity,0);
			Destroy(gameObject,1);
		}else if(nameState == NameState.Nhim){
			moveSpeed = 0;
			gameObject.GetComponent<BoxCollider>().enabled = false;
			gameObject.GetComponent<CharacterController>().enabled = false;
			transform.position -= new Vector3(0, gravity,0);
			
		}
	}
	
	void DieBrick(){
		if(nameState == NameState.OcSen){
			shellObj = ((Transform)Instantiate(shell, transform.position, transform.rotation)).gameObject;
			// Integer Range(-2, 1) returns -2, -1 or 0, so the shell is thrown up and to the left
			// or straight up: x of -2 gives a force of (-2000, 2000, 0).
			shellObj.rigidbody.AddForce(new Vector3(Random.Range(-2 ,1),2,0) * 1000);
			Destroy(gameObject);
		}else if(nameState == NameState.Gian){
			moveSpeed = 0;
			gameObject.GetComponent<BoxCollider>().enabled = false;
			gameObject.GetComponent<CharacterController>().enabled = false;
			Destroy(gameObject,3f);
		}else if(nameState == NameState.Nhim){
			
		}
	}
			
	void GoHome(){
		if(transform.position.x < homePosition.position.x){
			currentState = EnemyState.moveRight;
		}
		if(transform.position.x >= homePosition.position.x){
			currentState = EnemyState.moveLeft;
		}
	}
	/// <summary>
	/// Started only while canAnimate is true, so the frame changes once per timeWait; frames wrap
	/// to 0 after the last.
	/// </summary>
	IEnumerator RunAnimate(){
		canAnimate = false;
		yield return new WaitForSeconds(timeWait);
		animateMat.mainTexture = runTex[idRun];
		idRun++;
		if(idRun >= runTex.Length){
			idRun = 0;
		}
		canAnimate = true;
	}
	
	void DieAnimate(){
		animateMat.mainTexture = dieTex;
	}
}
