/*
 * Plays this object's Animation on StartAnimation, and AnimCompleted passes StartAnimation by
 * message to nextAnimToCall, so linked objects play in turn; both loaders open the Start scene.
 */
using UnityEngine;
using System.Collections;

public class AnimEventCaller : MonoBehaviour {
	public GameObject nextAnimToCall;
		
	public void StartAnimation(){
		gameObject.GetComponent<Animation>().Play();
	}
	
	public void AnimCompleted(){
		if(nextAnimToCall!=null){
			nextAnimToCall.SendMessage("StartAnimation");
		}
	}
	
	/// <summary>
	/// The delay is in seconds and is waited out by a coroutine before the scene loads.
	/// </summary>
	public void LoadStartScene(float delay){
		StartCoroutine(DelayFuntion(delay));
	}
	
	public void LoadIntroScene(){
		Application.LoadLevel("Start");
	}
	
	IEnumerator DelayFuntion(float delay){
		yield return new WaitForSeconds(delay);
		
		Application.LoadLevel("Start");
	}
}
