using UnityEngine;


/// <summary>
/// This script catch the data(Sprite name) from Thumbnail Controller.
/// This Script will show the Gallery Popup Window.
/// Note: All the UI Elements are required to put for this Script.
/// </summary>
public class PopupController : MonoBehaviour 
{

	
	
	//---------------------------------------------------------------------------------------
	#region Public Variables 
	
	public GameObject popupParent, sprite_Transperancy;
	public GameObject sprite_LockMessages;
	
	public GameObject preview_V, preview_H, preview_V_Image, preview_H_Image;	// These GameObjects contains UIPanel and UI Elemens.
																				// They are shown if the player UNLOCKED the Theme.
																				
	public GameObject applyToSkateBoard;	// This object has the 'Apply To Skate Board' Button, Background and other UI Elements.
	
	
	public GameObject btn_GoToStore;
	public GameObject btn_Unlock, btn_CloseLocked;	// Unlock button is shown if user have enough cat tresa.
													// Store button is shown if user does not have ammough cat treat.
													
													
													
	public GameObject btn_ClosePreview_V, btn_ClosePreview_H;	// Click these buttons to close the preview.
	public GameObject btn_ApplySkateBoard;
	#endregion 
	//---------------------------------------------------------------------------------------
	
	
	
	
	
	//---------------------------------------------------------------------------------------
	#region Local References to the Received variables 
	public UISprite frame_Ref, star_Ref, cat_Ref;
	public UILabel earnMsg_Ref, starCountMsg_Ref, cat200Msg_Ref;
	
	#endregion
	//---------------------------------------------------------------------------------------
	
	string[] preview =
	{
						   "01_PeopleAreStrange",
						   "02_ILoveVinyl",
						   "03_StrangeBeast",

						   "04_EmilyAndTheStrangers",
						   "05_TheStrangers",
						   "06_StrangeBeasts",
						   "07_EmilyRocks",

						   "08_BadHairDay",
						   "09_TheStrangers",
						   "10_CallingAllGuitars",
						   "11_FavoriteThings",

						   "12_ReigningCats",
						   "13_TripOut",
						   "14_SwampDreams",
						   "15_StrangerAndStranger"
	};
	
	
	#region Getting the Sprite Name. 
	
	
	
	public bool updateState;
	public int skateBoardID;
	public int galleryID;

	public UILabel availableCatAmount, availableStarAmount;
	private int catTreats;

	/// <summary>
	/// Called by the Thumbnail Script.
	/// If the image is locked, the unlock message is shown (or the store button if there are not enough cat treats).
	/// If the image is unlocked, its preview and the 'Apply To Skate Board' button are shown.
	/// </summary>
	/// 

