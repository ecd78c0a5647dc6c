using UnityEngine;

public class Thumbnail : MonoBehaviour
{
	//---------------------------------------------------------------------------------------
	#region Public Variable
	
	// We need to track listen to galleyButton object.
	public GameObject galleyButton;
	
	// We need to reference image.
	public UISprite image, frame, star, cat;
	public UILabel earnMsg, starCountMsg, cat200Msg;
	
	public UIButton thumbButtonScale;
	
	public PopupController pop;
	
	public bool isLoked;
	public bool isEmptyThumbnail;
	
	public int thumbnailID;
	
	
	#endregion
	//---------------------------------------------------------------------------------------
	
	
	/// <summary>
	/// We add a listener to galleyButton
	/// so that when it's clicked the gallery popup
	/// is shown for this thumbnail.
	/// </summary>
	void Start ()
	{
		// Clicking galleyButton opens the popup for this thumbnail.
		UIEventListener.Get(galleyButton).onClick += thumbnailclicked;
	}
	
	private void thumbnailclicked(GameObject button)
	{
		// Padding cells ignore clicks. Real thumbnails rely on pop and thumbnailID, which
		// ThumbnailController sets.
		if (isEmptyThumbnail)
		{
			print("Clicking on Empty Thumbnail");
		}
		else
		
		pop.ShowPopup(thumbnailID, frame, star, cat, earnMsg, starCountMsg, cat200Msg, galleyButton);
	}
}
