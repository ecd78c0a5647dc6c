/*
 * On start, marks the game as played; back loads the "Start" scene.
 */
using UnityEngine;

public class UICredits : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		GameStatusManager.current.gamePlayed = true;
	}
	

	public void btnBack_Click() {		
		Application.LoadLevel("Start");
	}
	
}
