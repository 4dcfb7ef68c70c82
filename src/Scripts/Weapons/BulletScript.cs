/*
 * Drives its object sideways at velocityX each frame and destroys it three seconds after start.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour {

	public float velocityX;

	void Start () {
		Destroy(gameObject, 3f);
	}

	void Update () {
		rigidbody.velocity = new Vector3(velocityX, 0, 0);
	}
}
