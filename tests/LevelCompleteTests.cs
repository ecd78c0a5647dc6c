using System.IO;
using UnityEngine;
using Xunit;

public class LevelCompleteTests : PlayerTest
{
	// The screen as a finished level leaves it: level 4 done, the player now on level 5.
	void Finish(AchievementStarStatus[] stars, int unlockedSticker = -1)
	{
		Run("load Start");
		Saved.currentPlayingLevel = Saved.maxLevelPlayed = 5;
		GameStatusManager.current.starDisplayInfo = stars;
		GameStatusManager.current.numberOfCatTreatsWonInStack = 42;
		GameStatusManager.current.unlockedStickerID = unlockedSticker;
		GameStatusManager.current.SetGameStatus(GameStatus.LevelTransition);
		// The share tests read this file back, so it has to exist before the transition scene
		// loads.
		Application.CaptureScreenshot(GameStatusManager.SCREENSHOT_FILENAME_STATISTICS);
		Run("load LevelTransition");
	}

	static bool Active(string name) { return Find(name) != null; }

	[Fact]
	public void ThePanelShowsTheStarsTreatsAndANewlyUnlockedStickerOnce()
	{
		// Sticker ID 2 is passed here and shows as Sticker_Thumbnails_3 below, so the thumbnail
		// names count from one.
		Finish(new[] { AchievementStarStatus.Just_Achieved, AchievementStarStatus.Already_Achieved, AchievementStarStatus.Just_Achieved }, 2);
		// A star that was already achieved draws as full, just like one achieved now.
		Assert.Equal(new[] { "achiev_starFull", "achiev_starFull", "achiev_starFull" }, new[] { SpriteName("Star1"), SpriteName("Star2"), SpriteName("Star3") });
		Assert.Equal("42", Text("lblCatTreatsWon"));
		Assert.True(Active("BonusStars"));
		// The event names the finished level, 4, which is one below the current level of 5.
		Assert.Contains("GA design event: ZH_NextLevel:4", Log);
		// The stars animate one after another, so the third starts only after the first has begun,
		// within 60 frames.
		Assert.True(Find("Star1").GetComponent<Animation>().isPlaying);
		Assert.False(Find("Star3").GetComponent<Animation>().isPlaying);
		Assert.True(Until(() => Find("Star3").GetComponent<Animation>().isPlaying, 60));
		Assert.Equal("Sticker_Thumbnails_3", SpriteName("StickerImage"));
		Run("frames 120");
		// With a sticker unlocked, the sticker panel slides up to 250.
		Assert.Equal(250f, Find("PanelSticker").transform.position.y);

		Finish(new[] { AchievementStarStatus.Just_Achieved, AchievementStarStatus.Not_Achieved, AchievementStarStatus.Not_Achieved });
		Assert.Equal(new[] { "achiev_starFull", "achiev_starEmpty", "achiev_starEmpty" }, new[] { SpriteName("Star1"), SpriteName("Star2"), SpriteName("Star3") });
		Assert.False(Active("BonusStars"));
		Run("frames 120");
		// With the default sticker of -1, the panel stays down at -300.
		Assert.Equal(-300f, Find("PanelSticker").transform.position.y);
	}

	[Fact]
	public void EachButtonReachesItsSceneAndReplayStepsTheLevelBack()
	{
		var stars = new[] { AchievementStarStatus.Just_Achieved, AchievementStarStatus.Not_Achieved, AchievementStarStatus.Not_Achieved };
		Finish(stars);
		Run("click btnReplay");
		Assert.Equal("Game", Scene);
		// Replay steps the current level back from 5 to 4, so the level just finished is played
		// again.
		Assert.Equal(4, Data.CurrentGameLevel());
		Assert.Equal(GameStatus.Running, Status);

		Finish(stars);
		Run("click btnNextLevel");
		Assert.Equal("Game", Scene);
		// Next level keeps the current level of 5.
		Assert.Equal(5, Data.CurrentGameLevel());

		var buttons = new[] {
			new[] { "btnHome", "Start" }, new[] { "btnJackpot", "JackpotMachine" }, new[] { "btnStore", "StoreMain" } };
		foreach (string[] pair in buttons)
		{
			Finish(stars);
			Run("click " + pair[0]);
			Assert.Equal(pair[1], Scene);
		}
		// Only the last click, on the store button, sets this status.
		Assert.Equal(GameStatus.LevelTransitionToStore, Status);

		// Level 1 is never stepped back.
		Finish(stars);
		// This is set after Finish, which would otherwise put the level back to 5.
		Saved.currentPlayingLevel = 1;
		Run("click btnReplay");
		Assert.Equal(1, Data.CurrentGameLevel());
	}

