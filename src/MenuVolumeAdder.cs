/*
 * Fades the shared menu music back in when its scene starts.
 */
using UnityEngine;

public class MenuVolumeAdder : MonoBehaviour {	
	void Start () {
		MenuMusic.current.VolumeUp();
	}	
}
