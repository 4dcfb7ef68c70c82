/*
 * Loops a flag's texture frames forever, one frame every 0.1 s, wrapping back to the first after
 * the last.
 */
using UnityEngine;
using System.Collections;

public class FlagChildScript : MonoBehaviour {
	private int idAnimate;
	public Texture2D[] animateTex;
	private bool canAnimate = true;
	private Material animateMat;
	public float timewait;
	// Use this for initialization
	void Start () {
		animateMat = gameObject.renderer.material;	
	}
	
	// Update is called once per frame
	void Update () {
		// canAnimate keeps only one AnimateFlag coroutine running at a time.
		if(canAnimate){
			StartCoroutine(AnimateFlag());
		}
	}
	
	public IEnumerator AnimateFlag(){
		canAnimate = false;
		yield return new WaitForSeconds(0.1f);
		animateMat.mainTexture = animateTex[idAnimate];
		idAnimate++;
		if(idAnimate >= animateTex.Length){
			idAnimate =0;	
		}
		canAnimate = true;
	}
}