	public void ShowPopup(int ID, UISprite frame, UISprite star, UISprite cat, UILabel earnMsg, UILabel starCountMsg, UILabel cat200Msg, GameObject galleyButton)
	{
		// The gallery string holds one comma-separated "0"/"1" flag per picture, with picture ID
		// at index ID-1. For example, "0,1,0,..." means only picture 2 is unlocked.
		char[] splitter = {','};
		
		
		string me = GameDataManager.current.GetGalleryImageString();
		
		string[] meWithBug = me.Split(splitter);
		
		// Keep the clicked thumbnail's widgets so that button_Unlock can switch that thumbnail to
		// the unlocked look later.
		frame_Ref = frame;
		star_Ref = star;
		cat_Ref = cat;
		earnMsg_Ref = earnMsg;
		starCountMsg_Ref = starCountMsg;
		cat200Msg_Ref = cat200Msg;

		// Hide every panel and button first so nothing left over from the previous popup stays
		// visible.
		NGUITools.SetActive(sprite_Transperancy, true);
		NGUITools.SetActive(sprite_LockMessages, false);
		NGUITools.SetActive(preview_V, false);
		NGUITools.SetActive(preview_H, false);
		NGUITools.SetActive(preview_V_Image, false);
		NGUITools.SetActive(preview_H_Image, false); 
		NGUITools.SetActive(applyToSkateBoard, false);
		
		NGUITools.SetActive(btn_GoToStore, false);
		NGUITools.SetActive(btn_Unlock, false);
		NGUITools.SetActive(btn_CloseLocked, false);
		
		catTreats = GameDataManager.current.GetPlayerData().numberOfCatTreats;

		galleryID = ID;
		// ID is 1-based. A "0" flag means the picture is locked. The split string must have at
		// least ID entries.
		if(meWithBug[galleryID - 1] == "0")
		{
			// Unlocking costs 200 treats, the same value as ThumbnailController.requiredCatTreat.
			// HandleLockedGallery1 shows the Unlock button and HandleLockedGallery2 shows the
			// store button.
			if (catTreats >= 200) 
			{
				HandleLockedGallery1(true);
			}
			else
			{
				HandleLockedGallery2(true);
			}
			
			
			
		}
		else
		{
		// if galleryID is unlocked
			skateBoardID = ID;

		// Show 'Use On Skate Board Button'
		NGUITools.SetActive(applyToSkateBoard, true);
		
		// Pictures 7, 9, 13 and 15 use the horizontal preview panel. All others use the vertical
		// one.
		if(ID == 7 || ID == 9 || ID == 13 || ID == 15)
		{
		NGUITools.SetActive(preview_H, true);
		NGUITools.SetActive(preview_H_Image, true);
		
		// preview is in the same order as the thumbnail names, so ID-1 picks the clicked picture.
		preview_H_Image.GetComponentInChildren<UISprite>().spriteName = preview[ID-1];
			
			
		}
		else
		{
			
		NGUITools.SetActive(preview_V, true);
		NGUITools.SetActive(preview_V_Image, true);
		
			preview_V_Image.GetComponentInChildren<UISprite>().spriteName = preview[ID-1];

		}
		}
	}
	#endregion
	
	
	
	
	void Start () 
	{
		
		// Listeners are attached once here, so every button field must be assigned before Start
		// runs.
		UIEventListener.Get(btn_Unlock).onClick += button_Unlock;
		
		UIEventListener.Get(btn_GoToStore).onClick += button_Store;
		UIEventListener.Get(btn_CloseLocked).onClick += button_CloseLocked;
		UIEventListener.Get(btn_ClosePreview_V).onClick += button_ClosePreview_V;
		UIEventListener.Get(btn_ClosePreview_H).onClick += button_ClosePreview_H;
		UIEventListener.Get(btn_ApplySkateBoard).onClick += button_ApplySkateBoard;

		showingCatTreats();
	   
	}
	
	void Update () 
	{
	
	}
	
	
	void button_Unlock(GameObject button)
	{
		NGUITools.SetActive(sprite_Transperancy, false);
		HandleLockedGallery1(false);
		// Stores the "1" flag and deducts the price, so showingCatTreats below displays the new
		// total.
		generateGalleryString(galleryID);
		print("galleryID  : " + galleryID);
		
		// Give the thumbnail the same look ThumbnailController gives unlocked pictures.
		frame_Ref.spriteName = "Frame";
		star_Ref.enabled = false;
		cat_Ref.enabled = false;
		earnMsg_Ref.enabled = false;
		starCountMsg_Ref.enabled = false;
		cat200Msg_Ref.enabled = false;
		
		showingCatTreats();
		
		print("..................... " + GameDataManager.current.GetGalleryImageString());
	}
	
	void button_Store(GameObject button)
	{
		NGUITools.SetActive(sprite_Transperancy, false);
		HandleLockedGallery2(false);
		// The status is set before LoadLevel, while this scene is still running.
		GameStatusManager.current.SetGameStatus(GameStatus.GalleryToStore);
		Application.LoadLevel ("StoreMain");
		
	}
	
	/// <summary>
	/// Both locked variants share the lock message and close button, so both are hidden.
	/// </summary>
	void button_CloseLocked(GameObject button)
	{
		NGUITools.SetActive(sprite_Transperancy, false);
		HandleLockedGallery1(false);
		HandleLockedGallery2(false);
	}
	
	void button_ClosePreview_V(GameObject button)
	{
		NGUITools.SetActive(sprite_Transperancy, false);
		NGUITools.SetActive(applyToSkateBoard, false);
		NGUITools.SetActive(preview_V, false);
	}
	
	void button_ClosePreview_H(GameObject button)
	{
		NGUITools.SetActive(sprite_Transperancy, false);
		NGUITools.SetActive(applyToSkateBoard, false);
		NGUITools.SetActive(preview_H, false);
	}
	
