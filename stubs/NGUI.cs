// Stand-in for the NGUI widgets the scripts use: a label's text and a sprite's name.
// A click is the host sending OnClick to the clicked object, as NGUI's camera does.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
}

public class UISprite : MonoBehaviour {
	public string spriteName;
}
