/*
 * Level-select button: as a level entry it labels itself with its world and level and loads that
 * scene on click; as a world tab it slides the panel and keeps the shown world number in step with
 * its partner tab.
 */
using UnityEngine;

public class ChooseLevel : MonoBehaviour {
	public enum State {
		level,
		world1,
		world2,
	};
	public State state;
	public int id;
	private int worldId;
	private int levelId;
	public int currentWorld;
	public GameObject Obj;
	public GameObject ButtonObj;
	// Use this for initialization
	void Start () {
		if(state == State.level){
			// Seven levels per world: id 9 gives world index 1 and level 3, labelled "2 - 3".
			worldId = id / 7;
			levelId = (id % 7) + 1;
			currentWorld = 1;
			gameObject.GetComponentInChildren<UILabel>().text = string.Empty + (worldId + 1) + " - " + levelId;
		}else{
			currentWorld = 1;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnClick(){
		if(state == State.level){
			PlayerPrefs.SetInt("Level" , id);
			Application.LoadLevel(id + 1 );
		}else if(state == State.world1){
			if(currentWorld == 2){
				Obj.animation.Play("LayerLevelAnim2");
				currentWorld = 1;
				// Keeps the partner tab's copy in step so that tab won't replay the slide.
				ButtonObj.GetComponent<ChooseLevel>().currentWorld = 1;
			} 
		}else if(state == State.world2){
			if(currentWorld == 1){
				Obj.animation.Play("LayerLevelAnim1");
				currentWorld = 2;
				ButtonObj.GetComponent<ChooseLevel>().currentWorld = 2;
			}
			
		}
	}
}