	void button_ApplySkateBoard(GameObject button)
	{
		NGUITools.SetActive(sprite_Transperancy, false);
		NGUITools.SetActive(applyToSkateBoard, false);
		NGUITools.SetActive(preview_V, false);
		NGUITools.SetActive(preview_H, false);
		// Sticker indices are 0-based, so picture ID 1 becomes sticker 0.
		GameDataManager.current.SetSkateboardSticker(skateBoardID - 1);
	}
	


	/// <summary>
	/// Lock message with the Unlock button, used when the player has 200 or more treats.
	/// </summary>
	void HandleLockedGallery1(bool st)
	{	
		NGUITools.SetActive(sprite_LockMessages, st);
		NGUITools.SetActive(btn_Unlock, st);
		NGUITools.SetActive(btn_CloseLocked, st);
	}
	
	
	/// <summary>
	/// Lock message with the store button, used when the player has fewer than 200 treats.
	/// </summary>
	void HandleLockedGallery2(bool st)
	{
		NGUITools.SetActive(sprite_LockMessages, st);
		NGUITools.SetActive(btn_GoToStore, st);
		NGUITools.SetActive(btn_CloseLocked, st);
	}
	
	/// <summary>
	/// Rebuilds all 15 flags with the entry at ID-1 set to "1", then saves the result.
	/// </summary>
	private void generateGalleryString(int ID)
	{
		string getGalleryImageStr = GameDataManager.current.GetGalleryImageString();
		
		string[] stringArray = new string[15];
		string str = string.Empty;
		

		
		
		
		char[] splitter = {','};
		
		if(getGalleryImageStr == string.Empty)
		{
			for (int i = 0; i < 15; i++)
			{
				stringArray[i] = "0";
				stringArray[ID - 1] = "1";
				
				string comma = ","; // making sure end of a string there no comma
				str = str + stringArray[i] + comma;
			}
				
			// Drop the trailing comma: "0,...,0," becomes 15 flags joined by 14 commas.
			str = str.Substring(0, str.Length - 1); 
			
			
			
			
			GameDataManager.current.UpdateGalleryImageString(str);
		
		
		}
		else
		{
			string[] meWithBug = GameDataManager.current.GetGalleryImageString().Split(splitter);
			
			for (int i = 0; i < 15; i++)
			{
				// Copies the first 15 stored entries, so the stored string must have at least 15.
				stringArray[i] = meWithBug[i];
				stringArray[ID - 1] = "1";
				
				string comma = ","; // making sure end of a string there no comma
				str = str + stringArray[i] + comma;
			}
			
			
			str = str.Substring(0, str.Length - 1); 
			
			
			
			
			GameDataManager.current.UpdateGalleryImageString(str);
			
			int c = GameDataManager.current.GetPlayerData().numberOfCatTreats;
			print("Number of Cat Treat : "	 + c);
			
			// Deduct the 200-treat unlock price directly on the player data, and save it.
			GameDataManager.current.GetPlayerData().numberOfCatTreats = GameDataManager.current.GetPlayerData().numberOfCatTreats - 200;
			GameDataManager.current.Save();
			
			print("Number of Cat Treat New : "	 + GameDataManager.current.GetPlayerData().numberOfCatTreats);
			
		}
	}
	
	private void showingCatTreats()
	{
		int catTreats = GameDataManager.current.GetPlayerData().numberOfCatTreats;
		availableCatAmount.text = string.Empty + catTreats;
		
		availableStarAmount.text = string.Empty +  getStarCount();
	}
	
	/// <summary>
	/// levelAchievementLine is '|'-separated groups of ','-separated entries, and every "1" counts
	/// as one star. For example, "1,0,1|1" gives 3.
	/// </summary>
	private int getStarCount()
	{
		char[] splitter1 = {'|'};
		char[] splitter = {','};
		
		int starCount = 0;
		
		string[] levelLines = GameDataManager.current.GetPlayerData().levelAchievementLine.Split(splitter1);
		foreach (string levelLine in levelLines)
		{
			string[] units = levelLine.Split(splitter);
			
			foreach (string unit in units)
			{
				
				if(unit.Equals("1"))
				{
					starCount++;
				}
			}
		}
		
		print("star count " + starCount);
		
		return starCount;
	}
	
	
	
	
} // PopupController.cs
