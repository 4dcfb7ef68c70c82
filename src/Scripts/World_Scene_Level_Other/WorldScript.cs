/*
 * Shows an AdMob interstitial once, on the first frame it is ready, and on Android loads scene 0
 * while Escape is held.
 */
using UnityEngine;

public class WorldScript : MonoBehaviour {

	public int currentWorld;

	private bool isAd = false;
	private bool isReady = false;

	void Start () {
	
	}
	
	void Update () {
		if(!isAd) {
			isReady = AdMobAndroid.isInterstitalReady();

			if(isReady) {
				AdMobAndroid.displayInterstital();
				isAd = true;
			}
		}

		if(Application.platform == RuntimePlatform.Android 
			&& Input.GetKey(KeyCode.Escape)) {
			Application.LoadLevel(0);
		}
	}
}
