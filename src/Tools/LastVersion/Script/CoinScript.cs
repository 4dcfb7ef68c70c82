/*
 * Moves the coin along its local -z each frame; after coinTime seconds it adds one to the player's
 * coin count, spawns the particle and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class CoinScript : MonoBehaviour {
	
	float coinTime = 0.2f;
	private PlayerManager pm;
	
	public GameObject coinParticle;
	// Use this for initialization
	void Start () {
		pm = GameObject.Find("Player").GetComponent<PlayerManager>();
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(0,0,-1.5f);
		StartCoroutine(KillCoin());
	}
	
	IEnumerator KillCoin(){
		yield return new WaitForSeconds(coinTime);
		AddCoin();
		Instantiate(coinParticle,transform.position, transform.rotation);
		Destroy(gameObject);
	}
	void AddCoin(){
		pm.coin++;	
	}
}
