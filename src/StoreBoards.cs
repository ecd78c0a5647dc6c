/*
 * Drives the board store screen from owned paddles and a cat treat balance that Awake caches from
 * GameDataManager, and InitUI redraws every board button from that cache. Tapping an owned board
 * makes it the current paddle. Tapping an affordable locked board opens a confirmation panel and
 * keeps the choice in paddleChangeIDX. MessageYes_Click turns that choice into a purchase, and
 * MessageNo_Click discards it.
 */
using UnityEngine;

public class StoreBoards : MonoBehaviour {
	public UILabel lblAvailableCatTreatCount;
	public UISprite[] SelectedBoard;
	public UIImageButton[] ImgBtnSkBoards;
	
	public UIPanel PanelMessage;
	public UIPanel panelGrild;
	
	/// <summary>
	/// One entry per board in paddleCost and the normal and active sprite arrays, indexed 0 to 2.
	/// </summary>
	private static int AVAILABLE_BOARDS = 3;
	
	private int[] purchased_paddles;
	private int availableCatTreats;
	private bool[] UnlockedBoards;
	private int paddleChangeIDX;
	
	private int[] paddleCost = { 100, 250, 500 };
	private string[] ImageNormalBoards = { "Skate01_normal", "Skate02_normal", "Skate03_normal" };
	private string[] ImageActiveBoards = { "Skate01_active", "Skate02_active", "Skate03_active" };
	/// <summary>
	/// Only boards 1 and 2 have these sprites, so they are indexed with board minus one.
	/// </summary>
	private string[] ImagesUnlockedBoards = { "Skate02_unlock", "Skate03_unlock" };
	private string[] ImagesLockedBoards = { "Skate02_locked", "Skate03_locked" };
	
	
	void Awake ()
	{
		// Without a GameDataManager the arrays stay null and the screen is not built.
		if (GameDataManager.current) {
			paddleChangeIDX = 0;
			UnlockedBoards = new bool[AVAILABLE_BOARDS];
			purchased_paddles = GameDataManager.current.GetAllPaddlesPurchasedByPlayer ();
			availableCatTreats = GameDataManager.current.PlayerCatTreats ();
			InitUI ();	
		}
		
	}
	
	
	/// <summary>
	/// Every board starts unhighlighted, locked and disabled, so InitUI re-enables only what
	/// applies.
	/// </summary>
	void ResetBoards() {
		for( int i=0; i < AVAILABLE_BOARDS; i++ ) {
			SelectedBoard[i].alpha = 0; 
			UnlockedBoards[i] = false;
			ImgBtnSkBoards[i].isEnabled = false;
		}
	}
	
