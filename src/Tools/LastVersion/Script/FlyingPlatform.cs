/*
 * Moving platform that acts only while the player is within 120 units on x. It travels in its
 * current direction and turns back toward homePosition once it strays past range, so it swings
 * back and forth across home. A "Foot" trigger marks the player as standing on it, and while that
 * holds each step moves the player by the same amount.
 */
using UnityEngine;

public class FlyingPlatform : MonoBehaviour {
 	public enum State {
		moveUp,
		moveDown,
		moveLeft,
		moveRight,
	}
	
	public State state;
	public bool isVerticle;
	public bool isHorizontal;
	
	bool isUp;
	bool isDown;
	
	private float distanceToHome;
	private float distanceToPlayer;
	
	public float range;
	public float speed;
	public GameObject homePosition;
	public GameObject player;
	
	private bool isFlying;
	/// <summary>
	/// Step per frame is speed * 0.001 and is not scaled by frame time: speed 500 moves 0.5 units
	/// each frame.
	/// </summary>
	private float deltaTime = 0.001f;
	
	
	// Use this for initialization
	void Start () {
		player = GameObject.Find("Player");
	}
	
	// Update is called once per frame
	void Update () {
		distanceToPlayer = transform.position.x - player.transform.position.x;
		distanceToPlayer = Mathf.Abs(distanceToPlayer);
		if(distanceToPlayer < 120){
			distanceToHome = Vector3.Distance(homePosition.transform.position , transform.position);
			// Direction changes only here; inside range the platform keeps its last direction and
			// overshoots home until range is exceeded on the other side.
			if(distanceToHome > range){
				GoHome();
			}
			switch(state){
			case State.moveDown:
				MoveDown();
				break;
			case State.moveLeft:
				MoveLeft();
				break;
			case State.moveRight:
				MoveRight();
				break;
			case State.moveUp:
				MoveUp();
				break;
			}
		}
		
	
	}
	void MoveUp(){
		if(isFlying){
			player.transform.position += new Vector3(0, speed * deltaTime, 0);
		}
		transform.position += new Vector3(0, speed * deltaTime, 0);
	}
	
	void MoveDown(){
		transform.position -= new Vector3(0, speed * deltaTime, 0);
		if(isFlying){
			player.transform.position -= new Vector3(0, speed * deltaTime, 0);
		}
	}
	
	void MoveLeft(){
		transform.position -= new Vector3(speed * deltaTime, 0, 0);
		if(isFlying){
			player.transform.position -= new Vector3(speed * deltaTime, 0, 0);
		}
	}
	
	void MoveRight(){
		transform.position += new Vector3(speed * deltaTime, 0, 0);
		if(isFlying){
			player.transform.position +=  new Vector3(speed * deltaTime, 0, 0);
		}
	}
	
	void GoHome(){
		if(isVerticle){
			if(transform.position.y > homePosition.transform.position.y){
				state = State.moveDown;
			}else{
				state =State.moveUp;
			}
		}
		// When both flags are set, this horizontal check runs last and its direction wins.
		if(isHorizontal){
			if(transform.position.x > homePosition.transform.position.x){
				state = State.moveLeft;
			}else{
				state = State.moveRight;
			}
		}
	}
	
	void OnTriggerEnter(Collider col){
		if(col.tag == "Foot"){
			isFlying = true;
		}
	}
	
	void OnTriggerExit(Collider col){
		if(col.tag == "Foot"){
			isFlying = false;
		}
	}
	
}
