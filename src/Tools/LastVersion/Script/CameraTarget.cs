using UnityEngine;

public class CameraTarget : MonoBehaviour {
	public Transform target;
	
	private Vector3 posCam;
	
	// Use this for initialization
	void Awake () {
	
	}
	
	void Start(){
		posCam = new Vector3(target.position.x , transform.position.y , transform.position.z);
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = new Vector3(target.position.x , posCam.y , posCam.z);
	}
}
