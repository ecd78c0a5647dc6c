/*
 * Holds the player's progress in two binary save files and reads a per-level tuning table from a
 * text resource, serving both to the rest of the game through getters and setters. Awake loads
 * both files, or starts with empty data when a file is missing, and then parses the table. Methods
 * that change progress edit the in-memory objects and call Save, which rewrites both files. Every
 * tuning getter reads the table row for playerData.currentPlayingLevel, so that level must lie
 * between 1 and the row count. The end-of-level method updates stars, gallery unlocks and treats
 * together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Keeps the player's saved data and the level table. Persists across scene loads; the first
/// instance to run Awake becomes current and later copies destroy themselves.
/// </summary>
public class GameDataManager : MonoBehaviour {
	
	/// <summary>
	/// Null until the first Awake runs; other scripts reach the saved data through this.
	/// </summary>
	public static GameDataManager current;
	
	private const string PLAYER_DATA_FILE = "PlayerData.dat";
	private const string PLAYER_DATA2_FILE = "PlayerData2.dat";
	private const int GALLERY_IMAGES = 15;
	private const int STARS_PER_GALLERY_IMAGE = 10;
	
	private PlayerData playerData;
	private PlayerData2 playerData2;
	private List<LevelData> levels = new List<LevelData>();
	
	void Awake() {
		// The duplicate returns before loading anything, so it never replaces the data held by
		// current.
		if( current != null && current != this ) {
			Destroy( gameObject );
			return;
		}
		DontDestroyOnLoad( gameObject );
		current = this;
		
		// Load has no catch, so an exception while reading or deserializing a file propagates out
		// of Awake before the level table is parsed.
		playerData = Load<PlayerData>(PLAYER_DATA_FILE) ?? new PlayerData();
		playerData2 = Load<PlayerData2>(PLAYER_DATA2_FILE) ?? new PlayerData2();
		LoadLevelTable();
	}
	
	private T Load<T>(string fileName) where T : class {
		string path = Application.persistentDataPath + "/" + fileName;
		if (!File.Exists(path)) {
			return null;
		}
		using (FileStream stream = File.OpenRead(path)) {
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new VersionDeserializationBinder();
			// The cast throws InvalidCastException if the file holds an object of another type.
			return (T)formatter.Deserialize(stream);
		}
	}
	
	private void Write(string fileName, object data) {
		// File.Create truncates an existing file, so each write fully replaces the previous save.
		using (FileStream stream = File.Create(Application.persistentDataPath + "/" + fileName)) {
			new BinaryFormatter().Serialize(stream, data);
		}
	}
	
	public void Save() {
		// Both files are written on every call, even when only one object changed.
		Write(PLAYER_DATA_FILE, playerData);
		Write(PLAYER_DATA2_FILE, playerData2);
	}
	
	/// <summary>
	/// The first line names LevelData fields; each later line holds one level's values in that
	/// order, comma-separated.
	/// </summary>
	private void LoadLevelTable() {
		// Resources.Load gives null for a missing resource, and table.text then throws.
		TextAsset table = (TextAsset)Resources.Load("LevelData");
		// Trimming each line also removes the carriage return left by CRLF line endings.
		string[] lines = table.text.Trim().Split('\n');
		string[] names = lines[0].Trim().Split(',');
		
		for (int i = 1; i < lines.Length; i++) {
			string[] values = lines[i].Trim().Split(',');
			LevelData level = new LevelData();
			// For a header "paddleSpeed,numberOfMisses" and a row "2.5,3", paddleSpeed becomes
			// 2.5f and numberOfMisses 3; the invariant culture reads "2.5" the same in every
			// locale. A name that is not a public field gives a null FieldInfo, and a row with
			// fewer values than names throws.
			for (int j = 0; j < names.Length; j++) {
				FieldInfo field = typeof(LevelData).GetField(names[j].Trim());
				field.SetValue(level, Convert.ChangeType(values[j].Trim(), field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
			}
			levels.Add(level);
		}
	}
	
	public LevelData GetLevelData(int level) {
		// Levels are 1-based: table row 1 is level 1, stored at index 0.
		return levels[level - 1];
	}
	
	private LevelData CurrentLevelData() {
		return GetLevelData(CurrentGameLevel());
	}
	
	public PlayerData GetPlayerData() {
		return playerData;
	}
	
	#region Progress
	public int CurrentGameLevel() {
		return playerData.currentPlayingLevel;
	}
	
	public int GetMaxLevels() {
		return levels.Count;
	}
	
	public void GoToNextLevel() {
		// Nothing caps this at GetMaxLevels(), and every tuning getter indexes the table with it.
		playerData.currentPlayingLevel++;
		if (playerData.currentPlayingLevel > playerData.maxLevelPlayed) {
			playerData.maxLevelPlayed = playerData.currentPlayingLevel;
		}
		Save();
	}
	#endregion
	
	#region Cat treats
	public int PlayerCatTreats() {
		return playerData.numberOfCatTreats;
	}
	
	public void SetNewCatTreatCount(int count) {
		playerData.numberOfCatTreats = count;
		Save();
	}
	
	public void AddCatTreats(int count) {
		SetNewCatTreatCount(playerData.numberOfCatTreats + count);
	}
	
	public void RemoveCatTreats(int count) {
		// The count is not clamped, so removing more treats than are held gives a negative count.
		SetNewCatTreatCount(playerData.numberOfCatTreats - count);
	}
	#endregion
	
	#region Paddles
	public int[] GetAllPaddlesPurchasedByPlayer() {
		// The string holds comma-separated indices, for example "0,3" gives {0, 3}; an empty
		// string makes int.Parse throw.
		return Array.ConvertAll(playerData.playerPurchasedPaddleIndexLine.Split(','), int.Parse);
	}
	
	public int GetCurrentPlayerPaddleIndex() {
		return playerData.currentPlayerPaddleIndex;
	}
	
	public bool NewPaddlePurchased(int paddleIndex) {
		if (Array.IndexOf(GetAllPaddlesPurchasedByPlayer(), paddleIndex) >= 0) {
			// A paddle already owned is rejected without saving.
			return false;
		}
		// For "0,3" and index 5 the line becomes "0,3,5".
		playerData.playerPurchasedPaddleIndexLine += "," + paddleIndex;
		Save();
		return true;
	}
	
	public bool ChangePlayerPaddleIndex(int paddleIndex) {
		if (Array.IndexOf(GetAllPaddlesPurchasedByPlayer(), paddleIndex) < 0) {
			return false;
		}
		playerData.currentPlayerPaddleIndex = paddleIndex;
		Save();
		return true;
	}
	#endregion
	
	#region Gallery and skateboard sticker
	public string GetGalleryImageString() {
		return playerData2.UnlockGalleryImages;
	}
	
	public void UpdateGalleryImageString(string galleryImages) {
		playerData2.UnlockGalleryImages = galleryImages;
		Save();
	}
	
	public int CurrentSkateboardStickerID() {
		return playerData2.SelectedSkinID;
	}
	
	public void SetSkateboardSticker(int stickerID) {
		playerData2.SelectedSkinID = stickerID;
		Save();
	}
	#endregion
	
	#region Level tuning of the current level
	public float GetPaddleSpeed() { return CurrentLevelData().paddleSpeed; }
	public float GameGravityFactor() { return CurrentLevelData().gravityFactor; }
	public int NumberOfMissesAllowedForLevel() { return CurrentLevelData().numberOfMisses; }
	public int MaxZonstersForCurrentLevel() { return CurrentLevelData().maxZonstersPerLevel; }
	public int ZonsterArrayMaxIndex() { return CurrentLevelData().zonsterArrayMaxIndex; }
	public float GetZonsterThrowSequenceMinTime() { return CurrentLevelData().zonsterThrowSequenceMinTime; }
	public float GetZonsterThrowSequenceMaxTime() { return CurrentLevelData().zonsterThorwSequenceMaxTime; }
	public float GetZonsterThrowMinimumFireInterval() { return CurrentLevelData().zonsterThrowMinInterval; }
	public float GetZonsterThrowMaximumFireInterval() { return CurrentLevelData().zonsterThrowMaxInterval; }
	public float MysteryBoxThrowProbability() { return CurrentLevelData().mysteryBoxProbability; }
	public float EightBallSpawnProbability() { return CurrentLevelData().eightBallProbability; }
	public float LevelCompleteTimeForAchievement() { return CurrentLevelData().levelCompleteTime; }
	public int NumberOfTopCats() { return CurrentLevelData().numberOfCats; }
	public float CatMovingSpeed() { return CurrentLevelData().catMovingSpeed; }
	public float CatActionChangeMinTime() { return CurrentLevelData().catActionChangeMinTime; }
	public float CatActionChangeMaxTime() { return CurrentLevelData().catActionChangeMaxTime; }
	public int CatMinimumSkullSwings() { return CurrentLevelData().minimumSkullSwings; }
	public int CatMaximumSkullSwings() { return CurrentLevelData().maximumSkullSwings; }
	public float CatWakupTimeMin() { return CurrentLevelData().catWakupTimeMin; }
	public float CatWakupTimeMax() { return CurrentLevelData().catWaleupTimeMax; }
	
	/// <summary>
	/// The table holds 0 to 1; CatAtTop compares this with a roll of 1 to 99.
	/// </summary>
	public float CatAttackPossibility() { return CurrentLevelData().catAttackPossibility * 100f; }
	#endregion
	
	/// <summary>
	/// Stars of the level just finished: 1 for finishing, 2 for levelCompleteZonsterCount in the
	/// stack, 3 for numberOfZonstersCaughtWithinTime in the stack within levelCompleteTime minutes.
	/// A star not kept before is kept now and pays its treats. Each 10 kept stars unlock the next
	/// gallery picture.
	/// </summary>
	public AchievementStarStatus[] CalculateLevelCompleteAchievements(float levelDuration, int zonstersInStack, int catTreatsInStack, out int catTreatsWon, out int unlockedStickerID) {
		LevelData level = CurrentLevelData();
		// With levelCompleteTime 2, the limit is 120 seconds, so a 119-second finish with enough
		// zonsters in the stack earns the third star.
		bool[] earned = {
			true,
			zonstersInStack >= level.levelCompleteZonsterCount,
			levelDuration <= level.levelCompleteTime * 60f && zonstersInStack >= level.numberOfZonstersCaughtWithinTime
		};
		int[] treats = {
			level.levelCompleteAchievementCatTreatCount,
			level.levelCompleteZonsterAchievementCatTreatCount,
			level.levelCompleteWithinTimeAchievementCatTreatCount
		};
		
		// The line holds one "a,b,c" flag entry per level, joined by '|'; for "1,1,0|1,0,0" on
		// level 3 the list is padded to "1,1,0|1,0,0|0,0,0".
		List<string> levelLines = new List<string>(playerData.levelAchievementLine.Split('|'));
		while (levelLines.Count < CurrentGameLevel()) {
			levelLines.Add("0,0,0");
		}
		string[] kept = levelLines[CurrentGameLevel() - 1].Split(',');
		// An empty saved line splits into a single "", so Resize fills the missing slots with
		// null, and null reads as not yet kept.
		Array.Resize(ref kept, 3);
		
		// Taken before any flag changes, so the gallery check below can see which multiples of 10
		// this call crosses.
		int starsBefore = StarCount();
		AchievementStarStatus[] status = new AchievementStarStatus[3];
		catTreatsWon = catTreatsInStack;
		for (int i = 0; i < 3; i++) {
			// A kept star never resets and pays no treats again.
			if (kept[i] == "1") {
				status[i] = AchievementStarStatus.Already_Achieved;
			} else if (earned[i]) {
				status[i] = AchievementStarStatus.Just_Achieved;
				kept[i] = "1";
				catTreatsWon += treats[i];
			} else {
				status[i] = AchievementStarStatus.Not_Achieved;
				kept[i] = "0";
			}
		}
		levelLines[CurrentGameLevel() - 1] = string.Join(",", kept);
		playerData.levelAchievementLine = string.Join("|", levelLines);
		
		unlockedStickerID = -1;
		// An empty gallery string becomes 15 null slots, each turned into "0" below.
		string[] gallery = GetGalleryImageString() == string.Empty ? new string[GALLERY_IMAGES] : GetGalleryImageString().Split(',');
		for (int k = 1; k <= GALLERY_IMAGES; k++) {
			if (gallery[k - 1] == null) {
				gallery[k - 1] = "0";
			}
			// For 9 stars before and 11 after, k = 1 crosses 10 and picture 0 unlocks, giving
			// unlockedStickerID 0. One call adds at most three stars, so it crosses at most one
			// multiple of 10; without a crossing the ID stays -1.
			if (starsBefore < k * STARS_PER_GALLERY_IMAGE && StarCount() >= k * STARS_PER_GALLERY_IMAGE && gallery[k - 1] == "0") {
				gallery[k - 1] = "1";
				unlockedStickerID = k - 1;
			}
		}
		// No Save here: AddCatTreats below calls Save, which writes the new stars and the gallery
		// string along with the treats.
		playerData2.UnlockGalleryImages = string.Join(",", gallery);
		
		AddCatTreats(catTreatsWon);
		return status;
	}
	
	private int StarCount() {
		int stars = 0;
		// Splitting on both separators counts every "1" flag across all levels.
		foreach (string star in playerData.levelAchievementLine.Split('|', ',')) {
			if (star == "1") {
				stars++;
			}
		}
		return stars;
	}
}
