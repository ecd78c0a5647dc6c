/*
 * Keeps a second, separate saved record with the same ISerializable pattern: GetObjectData writes
 * three keyed values and the matching constructor reads them back.
 */
using System;
using System.Runtime.Serialization;


// only used to store Campagin Selected, Unlock Gallery and Selected Skin
[Serializable()]
public class PlayerData2 : ISerializable {
	
	public int CampaignID;
	public string UnlockGalleryImages;
	public int SelectedSkinID;
	

	
	public PlayerData2() {
		CampaignID = 0;
		UnlockGalleryImages = string.Empty;
		SelectedSkinID = -1;
	}
	
	/// <summary>
	/// Reading needs all three keys, so stored data without SelectedSkinID makes GetValue throw a
	/// SerializationException.
	/// </summary>
	public PlayerData2(SerializationInfo info, StreamingContext ctxt) {
		CampaignID = (int)info.GetValue( "CampaignID", typeof(int) );	
		UnlockGalleryImages = (string)info.GetValue( "UnlockGalleryImages", typeof(string) );
		SelectedSkinID = (int)info.GetValue( "SelectedSkinID", typeof(int) );	
		
		
	}
	
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
		info.AddValue( "CampaignID", CampaignID );	
		info.AddValue( "UnlockGalleryImages", UnlockGalleryImages );
		info.AddValue( "SelectedSkinID", SelectedSkinID );	
		
		
	}
	
	
}
