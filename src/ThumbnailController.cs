/*
 * Builds the gallery grid once on start. It makes sure a saved flag string exists, creating
 * fifteen locked entries if it is empty, then splits it on commas and adds one thumbnail child per
 * flag, styled locked or unlocked, followed by two empty placeholders. Each real thumbnail gets a
 * 1-based ID and the PopupController on this same object, which it calls when clicked.
 */
using UnityEngine;


/// <summary>
/// This script elements in GalleryGrid.
/// Turn On and OFF is handled here.
/// </summary>
public class ThumbnailController : MonoBehaviour 
{
	//---------------------------------------------------------------------------------------
	#region Public Variables
	public UIGrid galleryGrid;
	public GameObject galleryThumbnail;
	
	public PopupController pop;
	
	public const int requiredCatTreat = 200;

	
	#endregion
	//---------------------------------------------------------------------------------------
	
	#region Scalling the Thumbnail
	private string[] thumbnail_ImageNames =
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

	/// <summary>
	/// Index 0 is the unlocked frame and index 1 the locked frame; index 2 is not used here.
	/// </summary>
	private string[] thumbnail_FrameName =
	{
						  "Frame", "Frame_Locked", "Frame_Active"
	};
	#endregion

	char[] spliter = {','};
	
	
	
	// Use this for initialization
	void Start () 
	{
		GameStatusManager.current.gamePlayed = true;
		
		string getGalleryImageStr = GameDataManager.current.GetGalleryImageString();
		
		string[] stringArray = new string[15];
		string str = string.Empty;
		
		if(getGalleryImageStr == string.Empty)
		{
			for (int i = 0; i < 15; i++)
			{
				stringArray[i] = "0";
				
				string comma = ","; // making sure end of a string there no comma
				str = str + stringArray[i] + comma;
			}
		
			// Drops the trailing comma, leaving fifteen comma-separated zeros.
			str = str.Substring(0, str.Length - 1); 
			
			GameDataManager.current.UpdateGalleryImageString(str);
			
			// Re-reads the stored value so the split below uses what was saved.
			getGalleryImageStr = GameDataManager.current.GetGalleryImageString();
		}
		
		
		// Replaces any inspector-assigned reference with the component on this GameObject.
		pop = gameObject.GetComponent<PopupController>();
		
		string[] galleryFlags = getGalleryImageStr.Split(spliter);
		
		// Runs Length+2 times: with 15 flags, j goes 0 to 16, and j 15 and 16 become empty
		// thumbnails.
		for(int i = galleryFlags.Length, j = 0; j <= i+1; j++)
		{
			GameObject tempGalleyThumbnail = NGUITools.AddChild(galleryGrid.gameObject, galleryThumbnail);
           	Thumbnail temp = tempGalleyThumbnail.GetComponent<Thumbnail>();
			
			if(j < i)
			{
				temp.isEmptyThumbnail = false;
				temp.pop = pop;
				temp.thumbnailID = j+1;
				temp.image.spriteName = thumbnail_ImageNames[j];
				
				
				// Only "0" counts as locked; any other value is shown as unlocked.
				if(galleryFlags[j] == "0")
				{
					temp.frame.spriteName = thumbnail_FrameName[1];
					temp.thumbButtonScale.enabled = false;
					// Locked entries show a star target of ten per position, e.g. the third
					// thumbnail shows 30.
					temp.starCountMsg.text = string.Empty + (j+1)* 10;
					
					temp.isLoked = true;
				}
				else
				{
					temp.frame.spriteName = thumbnail_FrameName[0];
					temp.star.enabled = false;
					temp.cat.enabled = false;
					temp.starCountMsg.enabled = false;
					temp.earnMsg.enabled = false;
					temp.cat200Msg.enabled = false;

					temp.isLoked = false;
				}
				
			}
			else
			{
				temp.isEmptyThumbnail = true;
				
				temp.frame.enabled = false;
				temp.image.enabled = false;
				temp.star.enabled = false;
				temp.cat.enabled = false;
				temp.starCountMsg.enabled = false;
				temp.earnMsg.enabled = false;
				temp.cat200Msg.enabled = false;
				
				temp.isLoked = false;
			}
		}
		
		
		galleryGrid.Reposition();
		
	} // Start
	
} // ThumbnailController.cs