	[Fact]
	public void SharingWithoutInternetShowsTheMessageAndExitBringsThePanelBack()
	{
		Finish(new[] { AchievementStarStatus.Just_Achieved, AchievementStarStatus.Not_Achieved, AchievementStarStatus.Not_Achieved });
		Run("click btnShare");
		Assert.True(Active("PanelFBConfirm") && Active("FBLoadingCats"));
		Assert.False(Active("PanelLevelComplete") || Active("btnHome"));
		// After 130 frames the screenshot has loaded and the loading cats are gone.
		Run("frames 130");
		// The preview uses the full-width screenshot captured in Finish.
		Assert.Equal(Screen.width, Find("FBScreenshot").renderer.material.mainTexture.width);
		Assert.False(Active("FBLoadingCats"));
		Run("click btnFBPublish");
		Assert.True(Active("PanelInternetMessage"));
		Assert.False(Active("PanelFBConfirm") || Active("PanelLevelComplete"));
		Run("click btnInternetExit");
		Assert.True(Active("PanelLevelComplete"));
		Assert.False(Active("PanelInternetMessage"));

		// Once the network is back, the next share checks again and posts.
		using (LocalInternet())
		{
			Run("click btnShare", "frames 130", "click btnFBPublish");
			Assert.True(Until(() => Text("lblFBMessage") == "Successfully published to Facebook.", 30));
		}
	}

	[Fact]
	public void SharingThroughTheInternetLogsInAndPostsTheScreenshot()
	{
		using (LocalInternet())
		{
			// Starting logged out makes the share go through the login before it posts.
			FBPublishingAndroid.isFBLoggedIn = false;
			Finish(new[] { AchievementStarStatus.Just_Achieved, AchievementStarStatus.Not_Achieved, AchievementStarStatus.Not_Achieved });
			Run("click btnShare", "frames 130", "click btnFBPublish");
			Assert.True(Until(() => Text("lblFBMessage") == "Successfully published to Facebook.", 30));
			// The login asks for read permissions only; publishing asks for more before the post.
			Assert.Contains("publish_actions", FacebookBinding.getSessionPermissions());
			// The post logs the byte size of the screenshot saved by Finish.
			long bytes = new FileInfo(Path.Combine(saves, GameStatusManager.SCREENSHOT_FILENAME_STATISTICS)).Length;
			Assert.Contains("Facebook post (not sent): " + bytes + " bytes", Log);
			Assert.False(Active("btnFBPublish"));
		}
	}

	[Fact]
	public void ARefusedLoginOrPostShowsItsMessageAndTheButtonAgain()
	{
		using (LocalInternet())
		{
			// The refusal is reset in finally so a failing assert can't leave it on for other
			// tests.
			FacebookBinding.SetRefusedForTest(true);
			try
			{
				Finish(new[] { AchievementStarStatus.Just_Achieved, AchievementStarStatus.Not_Achieved, AchievementStarStatus.Not_Achieved });
				Run("click btnShare", "frames 130", "click btnFBPublish", "frames 5");
				Assert.True(Active("btnFBPublish"));
				// Either message is accepted, since the refusal can stop the login or the post.
				Assert.Contains(Text("lblFBMessage"), new[] { "Facebook login failed. Please try again.", "Do you want to share your stack progress\n with your Facebook friends ?" });
			}
			finally { FacebookBinding.SetRefusedForTest(false); }
		}
	}

	[Fact]
	public void TheIosPublisherAsksForPublishPermissionsThenPosts()
	{
		using (LocalInternet())
		{
			Finish(new[] { AchievementStarStatus.Just_Achieved, AchievementStarStatus.Not_Achieved, AchievementStarStatus.Not_Achieved });
			// This calls the iOS publisher directly instead of using the share buttons.
			FBPublishing ios = Find("FBPublisher").GetComponent<FBPublishing>();
			ios.PostImageToFacebook(GameStatusManager.SCREENSHOT_FILENAME_STATISTICS, "my stack");
			Assert.True(Until(() => ios.FBMessage.text == "Successfully published to Facebook.", 30));
			// The iOS path asks for publish_stream, while the button path asks for
			// publish_actions.
			Assert.Contains("publish_stream", FacebookBinding.getSessionPermissions());
			Assert.Contains("bytes, \"my stack\"", Log);
		}
	}
}
