using UnityEngine;

public class CactapusScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider col){
		if(col.tag == "Bullet"){
			Destroy(gameObject);
		}
	}
}
