/*
 * Holds the player's saved progress through ISerializable: a formatter stores it with
 * GetObjectData and rebuilds it with the (SerializationInfo, StreamingContext) constructor. Both
 * sides must use the same key names, because GetValue throws a SerializationException for a name
 * missing from the stored data instead of falling back to a default.
 */
using System;
using System.Runtime.Serialization;

[Serializable()]
public class PlayerData : ISerializable {
	
	public int currentPlayingLevel;
	public int maxLevelPlayed;
	public int numberOfCatTreats;
	public string levelAchievementLine;
	public string playerPurchasedPaddleIndexLine;
	public int currentPlayerPaddleIndex;
	public int CampaignID;
	public string UnlockGalleryImages;
	
	/// <summary>
	/// Fresh-player defaults: level 1 reached, 20 cat treats, and the purchased-paddle line
	/// starting as "0".
	/// </summary>
	public PlayerData() {
		currentPlayingLevel = 1;
		maxLevelPlayed = 1;		
		numberOfCatTreats = 20;
		levelAchievementLine = string.Empty;
		playerPurchasedPaddleIndexLine = "0";
		currentPlayerPaddleIndex = 0;
		CampaignID = 0;
		UnlockGalleryImages = string.Empty;
	}
	
	/// <summary>
	/// Each value is read back under its own key and cast to the type it was saved as.
	/// </summary>
	public PlayerData(SerializationInfo info, StreamingContext ctxt) {
		currentPlayingLevel = (int)info.GetValue( "currentPlayingLevel", typeof(int) );	
		maxLevelPlayed = (int)info.GetValue( "maxLevelPlayed", typeof(int) );	
		numberOfCatTreats = (int)info.GetValue( "numberOfCatTreats", typeof(int) );	
		levelAchievementLine = (string)info.GetValue( "levelAchievementLine", typeof(string) );	
		playerPurchasedPaddleIndexLine = (string)info.GetValue( "playerPurchasedPaddleIndexLine", typeof(string) );	
		currentPlayerPaddleIndex = (int)info.GetValue( "currentPlayerPaddleIndex", typeof(int) );
	}
	
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
		info.AddValue( "currentPlayingLevel", currentPlayingLevel );	
		info.AddValue( "maxLevelPlayed", maxLevelPlayed );	
		info.AddValue( "numberOfCatTreats", numberOfCatTreats );
		info.AddValue( "levelAchievementLine", levelAchievementLine );
		info.AddValue( "playerPurchasedPaddleIndexLine", playerPurchasedPaddleIndexLine );	
		info.AddValue( "currentPlayerPaddleIndex", currentPlayerPaddleIndex );		
	}
	
	
}
