using UnityEngine;
using Xunit;

public class MenuTests : PlayerTest
{
	[Fact]
	public void TheIntroPlaysIntoTheMainMenu()
	{
		Player.Boot("Intro");
		// The intro lasts more than 150 frames but no more than 250.
		Run("frames 150");
		Assert.Equal("Intro", Scene);
		Run("frames 100");
		Assert.Equal("Start", Scene);
	}

	[Fact]
	public void TheMenuMusicFadesDownInTheGameAndBackUpInTheMenu()
	{
		PlayLevel(1);
		Run("frames 30");
		AudioSource music = MenuMusic.current.audio;
		Assert.False(music.isPlaying);
		// The game fades the menu music fully down to 0 and stops it.
		Assert.Equal(0f, music.volume);
		Run("click btnPause", "click btnHome", "frames 30");
		Assert.Equal("Start", Scene);
		Assert.True(music.isPlaying);
		// Back in the menu, the music is playing again at 0.05, checked to three places.
		Assert.Equal(0.05f, music.volume, 3);
	}

	[Fact]
	public void TheChatBubblePlaysOnTheFirstVisitThenTheButtonsSpringInOneAfterAnother()
	{
		Run("load Start", "frames 30");
		// On the first visit the bubble is still fading in after 30 frames.
		Assert.InRange(Find("lblChat").GetComponent<UILabel>().alpha, 0.01f, 0.99f);
		// The buttons start off screen at -200 and spring in to 760.
		Assert.Equal(-200f, Find("btnPlay").transform.position.x);
		Run("frames 130");
		Assert.True(Find("btnPlay").transform.position.x > -200f);
		// The play button has moved but the gallery button is still waiting, so they come in one
		// after another.
		Assert.Equal(-200f, Find("btnGallery").transform.position.x);
		Run("frames 200");
		foreach (string button in new[] { "btnPlay", "btnLevelSelect", "btnStore", "btnHelp", "btnMore", "btnGallery" })
			Assert.Equal(760f, Find(button).transform.position.x);

		// A later visit shows the bubble's text at once and the buttons follow.
		Run("click btnMore", "click btnBack", "frames 2");
		// On a later visit the bubble is fully visible after only two frames.
		Assert.Equal(1f, Find("lblChat").GetComponent<UILabel>().alpha);
		Run("frames 60");
		Assert.Equal(760f, Find("btnPlay").transform.position.x);
	}

	[Fact]
	public void EachMenuButtonReachesItsScene()
	{
		var buttons = new[] {
			new[] { "btnLevelSelect", "LevelSelect" }, new[] { "btnHelp", "Tutorial_1" },
			new[] { "btnMore", "Credits" }, new[] { "btnGallery", "Gallery" }, new[] { "btnStore", "StoreMain" } };
		foreach (string[] pair in buttons)
		{
			Run("load Start", "click " + pair[0]);
			Assert.Equal(pair[1], Scene);
		}
		// Only the last pair, the store button, sets this status.
		Assert.Equal(GameStatus.StartToStore, Status);
	}

	[Fact]
	public void PlaySendsANewPlayerToTheTutorialAndOthersToCampaignSelect()
	{
		Run("load Start", "click btnPlay");
		Assert.Equal("Tutorial_1", Scene);

		// A fresh save goes to the tutorial, while a save that has reached level 2 skips it.
		Saved.maxLevelPlayed = 2;
		Run("load Start", "click btnPlay");
		Assert.Equal("CampaignSelect", Scene);
		Assert.Equal(GameStatus.Replay, Status);
	}

	[Fact]
	public void TheTutorialPagesLeadANewPlayerToCampaignSelectAndOthersToTheMenu()
	{
		Run("load Tutorial_1", "click btnNext");
		Assert.Equal("Tutorial_2", Scene);
		Run("click btnNext");
		Assert.Equal("Tutorial_3", Scene);
		Run("click btnNext");
		Assert.Equal("CampaignSelect", Scene);
		Assert.Equal(GameStatus.Replay, Status);

		// Once a level has been played, the last tutorial page returns to the menu.
		Saved.currentPlayingLevel = Saved.maxLevelPlayed = 3;
		Run("load Tutorial_3", "click btnNext");
		Assert.Equal("Start", Scene);
	}

	[Fact]
	public void CampaignSelectStartsTheGameAndCreditsGoBackToTheMenu()
	{
		Run("load Start");
		// Replay is set first, just as the play button sets it before campaign select.
		GameStatusManager.current.SetGameStatus(GameStatus.Replay);
		Run("load CampaignSelect", "click btnHauntedHouse", "frames 2");
		Assert.Equal("Game", Scene);
		Assert.Equal(GameStatus.Running, Status);

		Run("load Credits", "click btnBack");
		Assert.Equal("Start", Scene);
	}
}
