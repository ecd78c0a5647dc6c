/*
 * Places the door at 85% of screen height, at x 0 for left or the screen width for right, keeping
 * its z.
 */
using UnityEngine;

public enum EmilyDoorSide {
	left, right
}

public class EmilyDoorPosition : MonoBehaviour {
	public EmilyDoorSide doorSide;
	private float positionPctFromBottom = 0.80f; 
	
	// Use this for initialization
	void Start () {
		// Example: screen height 10 gives y 8.5.
		float heightValue = CameraZoom.GetScreenHeight() * 0.85f;
		if (doorSide == EmilyDoorSide.left) {
			this.gameObject.transform.position = new Vector3 (0.0f, heightValue, this.gameObject.transform.position.z);
		}
		else {
	 		this.gameObject.transform.position = new Vector3 (CameraZoom.GetScreenWidth(), heightValue, this.gameObject.transform.position.z);
		}
	}
}
