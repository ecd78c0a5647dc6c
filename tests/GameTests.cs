using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests : PlayerTest
{
	static AudioSource Music { get { return Find("GameAudio").GetComponents<AudioSource>()[1]; } }

	[Fact]
	public void TheCameraSetsThePlayAreaAndTheLevelBackgroundIsLaidOut()
	{
		PlayLevel(1);
		Assert.Equal(1024f, CameraZoom.GetScreenWidth());
		Assert.Equal(768f, CameraZoom.GetScreenHeight());
		Assert.Equal(-76.8f, Find("Bound_Floor").transform.position.y, 2);
		Assert.Equal(768f * 0.85f + 5f, Find("Bound_Win_Margin").transform.position.y, 2);
		Assert.Equal(1536f, Find("Bound_Wall_Right").transform.position.x);
		Assert.NotNull(Find("backstrip_top_0"));
		Assert.NotNull(Find("backstrip_top_bar"));
		Assert.Single(GameObject.FindGameObjectsWithTag("tag_TopCat"));
	}

	[Fact]
	public void GoingOnToANewBackgroundScrollsItInBeforeTheTopCatsAppear()
	{
		Run("load Start");
		Saved.currentPlayingLevel = Saved.maxLevelPlayed = 4;
		GameStatusManager.current.SetGameStatus(GameStatus.NextLevel);
		Run("load Game");
		Assert.Equal(GameStatus.BackgroundScrolling, Status);
		Assert.Empty(GameObject.FindGameObjectsWithTag("tag_TopCat"));
		Transform incoming = Find("backstrip_back").transform;
		float start = incoming.position.y;
		Assert.True(Until(() => Status == GameStatus.Running, 600));
		Assert.True(incoming.position.y < start);
		Assert.Null(Find("backstrip_top_0"));
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("tag_TopCat"));
	}

	[Fact]
	public void TheEquippedBoardMovesWithTheTiltAndStaysOnTheScreen()
	{
		Run("load Start");
		Saved.playerPurchasedPaddleIndexLine = "0,2";
		Saved.currentPlayerPaddleIndex = 2;
		PlayLevel(1);
		Assert.Equal("Skateboard_3(Clone)", Board.name);
		Assert.Equal(16, Find("Sticker").GetComponent<tk2dSpriteAnimator>().CurrentFrame);
		float x = Board.transform.position.x;
		Run("tilt 0.1", "frames 1");
		// 0.1 tilt x 1/60 s x 600 x 4, times the level's speed 1 and the third board's 1.5.
		Assert.Equal(x + 6f, Board.transform.position.x, 2);
		Assert.NotEqual(Quaternion.identity.z, Find("Wheel_1").transform.localRotation.z);
		Run("tilt 1", "frames 60");
		Assert.Equal(1024f, Board.transform.position.x);
		Run("tilt -1", "frames 60");
		Assert.Equal(0f, Board.transform.position.x);
	}

	[Fact]
	public void ThrownCreaturesAreCaughtAndStackedAndTheHudShowsTheLevel()
	{
		PlayLevel(1);
		Assert.Equal("6", Text("lblZonsterMisses"));
		Assert.Equal("20", Text("lblCatTreatCount"));
		Assert.Equal("0/8", Text("lblZonsterCount"));
		Assert.Equal("Floor\n1", Text("lblLevelNumber"));
		Assert.Equal("Collect 6 Zonsters in 3:00", Text("lblAchievement3"));
		Catch(2400);
		int stacked = GameController.current.NumberOfZonstersInStack();
		Assert.True(stacked >= 3);
		Assert.Equal(stacked + "/8", Text("lblZonsterCount"));
		Assert.StartsWith("2:", Text("lblLevelTime"));
	}

	[Fact]
	public void TheLevelTimeTurnsRedAndCountsOvertimePastZero()
	{
		PlayLevel(1, level => level.levelCompleteTime = 0.05f);
		UILabel time = Find("lblLevelTime").GetComponent<UILabel>();
		Assert.Equal("0:03", time.text);
		Run("frames 600");
		Assert.StartsWith("-0:0", time.text);
		Assert.Equal(0f, time.color.g);
	}

	[Fact]
	public void FloatersDriftTowardTheFartherSideAndMysteryBoxesOpenOnTheirWayDown()
	{
		PlayLevel(1);
		ZonsterPhysicsNode floater = Drop(GameController.current.throwObjects[4], 200, 600);
		Run("frames 60");
		Assert.True(floater.transform.position.x > 210);

		var box = (GameObject)Object.Instantiate(GameController.current.mysteryBox, new Vector3(500, 600, 300), Quaternion.identity);
		box.SendMessage("SetHiddenObjectType", ZonsterNodeType.EightBall, SendMessageOptions.DontRequireReceiver);
		ZonsterPhysicsNode node = box.GetComponent<ZonsterPhysicsNode>();
		Assert.True(Until(() => node.BoxOpendStatus(), 300));
		Assert.Equal("to_eightball", box.GetComponentInChildren<tk2dSpriteAnimator>().CurrentClipName);
		Assert.True(box.rigidbody.velocity.y >= 0);
	}

	[Fact]
	public void AnEightBallLandingOnTheStackBlowsUpTheCreaturesNearIt()
	{
		PlayLevel(1, level => level.zonsterThrowMinInterval = level.zonsterThrowMaxInterval = 1000);
		ZonsterPhysicsNode bottom = Stack(60), top = Stack(120);
		Assert.True(top.DidTheyFormAJoint(bottom) && bottom.DidTheyFormAJoint(top));
		var box = (GameObject)Object.Instantiate(GameController.current.mysteryBox, new Vector3(Board.transform.position.x, 700, 300), Quaternion.identity);
		box.SendMessage("SetHiddenObjectType", ZonsterNodeType.EightBall, SendMessageOptions.DontRequireReceiver);
		for (int i = 0; i < 60 && box; i++) Catch(20);
		Assert.True(Until(() => !top, 300));
		Assert.True(bottom);
		Assert.Equal(1, GameController.current.NumberOfZonstersInStack());
	}

	[Fact]
	public void ACatTreatOpenedInTheStackCountsAtTheLevelsEnd()
	{
		PlayLevel(1, level => level.zonsterThrowMinInterval = level.zonsterThrowMaxInterval = 1000);
		Stack(60);
		var box = (GameObject)Object.Instantiate(GameController.current.mysteryBox, new Vector3(Board.transform.position.x, 300, 300), Quaternion.identity);
		box.SendMessage("SetHiddenObjectType", ZonsterNodeType.CatTreat, SendMessageOptions.DontRequireReceiver);
		ZonsterPhysicsNode node = box.GetComponent<ZonsterPhysicsNode>();
		for (int i = 0; i < 40 && !node.touchedThePile; i++) Catch(20);
		Assert.True(node.touchedThePile && node.BoxOpendStatus());
		GameController.current.NextLevel();
		// One treat in the stack, besides the five for finishing.
		Assert.Equal(6, GameStatusManager.current.numberOfCatTreatsWonInStack);
	}

	[Fact]
	public void LosingTheLastMissShowsTheLosePanelAndLoadsTheStatistics()
	{
		PlayLevel(1, level => level.numberOfMisses = 2);
		Run("tilt -1");
		Assert.True(Until(() => Text("lblZonsterMisses") == "1", 3600));
		Assert.Equal(GameStatus.Running, Status);
		Assert.True(Until(() => Status == GameStatus.Loose, 3600));
		Run("frames 2");
		Assert.True(Find("PanelLose").activeSelf);
		Assert.Equal(0f, Time.timeScale);
		// The music fades out over some three seconds from the loss.
		Assert.True(Music.volume < 0.05f && Music.volume > 0.04f);
		Run("frames 150");
		Assert.InRange(Music.volume, 0.001f, 0.03f);
		Assert.True(Until(() => Scene == "GameStatistics", 200));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ACreatureJoiningTheStackAtTheWinLineFinishesTheLevelAndTheSaveKeepsIt()
	{
		PlayLevel(1);
		Board.transform.position = new Vector3(512, 600, 300);
		Stack(60);
		Assert.Equal("Game", Scene);
		Stack(120);
		Assert.Equal("LevelTransition", Scene);
		Assert.True(File.Exists(Path.Combine(saves, GameStatusManager.SCREENSHOT_FILENAME_STATISTICS)));

		Engine.Reset();
		Run("load Start");
		Assert.Equal(2, Data.CurrentGameLevel());
		Assert.Equal(2, Saved.maxLevelPlayed);
		Assert.Equal("1,0,0", Saved.levelAchievementLine);
		Assert.Equal(25, Data.PlayerCatTreats());
	}

	[Fact]
	public void ACreatureLandingOnTwoStackedCreaturesAtTheWinLineFinishesTheLevelOnce()
	{
		PlayLevel(1);
		Board.transform.position = new Vector3(512, 600, 300);
		ZonsterPhysicsNode left = Drop(GameController.current.throwObjects[0], 486, 660);
		ZonsterPhysicsNode right = Drop(GameController.current.throwObjects[0], 538, 660);
		Assert.True(Until(() => left.touchedThePile && right.touchedThePile, 120));
		Stack(120);
		Assert.Equal("LevelTransition", Scene);

		Engine.Reset();
		Run("load Start");
		Assert.Equal(2, Data.CurrentGameLevel());
		Assert.Equal("1,0,0", Saved.levelAchievementLine);
	}

	[Fact]
	public void PastTheLastLevelTheWinPanelShowsAndTheStatisticsFollow()
	{
		PlayLevel(50);
		Assert.Equal("FINAL FLOOR!", Text("lblLevelNumber"));
		Board.transform.position = new Vector3(512, 600, 300);
		Stack(60);
		Stack(120);
		Assert.Equal(GameStatus.GameOver, Status);
		Run("frames 1");
		Assert.True(Find("PanelWin").activeSelf);
		Assert.True(Until(() => Scene == "GameStatistics", 200));
		Assert.Equal(50, Data.CurrentGameLevel());
	}

	[Fact]
	public void StarsFollowTheLevelRulesPayOnceAndUnlockAPictureEveryTenStars()
	{
		Run("load Start");
		int won, sticker;
		AchievementStarStatus[] stars = Data.CalculateLevelCompleteAchievements(100f, 8, 2, out won, out sticker);
		Assert.Equal(new[] { AchievementStarStatus.Just_Achieved, AchievementStarStatus.Just_Achieved, AchievementStarStatus.Just_Achieved }, stars);
		Assert.Equal(5 + 10 + 15 + 2, won);
		Assert.Equal(-1, sticker);
		stars = Data.CalculateLevelCompleteAchievements(100f, 8, 2, out won, out sticker);
		Assert.Equal(new[] { AchievementStarStatus.Already_Achieved, AchievementStarStatus.Already_Achieved, AchievementStarStatus.Already_Achieved }, stars);
		Assert.Equal(2, won);
		Assert.Equal(20 + 32 + 2, Data.PlayerCatTreats());

		// Level 2 asks for 8 creatures, and 6 within 3:03: too few and too slow earn the first star only.
		Saved.currentPlayingLevel = 2;
		stars = Data.CalculateLevelCompleteAchievements(184f, 7, 0, out won, out sticker);
		Assert.Equal(new[] { AchievementStarStatus.Just_Achieved, AchievementStarStatus.Not_Achieved, AchievementStarStatus.Not_Achieved }, stars);
		Assert.Equal("1,1,1|1,0,0", Saved.levelAchievementLine);

		Saved.levelAchievementLine = "1,1,1|1,1,1|1,1,1";
		Saved.currentPlayingLevel = 4;
		Data.CalculateLevelCompleteAchievements(500f, 0, 0, out won, out sticker);
		Assert.Equal(0, sticker);
		Assert.StartsWith("1,0,0", Data.GetGalleryImageString());
	}

	[Fact]
	public void PauseResumeMusicReplayAndHome()
	{
		PlayLevel(1);
		Run("frames 10", "click btnPause");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Find("PanelPause").activeSelf);
		Assert.False(Music.isPlaying);
		float duration = GameController.current.CurrentLevelDuration();
		Run("frames 30", "click btnResume");
		Assert.Equal(duration, GameController.current.CurrentLevelDuration());
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Music.isPlaying);
		Assert.Null(Find("PanelPause"));

		Run("click btnStopBackMusic");
		Assert.False(Music.isPlaying);
		Assert.False(GameStatusManager.current.gameBackgroundMusicOn);
		Run("click btnStartBackMusic");
		Assert.True(Music.isPlaying);

		Run("click btnPause", "click btnReplay", "frames 1");
		Assert.Equal("Game", Scene);
		Assert.Equal(GameStatus.Running, Status);
		Run("click btnPause", "click btnHome");
		Assert.Equal("Start", Scene);
		Assert.Equal(GameStatus.NotStarted, Status);
	}
}
