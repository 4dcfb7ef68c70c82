using UnityEngine;

public class GameManager : MonoBehaviour {
	// Use this for initialization
	void Awake () {
	
	}
	
	// Use this for initialization
	void Start () {
		for(int i = 1; i < 12; i++){
			if(PlayerPrefs.GetString("i") == null){
				PlayerPrefs.SetInt("i" ,0);	
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Application.platform == RuntimePlatform.Android) {
            if (Input.GetKey(KeyCode.Escape)) {
                Application.Quit();
                return;
            }
		}
	}
}
