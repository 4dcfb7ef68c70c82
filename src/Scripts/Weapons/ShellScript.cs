/*
 * Touched by a Foot, Body or Brick trigger, the shell is knocked away, stops colliding, spins each
 * frame and is destroyed after three seconds.
 */
using UnityEngine;

public class ShellScript : MonoBehaviour {

	private Vector3 direction;

	private bool isRotate = false;

	void Start () {
	
	}

	void Update () {
		if(isRotate) {
			transform.RotateAroundLocal(Vector3.forward, 0.5f);
		}
	}

	private void OnTriggerEnter(Collider col) {
		if(col.tag == "Foot" || col.tag == "Body" || col.tag == "Brick") {
			Destroy(gameObject, 3f);
			// Force points away from the other collider, plus an upward push.
			if(col.transform.position.x < transform.position.x) {
				gameObject.rigidbody.AddForce(new Vector3(1, 2, 0) * 1000);
				gameObject.GetComponent<BoxCollider>().enabled = false;
				isRotate = true;
			} else {
				gameObject.rigidbody.AddForce(new Vector3(-1, 2, 0) * 1000);
				gameObject.GetComponent<BoxCollider>().enabled = false;
				isRotate = true;
			}
		}
	}
}
