/*
 * Shifts the material's texture offset by the player's horizontal movement each frame, so the
 * layer scrolls with the player.
 */
using UnityEngine;

public class LayerScript : MonoBehaviour {
	public GameObject Player;
	
	private PlayerController pc;
	private float offset;
	public float deltaTime = 0.001f;
	// Use this for initialization
	void Start () {
		Player = GameObject.Find("Player");
		pc =Player.GetComponent<PlayerController>();
	}
	
	// Update is called once per frame
	void Update () {
		// Scrolling stops while the player's controller reports a side collision.
		if((pc.controller.collisionFlags & CollisionFlags.Sides) == 0){
			offset += (pc.moveDirection.x * deltaTime  )  ;
			renderer.material.SetTextureOffset("_MainTex", new Vector2(offset, 0)); 
		}
	}
}
