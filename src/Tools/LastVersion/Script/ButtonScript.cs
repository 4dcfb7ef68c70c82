/*
 * Runs one action per click, chosen by the state set in the inspector: toggling sound, reloading
 * or advancing scenes, quitting, or closing the try-again panel and respawning through the
 * PlayerController found in Start.
 */
using UnityEngine;

public class ButtonScript : MonoBehaviour {
	public enum State {
		Sound,
		Restart,
		Quit,
		Menu,
		Next,
		CloseOnTryAgain,
	};
	
	public State state;
	private bool isSound = true;
	public GameObject mainCam;
	
	private PlayerController pc;
	// Use this for initialization
	void Start () {
		
		pc = GameObject.Find("Player").GetComponent<PlayerController>();
	}
	
	void OnClick () {
			
		if(state == State.Sound){
			// isSound starts true, so the first click mutes: it swaps the child sprite to the mute
			// image and disables the camera's AudioListener.
			isSound  = !isSound;
			if(!isSound){
				gameObject.GetComponentInChildren<UISprite>().spriteName = "Button_Mute";
				mainCam.GetComponent<AudioListener>().enabled = false; 	
			}else{
				gameObject.GetComponentInChildren<UISprite>().spriteName = "Button_Sound";
				mainCam.GetComponent<AudioListener>().enabled = true; 
			}
		}
		if(state == State.Restart){
			Application.LoadLevel(Application.loadedLevel);
		}
		
		if(state == State.CloseOnTryAgain){
			// Time scale is set back to 1 so the game runs again after the respawn.
			Time.timeScale = 1;
			pc.TryAgain.SetActive(false);
		    pc.Respawn();
		}
		
		if(state == State.Quit){
			Application.Quit();
		}
		
		if(state == State.Menu){
			Application.LoadLevel(0);
		}
		if(state == State.Next){
			PlayerPrefs.SetInt("Level" , PlayerPrefs.GetInt("Level") + 1);
			Application.LoadLevel(Application.loadedLevel + 1);
		}
	}
}
