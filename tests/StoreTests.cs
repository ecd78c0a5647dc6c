/*
 * Drives the store scenes through player commands and checks the saved treat count, the owned and
 * equipped boards, button sprites and logged analytics events. Each test first puts a balance into
 * the save with Enter, then clicks and reads back both the data and the labels.
 */
using UnityEngine;
using Xunit;

public class StoreTests : PlayerTest
{
	/// <summary>
	/// Start is loaded first so the save data exists before the balance is set; the store scene
	/// loaded afterwards shows that balance.
	/// </summary>
	static void Enter(string scene, int treats)
	{
		Run("load Start");
		Saved.numberOfCatTreats = treats;
		Run("load " + scene);
	}

	/// <summary>
	/// The button may sit on a child of the named object, so it is searched for below it.
	/// </summary>
	static UIImageButton Image(string name) { return Find(name).GetComponentInChildren<UIImageButton>(); }

	[Fact]
	public void TheStoreShowsTreatsAndBoardsEquipsAnOwnedBoardAndBuysAnAffordableOne()
	{
		Enter("StoreMain", 300);
		Assert.Equal("300", Text("lblCatTreats"));
		Assert.Equal("Btn_equipped_active", SpriteName("Equipped1"));
		Assert.Equal(0f, Find("Equipped2").GetComponent<UISprite>().alpha);
		Assert.Equal("Frame_skate2_normal", Image("btnSkateboard2").target.spriteName);
		Assert.False(Image("btnSkateboard3").enabled);

		// Board 2 costs 250 here: 300 treats become 50, and the board is added to the owned boards
		// and equipped.
		Run("click btnSkateboard2");
		Assert.Equal(50, Data.PlayerCatTreats());
		Assert.Equal(new[] { 0, 1 }, Data.GetAllPaddlesPurchasedByPlayer());
		Assert.Equal(1, Data.GetCurrentPlayerPaddleIndex());
		Assert.Equal("50", Text("lblCatTreats"));
		Assert.Equal("Btn_equipped_active", SpriteName("Equipped2"));

		Run("click btnSkateboard1");
		Assert.Equal(0, Data.GetCurrentPlayerPaddleIndex());
		// With 50 treats left, board 3 is disabled, so clicking it changes neither the owned
		// boards nor the balance.
		Run("click btnSkateboard3");
		Assert.Equal(new[] { 0, 1 }, Data.GetAllPaddlesPurchasedByPlayer());
		Assert.Equal(50, Data.PlayerCatTreats());
		Run("click btnExit");
		Assert.Equal("Start", Scene);
	}

	[Fact]
	public void ATreatPackWithoutInternetShowsTheMessageAndItsBackButtonReturns()
	{
		Enter("StoreMain", 20);
		Run("click btnTreats100");
		Assert.NotNull(Find("PanelMessage"));
		Assert.Null(Find("btnExit"));
		Run("click btnMessageBack");
		Assert.Null(Find("PanelMessage"));
		Assert.NotNull(Find("btnExit"));
		Assert.Equal(20, Data.PlayerCatTreats());
	}

	[Fact]
	public void ATreatPackIsUnpaidUnlessTheBillingStandInIsSetPaid()
	{
		// With the local server answering, the pack shows the loading panel instead of the
		// no-internet message from the previous test.
		using (LocalInternet())
		{
			Enter("StoreMain", 20);
			Run("click btnTreats250");
			Assert.NotNull(Find("PanelLoading"));
			Run("frames 3");
			Assert.Null(Find("PanelLoading"));
			Assert.Equal(20, Data.PlayerCatTreats());
			Assert.Contains("Transaction Failed", Log);

			// A paid purchase adds the pack to the balance, so 20 + 1000 = 1020; the finally block
			// clears the flag so later tests start unpaid.
			StoreKitBinding.SetPaidForTest(true);
			try
			{
				Run("click btnTreats1000", "frames 3");
				Assert.Equal(1020, Data.PlayerCatTreats());
				Assert.Equal("1020", Text("lblCatTreats"));
				Assert.Contains("GA design event: ZH_Store_" + StoreManager.PRPDUCTID_1000, Log);
			}
			finally { StoreKitBinding.SetPaidForTest(false); }
		}
	}

	[Fact]
	public void TheBoardStoreShowsOwnedAffordableAndLockedBoardsAndBuysOnlyOnConfirm()
	{
		Enter("StoreBoards", 300);
		Assert.Equal("300", Text("lblCatTreats"));
		Assert.Equal("Skate01_normal", Image("Board1").normalSprite);
		Assert.Equal(255f, Find("Selected1").GetComponent<UISprite>().alpha);
		Assert.Equal("Skate02_unlock", Image("Board2").normalSprite);
		Assert.True(Image("Board2").isEnabled);
		Assert.Equal("Skate03_locked", Image("Board3").normalSprite);
		Assert.False(Image("Board3").isEnabled);

		// Board 3 is locked, so no confirm panel opens; buying board 2 waits for btnYes, and btnNo
		// leaves the 300 treats untouched.
		Run("click Board3");
		Assert.Null(Find("PanelConfirm"));
		Run("click Board2");
		Assert.NotNull(Find("PanelConfirm"));
		Run("click btnNo");
		Assert.Null(Find("PanelConfirm"));
		Assert.Equal(300, Data.PlayerCatTreats());

		Run("click Board2", "click btnYes");
		Assert.Equal(50, Data.PlayerCatTreats());
		Assert.Equal(1, Data.GetCurrentPlayerPaddleIndex());
		Assert.Equal("Skate02_normal", Image("Board2").normalSprite);
		Assert.Equal(255f, Find("Selected2").GetComponent<UISprite>().alpha);
		Assert.Contains("GA design event: ZH_StoreBoard_UnlockIDX_1", Log);
		Assert.False(Data.NewPaddlePurchased(1));

		Run("click Board1");
		Assert.Equal(0, Data.GetCurrentPlayerPaddleIndex());
		// Board 3 (index 2) is not owned, so equipping it by index fails.
		Assert.False(Data.ChangePlayerPaddleIndex(2));
		Run("click btnBack");
		Assert.Equal("StoreMain", Scene);
	}
}
