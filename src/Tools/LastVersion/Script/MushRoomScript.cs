/*
 * When the player touches the mushroom, it sets the player's state to LargePlayer, sets isChange
 * on PlayerController, and destroys itself.
 */
using UnityEngine;

public class MushRoomScript : MonoBehaviour {
	bool mushRoomDirection;
	
	public GameObject player;
	// Use this for initialization
	void Start () {
		player = GameObject.Find("Player");
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider col){
		if(col.tag == "Player"){
			mushRoomDirection = !mushRoomDirection;
			player.GetComponent<PlayerController>().statePlayer = PlayerController.StatePlayer.LargePlayer;
			player.GetComponent<PlayerController>().isChange = true;
			Destroy(gameObject);
		}
	}
}
