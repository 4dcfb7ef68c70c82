/*
 * Shows the children of either lockObj or unLockObj, depending on the PlayerPrefs int stored under
 * this id.
 */
using UnityEngine;

public class LockScript : MonoBehaviour {
	public GameObject lockObj;
	public GameObject unLockObj;
	
	public int id;
	// Use this for initialization
	void Start () {
		// The key is the id as text, so id 3 reads key "3"; 0 shows the locked children, 1 the
		// unlocked ones, and any other value changes nothing.
		if(PlayerPrefs.GetInt(string.Empty + id) == 0){
			foreach(Transform child in lockObj.transform){
				child.gameObject.SetActive(true);	
			}
			
			foreach(Transform child in unLockObj.transform){
				child.gameObject.SetActive(false);	
			}
		}else if(PlayerPrefs.GetInt(string.Empty + id) == 1){
			foreach(Transform child in lockObj.transform){
				child.gameObject.SetActive(false);	
			}
			
			foreach(Transform child in unLockObj.transform){
				child.gameObject.SetActive(true);	
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
