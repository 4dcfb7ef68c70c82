using UnityEngine;

public class CloudScript : MonoBehaviour {
	private float offset;
	public float deltaTime = 0.0001f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		offset += deltaTime;
		renderer.material.SetTextureOffset("_MainTex", new Vector2(offset, 0)); 
		
	}
}
