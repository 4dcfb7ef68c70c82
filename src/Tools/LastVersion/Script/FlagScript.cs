/*
 * On the player's touch, the flag disables its collider so it triggers once, saves its position
 * and the current level as a checkpoint in PlayerPrefs, and the next Update plays its child
 * animation.
 */
using UnityEngine;

public class FlagScript : MonoBehaviour {
	private bool isAnimate;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(isAnimate){
			gameObject.GetComponentInChildren<Animation>().Play();
			isAnimate = false;
		}
	}
	void OnTriggerEnter(Collider col){
		if(col.tag == "Player"){
			isAnimate = true;
			gameObject.GetComponent<BoxCollider>().enabled = false;
			PlayerPrefs.SetFloat("setX", transform.position.x);
			PlayerPrefs.SetFloat("setY", transform.position.y);
			PlayerPrefs.SetFloat("setZ", transform.position.z);
			PlayerPrefs.SetInt("CheckLevel", PlayerPrefs.GetInt("Level"));
			PlayerPrefs.SetInt("isCheckPoint", 1);
		}
	}
}
