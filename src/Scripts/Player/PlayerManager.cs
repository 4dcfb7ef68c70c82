/*
 * Restores a saved checkpoint position, loads lives and coins from PlayerPrefs, then each frame
 * trades 100 coins for a life and flags the PlayerController dead on falling or when the timer
 * reaches zero.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour {

	public int coin;
	public int life;
	private PlayerController player;

	public float timeInGame = 300f;

	private void Awake() {
		if(PlayerPrefs.GetInt("Life") >= 0 && PlayerPrefs.GetInt("isCheckPoint") == 1 && PlayerPrefs.GetInt("CheckLevel") == PlayerPrefs.GetInt("Level")) {
			transform.position = new Vector3(PlayerPrefs.GetFloat("setX"), PlayerPrefs.GetFloat("setY"), PlayerPrefs.GetFloat("setZ"));
		}
	}

	void Start () {
		player = gameObject.GetComponent<PlayerController>();

		if (PlayerPrefs.GetInt ("Life") < 0) {
			PlayerPrefs.SetInt("isCheckPoint", 0);
			life = 3;
		} else {
			life = PlayerPrefs.GetInt("Life");
		}
		coin = PlayerPrefs.GetInt("Coin");
		timeInGame = 300;
	}
	
	void Update () {
		if(coin >= 100) {
			coin = 0;
			life++;
		}

		// The cast truncates toward zero, so a timer of 0.9 already counts as zero and triggers
		// death.
		if(transform.position.y < -50 || (int)timeInGame == 0) {
			Dead();
		}
	}

	private void Dead () {
		player.isDead = true;
	}
}
