using UnityEngine;

public enum GameStatus {
	NotStarted, Running, GameOver, Loose, LevelTransition, NextLevel, BackgroundScrolling, Replay,
	PlayJackpot, LevelTransitionToStore, ReturningFromJackpot, StoreToLevelTransition,
	FBToLevelTransition, GalleryToStore, StartToStore
}

// Just_Achieved (0) is a star earned in this play.
public enum AchievementStarStatus {
	Just_Achieved, Already_Achieved, Not_Achieved
}

/// <summary>
/// Persists across scene loads; the first instance to run Awake becomes current and later copies
/// destroy themselves.
/// </summary>
public class GameStatusManager : MonoBehaviour {
	
	// singleton static variable for class
	public static GameStatusManager current;
	
	public static string SCREENSHOT_FILENAME = "ScreenShot.png";	
	public static string SCREENSHOT_FILENAME_STATISTICS = "ScreenShot.png";

    GameStatus gameStatus;
	
	public bool gamePlayed;

    public bool playingLastLevel;

    public bool jackpotPlayed;

    public int numberOfCatTreatsWonInStack;

	public bool gameBackgroundMusicOn;
	
	public int unlockedStickerID;
	
	/// <summary>
	/// Three entries, one per star for the current level; callers get this same array, not a copy.
	/// </summary>
	public AchievementStarStatus[] starDisplayInfo = new AchievementStarStatus[] {AchievementStarStatus.Not_Achieved, AchievementStarStatus.Not_Achieved, AchievementStarStatus.Not_Achieved};
	
	// Put in Awake() Callback function be called before Start(), after Instantiation
 	void Awake() {
		
		// if current is NULL, then no instance of current exists. 
		if( current != null && current != this ) {
			
			// Destroy the newly created object
			Destroy( gameObject );
			
		} else {
			// Make this gameobject the singleton instance (only once)
			DontDestroyOnLoad( gameObject );			
			current = this;
		}
		
		// Runs even on a duplicate being destroyed, but only touches that duplicate's own fields,
		// not current's.
		gameStatus = GameStatus.NotStarted;
		
		gamePlayed = false;
		gameBackgroundMusicOn = true;
	}
	
	public GameStatus GetGameStatus() {
		return gameStatus;
	}
	
	public bool GameNotStarted() {
		return (gameStatus == GameStatus.NotStarted);
	}
	
	public bool IsGameRunning() {
		return (gameStatus == GameStatus.Running);
	}
	
	public void SetGameStatus(GameStatus newStatus) {
		gameStatus = newStatus;
	}
	
	public AchievementStarStatus[] CurrentLevelAchievementStarStatus() {
		return starDisplayInfo;
	}
}