	void InitUI() {		
		if (GameDataManager.current) {
			ResetBoards();
			
			lblAvailableCatTreatCount.text = availableCatTreats.ToString ();
			int paddleIdx = GameDataManager.current.GetCurrentPlayerPaddleIndex ();
			
			Debug.Log ("paddleIdx : "+paddleIdx+ "purchased_paddles.Length : "+purchased_paddles.Length);
			for(int i=0; i < AVAILABLE_BOARDS; i++) {
				// Each owned paddle value indexes a board directly, so stored values must lie in 0
				// to 2. At most the first three entries are used.
				if( i < purchased_paddles.Length) {
					Debug.Log(i+" purchased_paddles : "+purchased_paddles[i]+" ---- "+ImageNormalBoards[purchased_paddles[i]]);
					
					UnlockedBoards[purchased_paddles[i]] = true;
					ImgBtnSkBoards[purchased_paddles[i]].isEnabled = true;
					ImgBtnSkBoards[purchased_paddles[i]].target.spriteName = ImageNormalBoards[purchased_paddles[i]];
                                        ImgBtnSkBoards[purchased_paddles[i]].normalSprite = ImageNormalBoards[purchased_paddles[i]];
                                        ImgBtnSkBoards[purchased_paddles[i]].hoverSprite = ImageActiveBoards[purchased_paddles[i]];
                                        ImgBtnSkBoards[purchased_paddles[i]].pressedSprite = ImageActiveBoards[purchased_paddles[i]];
				
					if( paddleIdx == purchased_paddles[i]) {
						SelectedBoard[purchased_paddles[i]].alpha = 255;
					}
				}
			}
			
			// Board 0 is never offered for sale. An affordable board that is not owned gets the
			// unlock sprite. For example, with 300 treats board 1 (cost 250) becomes tappable,
			// while board 2 (cost 500) stays disabled.
			for(int i=1; i < AVAILABLE_BOARDS; i++) {
				if( availableCatTreats >= paddleCost[i] && !UnlockedBoards[i]) {
					
					Debug.Log(">>>>>>>>>>>>> "+i+"UnlockedBoards : "+UnlockedBoards[i]);
					
					ImgBtnSkBoards[i].isEnabled = true;
					ImgBtnSkBoards[i].target.spriteName = ImagesUnlockedBoards[i-1];
                                        ImgBtnSkBoards[i].normalSprite = ImagesUnlockedBoards[i-1];
                                        ImgBtnSkBoards[i].hoverSprite = ImagesUnlockedBoards[i-1];
                                        ImgBtnSkBoards[i].pressedSprite = ImagesUnlockedBoards[i-1];
				}
			}
			NGUITools.SetActive (panelGrild.gameObject, true);
		}

	}
	
	
	void BoardSelect_Click (GameObject button)
	{
		
		if (GameDataManager.current && button.name.Length > 0) {
			// Button names must be "Board" followed by one digit from 1 to 3, so "Board2" gives
			// index 1.
			int boardselectidx = int.Parse (button.name.Substring ("Board".Length, 1)) - 1;
			Debug.Log (boardselectidx);
			
			if (UnlockedBoards [boardselectidx]) {
				GameDataManager.current.ChangePlayerPaddleIndex (boardselectidx);
				InitUI ();
			} else {
				if (availableCatTreats >= paddleCost [boardselectidx]) {
					NGUITools.SetActive (PanelMessage.gameObject, true);
					paddleChangeIDX = boardselectidx;
				}
			}
		}
	}
	
	void Back_Click ()
	{
		Application.LoadLevel ("StoreMain");
	}
	
	void MessageNo_Click ()
	{
		// 0 means no purchase is pending, so a later Yes changes nothing.
		paddleChangeIDX = 0;
		NGUITools.SetActive (PanelMessage.gameObject, false);
	}
	
	
	void MessageYes_Click ()
	{
		// Index 0 doubles as "nothing pending" because board 0 is never bought here. Treats are
		// removed only when NewPaddlePurchased returns true.
		if (paddleChangeIDX != 0 && GameDataManager.current.NewPaddlePurchased (paddleChangeIDX)) {
			GameDataManager.current.ChangePlayerPaddleIndex (paddleChangeIDX);
			GameDataManager.current.RemoveCatTreats (paddleCost [paddleChangeIDX]);
			// Reloading the cache lets the InitUI call below draw the new ownership and the
			// reduced balance.
			purchased_paddles = GameDataManager.current.GetAllPaddlesPurchasedByPlayer ();
			availableCatTreats = GameDataManager.current.PlayerCatTreats ();
			
			UnlockedBoards[paddleChangeIDX] = true;
			ImgBtnSkBoards[paddleChangeIDX].isEnabled = true;
			ImgBtnSkBoards[paddleChangeIDX].normalSprite = ImageNormalBoards[paddleChangeIDX];
			ImgBtnSkBoards[paddleChangeIDX].hoverSprite = ImageActiveBoards[paddleChangeIDX];
			ImgBtnSkBoards[paddleChangeIDX].pressedSprite = ImageActiveBoards[paddleChangeIDX];
			
			GA.API.Design.NewEvent("ZH_StoreBoard_UnlockIDX_" + paddleChangeIDX.ToString());
			
			paddleChangeIDX = 0;
			
		}
		NGUITools.SetActive (PanelMessage.gameObject, false);
		InitUI ();
	}
	
	
}
