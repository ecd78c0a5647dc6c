/*
 * Runs the start menu, where each click handler loads a scene. GameStart_Click sends a player on
 * level 1 with no higher level reached to "Tutorial_1"; otherwise it sets Replay and loads
 * "CampaignSelect". Start keeps the screen awake and reveals the menu buttons one by one.
 * GameStatusManager.current.gamePlayed, which UICredits sets, decides whether the chat bubble
 * tween plays first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour {
	public UITweener 	chatBubble;

	public SpringPosition button1;
	public SpringPosition button2;
	public SpringPosition button3;
	public SpringPosition button4;
	public SpringPosition button5;
	public SpringPosition button6;
		

	public void GameStart_Click(){	
	
		
		
		if (GameDataManager.current.GetPlayerData ().currentPlayingLevel == 1
			&& GameDataManager.current.GetPlayerData ().maxLevelPlayed == 1)
				Application.LoadLevel ("Tutorial_1");		
		else {
			GameStatusManager.current.SetGameStatus(GameStatus.Replay);
			Application.LoadLevel("CampaignSelect");	
		}
		
	}

	public void SelectLevel_Click(){
		
		Application.LoadLevel("LevelSelect");		
	}

	public void Store_Click(){
		GameStatusManager.current.SetGameStatus(GameStatus.StartToStore);
		Application.LoadLevel("StoreMain");	
	}
	
	
	public void Help_Click(){
		Application.LoadLevel("Tutorial_1");
	}
	
	public void More_Click(){
		Application.LoadLevel("Credits");
	}
	
	public void Gallery_Click(){
		Application.LoadLevel("Gallery");
	}
	
	// Use this for initialization
	void Start () {
		Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;	
		AnimateChatBubble();	
	}	
	
	
    private void AnimateChatBubble() {
        // First visit: the bubble tween plays, and the buttons wait for ChatAnimationComplete.
        if (GameStatusManager.current.gamePlayed == false) { 
            chatBubble.enabled = true;
            chatBubble.Play(true);
        } else {
            // Already played: the bubble text shows at once and the button chain starts without
            // the tween.
            UILabel lbl = chatBubble.GetComponentInChildren<UILabel>();
            lbl.alpha = 1;

            button1.enabled = true;
            StartCoroutine(WaitTimer(0.1f, 1));
        }
        
    }
	
	public void ChatAnimationComplete() {
		StartCoroutine(WaitTimer(1, 0));
	}
	
	/// <summary>
	/// Each step enables one button and schedules the next 0.1 s later. Started from
	/// ChatAnimationComplete, button1 appears at 1 s, button2 at 1.1 s, and buttons 5 and 6
	/// together at 1.4 s, which ends the chain.
	/// </summary>
	private IEnumerator WaitTimer( float waitTime, int whatToCall) {
		
		yield return new WaitForSeconds(waitTime);		
		
		if( whatToCall == 0 ) {
			button1.enabled = true;
			StartCoroutine(WaitTimer(0.1f, 1));
			
		} else if( whatToCall == 1 ) { 
			button2.enabled = true;
			StartCoroutine(WaitTimer(0.1f, 2));
		} else if( whatToCall == 2 ) {
			button3.enabled = true;
			StartCoroutine(WaitTimer(0.1f, 3));
		} else if( whatToCall == 3 ) {
			button4.enabled = true;
			StartCoroutine(WaitTimer(0.1f, 4));
		} else if( whatToCall == 4 ) {
			button5.enabled = true;
			button6.enabled = true;
		}
		
	}
	
}
