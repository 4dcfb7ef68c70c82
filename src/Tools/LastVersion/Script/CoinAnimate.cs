/*
 * Coin that animates by swapping textures once the player is within 60 units on x. On touching the
 * player it adds one to the player's coin count, spawns a pickup effect and removes itself.
 */
using UnityEngine;
using System.Collections;

public class CoinAnimate : MonoBehaviour {
	private int idAnimate;
	public Texture2D[] animateTex;
	private bool direction;
	private bool canAnimate = true;
	private Material animateMat;
	public GameObject player;
	public GameObject coinParticle;
	
	private float distanceToPlayer;
	
	private Transform myTransform;
	private PlayerManager pm;
	
	// Use this for initialization
	void Start () {
		animateMat = gameObject.renderer.material;	
		player = GameObject.Find("Player");
		pm = player.GetComponent<PlayerManager>();
		myTransform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		distanceToPlayer = myTransform.position.x - player.transform.position.x;
		distanceToPlayer = Mathf.Abs(distanceToPlayer);
		if(distanceToPlayer < 60 && canAnimate){
			// canAnimate blocks new coroutines until the running one ends, so the texture changes
			// at most once every 0.2 s.
			StartCoroutine(AnimateCoin());
		}
	}
	
	public IEnumerator AnimateCoin(){
		canAnimate = false;
		yield return new WaitForSeconds(0.2f);
		animateMat.mainTexture = animateTex[idAnimate];
		if(!direction){
			idAnimate++;
			// The frames play back and forth: with four textures the indices run
			// 0,1,2,3,2,1,2,3..., so index 0 shows only once.
			if(idAnimate >= animateTex.Length -1){
				direction = !direction;	
			}
		}else{
			idAnimate--;
			if(idAnimate <= 1){
				direction = !direction;
			}
		}
		canAnimate = true;
	}
	void AddCoin(){
		pm.coin++;	
	}
	
	void OnTriggerEnter(Collider col){
		if(col.tag == "Player"){
			AddCoin();
			Instantiate(coinParticle,myTransform.position, transform.rotation);
			Destroy(gameObject);
		}
	}
}
