/*
 * Keeps this UILabel showing one PlayerManager value, picked by state: coins, lives or time in
 * game.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour {
	public enum State {
		Coin,
		Life,
		TimeLife,
	};
	public State state;
	
	public GameObject player;
	
	private PlayerManager pm;
	// Use this for initialization
	void Start () {
		player = GameObject.Find("Player");
		pm = player.GetComponent<PlayerManager>();
		// Start writes the coin count whatever the state; Update then overwrites it every frame.
		gameObject.GetComponent<UILabel>().text = pm.coin.ToString() ;
	}
	
	// Update is called once per frame
	void Update () {
		if(state == State.Coin){
			gameObject.GetComponent<UILabel>().text = pm.coin.ToString() ;
		} else if(state == State.Life){
			gameObject.GetComponent<UILabel>().text = pm.life.ToString() ;
		} else if(state == State.TimeLife){
			// The cast truncates, so 12.9 seconds shows as 12.
			gameObject.GetComponent<UILabel>().text = ((int)pm.timeInGame).ToString() ;
		}
	}
}
