using UnityEngine;

public class ExitButton : MonoBehaviour {
	public GameObject exit_gallery;	// Reference to the GameObject containing the Close_Gallery Button script and the button image.
	

	// Use this for initialization
	void Start () {
	// Registered in Start, so exit_gallery must be assigned before the scene starts.
	UIEventListener.Get(exit_gallery).onClick += btn_exit_gallery;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void btn_exit_gallery(GameObject button)
	{
		Application.LoadLevel("Start");
	}
} // ExitButton.cs
