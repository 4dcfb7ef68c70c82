using UnityEngine;

public class GroundScript : MonoBehaviour {
	public int uTex;
	public int vTex;
	// Use this for initialization
	void Awake () {
		gameObject.renderer.material.mainTextureScale = new Vector2(uTex , vTex);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
