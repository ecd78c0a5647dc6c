using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EnemyTests : PlayerTest
{
	static GameObject Cat { get { return GameObject.FindGameObjectWithTag("tag_TopCat"); } }
	static string CatClip { get { return Cat.GetComponent<tk2dSpriteAnimator>().CurrentClipName; } }

	[Fact]
	public void TopCatsWanderThenFetchASkullSwingItAndDropABomb()
	{
		PlayLevel(1, level => { level.catAttackPossibility = 1; level.numberOfCats = 2; });
		GameObject[] cats = GameObject.FindGameObjectsWithTag("tag_TopCat");
		Assert.Equal(2, cats.Length);
		Assert.True(cats[0].transform.position.x < 0 && cats[1].transform.position.x > 1024);
		Assert.True(cats[0].transform.position.y > CameraZoom.GameWinPileHeight());
		var clips = new List<string>();
		Assert.True(Until(() =>
		{
			foreach (GameObject cat in cats)
				if (!clips.Contains(cat.GetComponent<tk2dSpriteAnimator>().CurrentClipName)) clips.Add(cat.GetComponent<tk2dSpriteAnimator>().CurrentClipName);
			return Find("Bomb(Clone)") != null;
		}, 7200));
		Assert.Equal(new[] { "running", "stretch", "ready", "bend" }, clips.ToArray());
		Transform bomb = Find("Bomb(Clone)").transform;
		float y = bomb.position.y;
		Run("frames 60");
		// After its pulse it falls ½·g·t² at half time: some 11 units in its first 56 frames.
		Assert.InRange(y - bomb.position.y, 5f, 15f);
	}

	[Fact]
	public void ATreatThrownAtACatPutsItToSleepPurringUntilItWakesUp()
	{
		PlayLevel(1);
		Run("swipe 512 100 300 300");
		Assert.Equal("19", Text("lblCatTreatCount"));
		Assert.NotNull(Find("CatTreat(Clone)"));
		Assert.True(Until(() => CatClip == "go_to_sleep", 120));
		Assert.Null(Find("CatTreat(Clone)"));
		AudioSource purr = Cat.audio;
		Assert.True(purr.isPlaying);
		Run("click btnPause");
		Assert.False(purr.isPlaying);
		Run("click btnResume");
		Assert.True(purr.isPlaying);
		Assert.True(Until(() => CatClip == "running", 900));
		Assert.False(purr.isPlaying);
	}

	[Fact]
	public void OnlyALongSwipeWithTreatsLeftThrowsAndAMissLeavesThroughTheExit()
	{
		PlayLevel(1);
		Run("swipe 512 100 520 110");
		Assert.Null(Find("CatTreat(Clone)"));
		Run("swipe 512 500 700 450");
		Assert.Equal("19", Text("lblCatTreatCount"));
		Assert.True(Until(() => Find("CatTreat(Clone)") == null, 600));

		Run("load Start");
		Saved.numberOfCatTreats = 0;
		PlayLevel(1);
		Run("swipe 512 100 300 300");
		Assert.Null(Find("CatTreat(Clone)"));
		Assert.Equal("0", Text("lblCatTreatCount"));
	}

	[Fact]
	public void ABombBlowsUpTheStackedCreaturesNearTheFirstOneItTouches()
	{
		PlayLevel(1, level => level.zonsterThrowMinInterval = level.zonsterThrowMaxInterval = 1000);
		ZonsterPhysicsNode bottom = Stack(60), top = Stack(120);
		GameController.current.DroupBomb(new Vector3(Board.transform.position.x, 700, 300));
		Assert.True(Until(() => Find("ExplosionSmoke(Clone)") != null, 600));
		Assert.Null(Find("Bomb(Clone)"));
		Assert.True(Until(() => !bottom && !top, 300));
		Assert.Equal("0/8", Text("lblZonsterCount"));
	}

	[Fact]
	public void OnASpiderLevelASpiderWarnsAttacksSnatchesOneStackedCreatureAndLeaves()
	{
		PlayLevel(10, level =>
		{
			level.zonsterThrowMinInterval = level.zonsterThrowMaxInterval = 1000;
			level.catAttackPossibility = 0;
			level.spiderAttackMinTime = level.spiderAttackMaxTime = 12;
			level.spiderAttackProbability = 100;
		});
		Assert.Equal("SPIDER RUSH!!!", Text("lblLevelNumber"));
		var stack = new[] { Stack(60), Stack(120), Stack(180), Stack(240) };
		Assert.True(Until(() => Find("Spider(Clone)") != null, 900));
		Transform spider = Find("Spider(Clone)").transform;
		Assert.True(spider.position.y > 768);
		float lowest = spider.position.y;
		for (int i = 0; i < 900 && spider; i++)
		{
			lowest = Mathf.Clamp(spider.position.y, -1000, lowest);
			Input.acceleration = new Vector3(Mathf.Clamp((spider.position.x - Board.transform.position.x) / 150f, -1, 1), 0, 0);
			Engine.Frame();
		}
		Assert.False(spider);
		Assert.True(lowest < 768 * 0.9f);
		Run("frames 60");
		Assert.Equal(3, System.Array.FindAll(stack, node => node).Length);
	}

	[Fact]
	public void TheSkaterHoldsTheLevelTimerWithTheBreakMessageAndTheThrowsGoOnAfterHer()
	{
		PlayLevel(1);
		Assert.NotNull(Find("Skater(Clone)"));
		Assert.True(Until(() => Find("Skater(Clone)") == null, 300));
		Assert.Equal(0f, GameController.current.CurrentLevelDuration());
		Assert.True(Until(() => Object.FindObjectsOfType(typeof(ZonsterPhysicsNode)).Length > 0, 600));

		// Once the star panel has been shown, a later skate shows the break message.
		Assert.True(Until(() => Find("lblTakeABreak") != null, 14400));
		Assert.Null(Find("lblLevelTime"));
		float duration = GameController.current.CurrentLevelDuration();
		Assert.True(Until(() => Find("lblTakeABreak") == null, 300));
		Assert.Equal(duration, GameController.current.CurrentLevelDuration(), 1);
		Assert.NotNull(Find("lblLevelTime"));
	}
}
