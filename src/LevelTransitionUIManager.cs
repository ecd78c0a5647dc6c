/*
 * Drives the end-of-level screen from the shared state in GameStatusManager.current. Start shows
 * the level change panel for four transition statuses, fills in the stars, bonus stars, cat treat
 * count and any newly unlocked sticker, then starts the star animation chain. Each button handler
 * sets a GameStatus before loading a scene, so the status is in place when that scene starts. The
 * Facebook flow runs in order: PostToFacebook opens the confirm dialog, WaitAndPostImage loads the
 * saved screenshot onto the confirm plane, and ConfirmPublishing posts it. The exit handlers
 * restore the panels.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// AnimateStars plays its clips through this object's audio, so the AudioSource must be present.
/// </summary>
[RequireComponent (typeof (AudioSource))]
public class LevelTransitionUIManager : MonoBehaviour {
	//Level change panel to be opened
	public GameObject levelChangePanel;
	public GameObject jackpotPanel;
	
	//Internet message
	public GameObject internetMessage;
	public GameObject FBConfirmDialog;
	
	//Achievement stars
	public GameObject bonusStars;
	public UISprite achievement1,achievement2,achievement3;
	public AudioClip achievement_1_Clip,achievement_2_Clip,achievement_3_Clip;
	
	//Publishing references
	private FBPublishing fbPublishing;
	private FBPublishingAndroid fbPublishingAndroid;
	public GameObject FBPublishInstance;
	public GameObject FBPublishConfirmPlane;
	public UILabel FBMessage;
	public GameObject FBPublishBtn;
	//Achievements
	public UILabel lblCatTreatsWon;

	public UIImageButton BtnHome;
	//Gallery unlock
	public GameObject stickerPanel;
	public UISprite stickerImage;
	public UIAtlas stickerAtlas;

	public UISprite FBLoadingCats;
	/// <summary>
	/// Set on the first PostToFacebook and never cleared in this class, so the loading image is
	/// switched on by that first call only.
	/// </summary>
	private bool isLoadingImageShown;
	
	// Use this for initialization
	void Start () {
		// Both publishers come from the same object. PostToFacebook checks only fbPublishing,
		// while ConfirmPublishing calls fbPublishingAndroid.
		fbPublishing=FBPublishInstance.GetComponent<FBPublishing>();
		fbPublishingAndroid=FBPublishInstance.GetComponent<FBPublishingAndroid>();
		
		//Deactivating all the level up panels
		NGUITools.SetActive(levelChangePanel,false);
		NGUITools.SetActive(internetMessage,false);
		
		if(GameStatusManager.current.GetGameStatus()==GameStatus.LevelTransition ||
		   GameStatusManager.current.GetGameStatus()==GameStatus.ReturningFromJackpot ||
		   GameStatusManager.current.GetGameStatus()==GameStatus.StoreToLevelTransition ||
		   GameStatusManager.current.GetGameStatus()==GameStatus.FBToLevelTransition){			
			ShowLevelChangePanel();
			
			// Once the jackpot has been played, its panel stays hidden when this screen shows
			// again.
			if(GameStatusManager.current.jackpotPlayed){
				NGUITools.SetActive(jackpotPanel,false);
			}
		}
		
		// The event reports the level one below CurrentGameLevel(), e.g. level 5 gives
		// "ZH_NextLevel:4".
		if(GameStatusManager.current.GetGameStatus()==GameStatus.LevelTransition){
			//Posting Design event to gameanalytics
			GA.API.Design.NewEvent("ZH_NextLevel:"+ (GameDataManager.current.CurrentGameLevel()-1) );
		}
		
		// Bonus stars show only if the jackpot has not been played and the third star was earned in
		// this play.
		if(GameStatusManager.current.jackpotPlayed==false && GameStatusManager.current.starDisplayInfo[2]==AchievementStarStatus.Just_Achieved){
			NGUITools.SetActive(bonusStars,true);
		}else{
			NGUITools.SetActive(bonusStars,false);
		}
		
		GetCatTreatAchievementData();
		CheckForGalleryUnlock();
	}
	
	private void GetCatTreatAchievementData(){
		lblCatTreatsWon.text=""+GameStatusManager.current.numberOfCatTreatsWonInStack;
	}
	
	void Update () {
	}
	
	void CheckForGalleryUnlock(){
		// A value of -1 means no sticker was unlocked. Sprite names count from 1, so ID 0 shows
		// "Sticker_Thumbnails_1". Enabling SpringPosition makes the panel spring into view.
		if(GameStatusManager.current.unlockedStickerID!=-1){
			stickerImage.atlas=stickerAtlas;
			stickerImage.spriteName="Sticker_Thumbnails_"+(GameStatusManager.current.unlockedStickerID+1);
			stickerPanel.GetComponent<SpringPosition>().enabled=true;
		}
		// The ID is reset even when nothing was unlocked, so a sticker is announced only once.
		GameStatusManager.current.unlockedStickerID=-1;
	}
	
	String FormatTime(float timer1){	
		// Example: 125.7 seconds gives 2 minutes and 5 seconds, formatted as "2:05".
		int minutes = Mathf.FloorToInt(timer1/60F);
		int seconds = Mathf.FloorToInt(timer1 - minutes * 60);
		string niceTime = string.Format("{0:0}:{1:00}", minutes, seconds);
		
		return niceTime;
	}
	
	void ShowLevelChangePanel(){
		NGUITools.SetActive(levelChangePanel,true);
		// Sprites are set before the animation chain starts, so stars that are not animated
		// already show their final state.
		DisplayAchievementStars();
		AnimateStars(1);
	}
	
	public void LevelUp_Replay_Click(){
		
		print(GameDataManager.current.GetPlayerData().currentPlayingLevel+" "+GameDataManager.current.GetMaxLevels());
		
		// The saved level drops by one except at level 1, and except at the last level when
		// playingLastLevel is set. With 20 levels, 5 becomes 4 and 1 stays 1.
		if((GameDataManager.current.GetPlayerData().currentPlayingLevel>1 && GameDataManager.current.GetPlayerData().currentPlayingLevel<GameDataManager.current.GetMaxLevels()) ||
			(GameDataManager.current.GetPlayerData().currentPlayingLevel==GameDataManager.current.GetMaxLevels() && GameStatusManager.current.playingLastLevel==false)){
			GameDataManager.current.GetPlayerData().currentPlayingLevel-=1;
			print("LevelUp_Replay_Click");
			GameDataManager.current.Save();
		}
		GameStatusManager.current.SetGameStatus(GameStatus.Replay);
		Application.LoadLevel("Game");
	}
	
	public void LevelUp_NextLevel_Click(){		
		GameStatusManager.current.SetGameStatus(GameStatus.NextLevel);
		Application.LoadLevel("Game");
	}

	public void btnHome_Click(){		
		Application.LoadLevel("Start");
	}
	
	public void LevelUp_PlayJackpot_Click(){		
		GameStatusManager.current.SetGameStatus(GameStatus.PlayJackpot);
		Application.LoadLevel("JackpotMachine");
	}
	
	public void LevelUp_GoToStore(){
		GameStatusManager.current.SetGameStatus(GameStatus.LevelTransitionToStore);
		Application.LoadLevel("StoreMain");
	}
	
	void DisplayAchievementStars(){
		// The array is indexed 0 to 2 here, one entry per star, so it needs at least three
		// entries.
		AchievementStarStatus[] starStatusArray=GameStatusManager.current.CurrentLevelAchievementStarStatus();
		
			// Just_Achieved and Already_Achieved both show a full star.
			if(starStatusArray[0]==AchievementStarStatus.Just_Achieved || starStatusArray[0]==AchievementStarStatus.Already_Achieved){
				achievement1.spriteName="achiev_starFull";
			}else{
				achievement1.spriteName="achiev_starEmpty";
			}
			
			if(starStatusArray[1]==AchievementStarStatus.Just_Achieved || starStatusArray[1]==AchievementStarStatus.Already_Achieved){
				achievement2.spriteName="achiev_starFull";
			}else{
				achievement2.spriteName="achiev_starEmpty";
			}
			
			// Here Just_Achieved and Already_Achieved give the same full sprite, like the first
			// two stars.
			if(starStatusArray[2]==AchievementStarStatus.Just_Achieved){
				achievement3.spriteName="achiev_starFull";
			}else if(starStatusArray[2]==AchievementStarStatus.Already_Achieved){
				achievement3.spriteName="achiev_starFull";
			}else{
				achievement3.spriteName="achiev_starEmpty";
			}
	}
	
	/// <summary>
	/// Runs only in the LevelTransition state. Stars not just achieved are skipped straight to the
	/// next one. After an animated star, the next step waits for the length of its "StarAnimation"
	/// clip, so each star's Animation must have that clip. Star 3 ends the chain.
	/// </summary>
	void AnimateStars(int animationLevel){
		if(GameStatusManager.current.GetGameStatus()==GameStatus.LevelTransition){
			AchievementStarStatus[] starStatusArray=GameStatusManager.current.CurrentLevelAchievementStarStatus();

			if(animationLevel==1){
				if(starStatusArray[0]==AchievementStarStatus.Just_Achieved){
					Animation animComp=achievement1.GetComponent<Animation>();

					// The clip plays at a tenth of the source volume, through the AudioSource the
					// class requires.
					audio.PlayOneShot(achievement_1_Clip,0.1f);
					animComp.Play();
					// The coroutine is started by name with the clip length. For a 0.5 second
					// clip, star 2 begins 0.5 seconds after star 1.
					StartCoroutine("DelayPlayingAnim2",animComp.GetClip("StarAnimation").length);
				}else{
					// A star not just achieved is skipped at once by recursion, with no delay.
					AnimateStars(2);
				}
				
			}else if(animationLevel==2){
				if(starStatusArray[1]==AchievementStarStatus.Just_Achieved){
					Animation animComp=achievement2.GetComponent<Animation>();

					audio.PlayOneShot(achievement_2_Clip,0.1f);
					animComp.Play();
					StartCoroutine("DelayPlayingAnim3",animComp.GetClip("StarAnimation").length);
				}else{
					AnimateStars(3);
				}
				
			}else if(animationLevel==3){				
				if(starStatusArray[2]==AchievementStarStatus.Just_Achieved){
					Animation animComp=achievement3.GetComponent<Animation>();
					
					audio.PlayOneShot(achievement_3_Clip,0.1f);
					animComp.Play();
				}
			}
		}
	}
	
	/// <summary>
	/// Resumes the chain at star 2 once the first star's clip has finished.
	/// </summary>
	IEnumerator DelayPlayingAnim2(float tm){
		yield return new WaitForSeconds(tm);
		AnimateStars(2);
	}
	
	/// <summary>
	/// Resumes the chain at star 3 once the second star's clip has finished.
	/// </summary>
	IEnumerator DelayPlayingAnim3(float tm){
		yield return new WaitForSeconds(tm);
		AnimateStars(3);
	}
	
	/// <summary>
	/// Restores the prompt text and the publish button that ConfirmPublishing changed, so the next
	/// attempt starts from the question again.
	/// </summary>
	public void Internet_Exit_Click(){
		NGUITools.SetActive(levelChangePanel,true);
		NGUITools.SetActive(internetMessage,false);
		NGUITools.SetActive(FBConfirmDialog,false);
		NGUITools.SetActive(FBLoadingCats.gameObject,false);
		FBMessage.text="Do you want to share your stack progress\n with your Facebook friends ?";
		FBPublishBtn.SetActive(true);
	}
	
	/// <summary>
	/// Brings back BtnHome, which PostToFacebook hid. The message text and the publish button are
	/// left as they are.
	/// </summary>
	public void FBConfirm_Exit_Click(){
		NGUITools.SetActive(levelChangePanel,true);
		NGUITools.SetActive(internetMessage,false);
		NGUITools.SetActive(FBConfirmDialog,false);
		NGUITools.SetActive(BtnHome.gameObject,true);
	}
	
	public void PostToFacebook(){
		// A Unity object tests false when the component is missing, so nothing happens without
		// FBPublishing on FBPublishInstance.
		if(fbPublishing){
			NGUITools.SetActive(internetMessage,false);
			NGUITools.SetActive(levelChangePanel,false);
			NGUITools.SetActive(FBConfirmDialog,true);
			NGUITools.SetActive(BtnHome.gameObject,false);
			if (!isLoadingImageShown){
				NGUITools.SetActive(FBLoadingCats.gameObject,true);
			}
			isLoadingImageShown=true;
			StartCoroutine(WaitAndPostImage());
		}
	}
	
	public void ConfirmPublishing(){
		NGUITools.SetActive(FBPublishBtn,false);
		FBMessage.text="Publishing, please wait...";
		Debug.Log("Poasint Android");
		// Only the file name is passed along with the caption. The full persistentDataPath path is
		// built in WaitAndPostImage.
		fbPublishingAndroid.PostImageToFacebook(GameStatusManager.SCREENSHOT_FILENAME_STATISTICS,"Stack 'em high on Emily The Strange: Zonster Heights");
	}
	
	IEnumerator WaitAndPostImage(){
		// Waits two seconds before reading the screenshot file.
		yield return new WaitForSeconds(2f);
				
		string pathToImage = Application.persistentDataPath + "/" + GameStatusManager.SCREENSHOT_FILENAME_STATISTICS;
		Debug.Log(pathToImage);
		
		// If the file is missing, the coroutine logs an error and ends, and the loading image
		// stays on.
		if(File.Exists(pathToImage)==false){
			Debug.LogError("there is no screenshot avaialable at path: "+pathToImage);
			yield break;
		}
		
		byte[] bytes = File.ReadAllBytes(pathToImage);
		// The 665x512 size is provisional. LoadImage resizes the texture to match the image it
		// decodes.
		Texture2D tex = new Texture2D(665,512);
		tex.LoadImage(bytes);
			
		FBPublishConfirmPlane.renderer.material.mainTexture=tex;
		NGUITools.SetActive(FBLoadingCats.gameObject,false);
	}
}
