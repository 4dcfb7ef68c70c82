// Stand-in for the EasyTouch plug-in: the host puts fingers down on objects (Touch) and lifts them
// (Release); the component in the scene raises On_TouchStart once, On_TouchDown each frame while a
// finger is held, and On_TouchUp when it is lifted.
using System.Collections.Generic;
using UnityEngine;

public class Gesture {
	public int fingerIndex;
	public GameObject pickObject;
	internal bool started, lifted;
}

public class EasyTouch : MonoBehaviour {
	public delegate void TouchHandler (Gesture gesture);
	public static event TouchHandler On_TouchStart;
	public static event TouchHandler On_TouchDown;
	public static event TouchHandler On_TouchUp;

	static List<Gesture> fingers = new List<Gesture>();

	public static void Touch (GameObject obj) {
		int index = 0;
		while (fingers.Exists(g => g.fingerIndex == index)) index++;
		fingers.Add(new Gesture { fingerIndex = index, pickObject = obj });
	}
	public static void Release () { foreach (Gesture g in fingers) g.lifted = true; }

	public static GameObject GetCurrentPickedObject (int fingerIndex) {
		Gesture finger = fingers.Find(g => g.fingerIndex == fingerIndex);
		return finger != null ? finger.pickObject : null;
	}

	void Update () {
		foreach (Gesture g in fingers.ToArray()) {
			if (!g.started) {
				g.started = true;
				if (On_TouchStart != null) On_TouchStart(g);
			} else if (On_TouchDown != null) {
				On_TouchDown(g);
			}
			if (g.lifted && On_TouchUp != null) On_TouchUp(g);
		}
		fingers.RemoveAll(g => g.lifted);
	}
}
