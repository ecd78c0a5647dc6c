using System.Collections.Generic;
using UnityEngine;
 
public class BackgroundController : MonoBehaviour {
	
	#region DEFINES
	private const float BACK_FIX_POSITION = 480.0f;
	private const float BACK_DECO_POSITION = 1;
	private const float INIT_SCROLL_AMOUNT_FACTOR = 30.0f;
	private const int maxBounces = 2;
	#endregion
	
	#region PROPERTIES
	public WallObject[] backStripHolder;
	private Transform trans;
	private bool scrollOn;
	private float scrollAmount;
	public WallpaperStrip borderBar;
	private bool bounceOn;
	private float moveLimit;
	private int numberOfBounces;
	private float topStripTopPosition;
	private WallDeco previousDeco;
	private float FINAL_SCROLL_AMOUNT = 1.5f;
	#endregion
	
	#region SELF_DATA
	private List<WallObject> mainStrip = new List<WallObject>();
	private List<WallObject> subStrip = new List<WallObject>();
	private float moveDirection = 1;
	private float bounceRate = 50.0f;
	#endregion
	
	
    void Start ()
    {   
		scrollOn = false;
		bounceOn = false;
		// Initial scroll speed per frame is a thirtieth of the screen height, eased toward a fifth
		// of that; e.g. a 960-unit-high screen starts at 32 and settles toward 6.4.
		scrollAmount = CameraZoom.GetScreenHeight() / INIT_SCROLL_AMOUNT_FACTOR;
	   	FINAL_SCROLL_AMOUNT = scrollAmount / 5.0f;
		transform.position = new Vector3(0, CameraZoom.GetScreenHeight(), BACK_FIX_POSITION);
		
		trans = gameObject.transform;
		
		// The bounce travels up to 1% of the screen height above the resting point, e.g. 9.6 units
		// on a 960-unit-high screen.
		moveLimit = CameraZoom.GetScreenHeight() / 100.0f;
    }
	
	
	/// <summary>
	/// Three levels share one background loop, rounded up: levels 1-3 map to loop 1, 4-6 to loop 2,
	/// level 6 gives 6/3 = 2 with no remainder.
	/// </summary>
	public void DisplayLevelBackground()
	{
		int gameLevel = GameController.current.gameLevel;
		int tracker = gameLevel % 3;
		int gameLoop = gameLevel / 3;
		
		if (tracker > 0) {
			gameLoop += 1;
		}
		
		LayoutDisplayScreen(gameLoop);
	}
	
	
	/// <summary>
	/// Only the first level of each group of three (gameLevel % 3 == 1, from level 4 on) starts an
	/// animated scroll; every other case lays the screen out directly and reports the scroll
	/// finished at once.
	/// </summary>
	public void ScrollToNextLevel()
	{
		int gameLevel = GameController.current.gameLevel;
		
		if (gameLevel < 4 ) {
			LayoutDisplayScreen(1);
			GameController.current.BackgroundScrollFinish();
		} else {
			int gameLoop = gameLevel / 3;
			int screenDecoCount = 0;
			int tracker = gameLevel % 3;
			
			// BackgroundScrollFinish is not called here; Update calls it once the scroll and
			// bounce complete.
			if (tracker == 1) {
				LayoutDisplayScreen(gameLoop);
				LayoutNextScreen(gameLoop + 1);
			} else if (tracker == 2) {
				LayoutDisplayScreen(gameLoop + 1);
				GameController.current.BackgroundScrollFinish();
			} else if (tracker == 0) {
				LayoutDisplayScreen(gameLoop);
				GameController.current.BackgroundScrollFinish();
			}
		}
	}
	
	
	private void Update()
	{
		// Scrolling moves both strip sets down until the bottom of the new backdrop reaches the
		// pile win mark, then switches to the bounce.
		if (scrollOn){			
			scrollAmount = Mathf.Lerp(scrollAmount, FINAL_SCROLL_AMOUNT, Time.deltaTime);
						
			foreach (WallObject strip in mainStrip)
			{
				strip.gameObject.transform.position -= new Vector3(0, scrollAmount, 0) ;
			}
			
			foreach (WallObject strip in subStrip)
			{
				strip.gameObject.transform.position -= new Vector3(0, scrollAmount, 0) ;
			}
			 
			// subStrip[1] is the first tiled strip of the new backdrop, so subStrip must already
			// hold at least two entries whenever scrollOn is set.
			if (subStrip[1].gameObject.transform.position.y <= CameraZoom.GameWinPileHeight() )
			{
				scrollOn = false;
				// The last frame can overshoot below the win mark, so the strips are snapped back
				// up before the bounce measures from subStrip[0].
				TweekStripsTopAlign();
				topStripTopPosition = subStrip[0].transform.position.y;
				numberOfBounces = 0;
				moveDirection = 1;
				bounceOn = true;
			}
		} else if (bounceOn){
			scrollAmount = Time.deltaTime * bounceRate;
			
			foreach (WallObject strip in mainStrip)
			{
				strip.gameObject.transform.position += moveDirection * new Vector3(0, scrollAmount, 0);
			}
			
			foreach (WallObject strip in subStrip)
			{
				strip.gameObject.transform.position += moveDirection * new Vector3(0, scrollAmount, 0);
			}
			 
			// Direction flips at either end of the band between the resting top and moveLimit
			// above it; the bounce only stops after more than maxBounces flips and only at the
			// lower end, so the strips come to rest at the resting top.
			if ( (subStrip[0].transform.position.y >= topStripTopPosition + moveLimit)  ||  (subStrip[0].transform.position.y <= topStripTopPosition) )
			{
				moveDirection *= -1;
				numberOfBounces++;
				
				if (numberOfBounces > maxBounces)
				{
					if (subStrip[0].transform.position.y <= topStripTopPosition)
					{
						bounceOn = false;
						TweekStripsTopAlign();
						RemoveOldBackground();
						GameController.current.BackgroundScrollFinish();
					}
				}
			}
		}
	}
	
	
	#region Local scope functions
	
	#region Background Stack Display/Transition related
	/// <summary>
	/// Drops every object of the old display backdrop, including its border bar and deco item, once
	/// the new one has settled over it.
	/// </summary>
	private void RemoveOldBackground()
	{
		int removeAtIndex = 0;
		
		while (mainStrip.Count > 0)
		{
			Destroy(mainStrip[removeAtIndex].gameObject);
			mainStrip.RemoveAt(removeAtIndex);
		}
		
		mainStrip.Clear();
	}
	
	
	/// <summary>
	/// Only moves the strips up; a positive delta means the scroll stopped below the win mark.
	/// </summary>
	private void TweekStripsTopAlign()
	{
		// moves the top display bar to the pile marker (there might be micro gap tween the bar and the pile height)
		float delta = CameraZoom.GameWinPileHeight() - subStrip[1].gameObject.transform.position.y;
		
		if (delta > 0)
		{
			foreach (WallObject strip in subStrip)
			{
				strip.gameObject.transform.position +=  new Vector3(0, delta, 0);
			}
		}
	}
	
	
	private void AddFixDecoItemToWall(Vector3 startPosition, WallDeco possibleDeco, List<WallObject> addStrip)
	{
		if (possibleDeco != null)
		{
			WallDeco decoItem = (WallDeco) Instantiate(possibleDeco, startPosition + new Vector3(CameraZoom.GetScreenWidth() * possibleDeco.xPositionPct, -CameraZoom.GetScreenHeight() * possibleDeco.yPositionPct, -1), Quaternion.identity);
			addStrip.Add(decoItem);
		}
	}


/// <summary>
/// Builds the visible backdrop: one strip of the next background on top, then enough strips of this
/// level's background to cover the screen height, then the border bar and an optional deco item.
/// Does nothing with fewer than two background prefabs.
/// </summary>
public void LayoutDisplayScreen(int gameLevel)
{
	int stripIndex = 0;
	int nextStripIndex = 0;
	float stripHeight = 0.0f ;
	float screenHeight = CameraZoom.GetScreenHeight();
	
	if (backStripHolder.Length > 1)  //  there are more than 1 strip to display
	{
		mainStrip.Clear();
		
		// gameLevel wraps over the prefab list, so any loop count maps to a valid index.
		stripIndex = gameLevel % (backStripHolder.Length);   // index of the background strip for this level
		
		if ((stripIndex + 1) >= backStripHolder.Length)
		{
			nextStripIndex = 0; // loop back to the first background if current strip is the last
		} else {
			nextStripIndex = stripIndex + 1; // there are more background to go in the background list
		}
		
		WallObject tempStrip = (WallObject) Instantiate(backStripHolder[nextStripIndex], trans.position, Quaternion.identity);
		tempStrip.Init();
		tempStrip.gameObject.name = "backstrip_top";
		
		stripHeight = tempStrip.GetHeight();
		// Each strip overlaps the one above by 1/200 of its height so rounding never leaves a
		// visible seam; with a 200-unit strip the overlap is 1 unit.
		float gap = stripHeight / 200; // this is to make sure we don't have breaks when laying background tile down
		// Rounded up so the tiles always reach the full screen height, e.g. 960 / 200 gives 5
		// strips.
		int totalPrefab =  Mathf.CeilToInt(screenHeight/ stripHeight );
		
		float stackPosition  = tempStrip.transform.position.y - stripHeight + gap;
		
		mainStrip.Add(tempStrip);
	
		for (int i = 0; i < (totalPrefab); i++) // draw the rest in the strip
		{
			tempStrip = (WallObject) Instantiate(backStripHolder[stripIndex], trans.position, Quaternion.identity);
			tempStrip.Init();
			tempStrip.transform.position = new Vector3(0.0f, stackPosition, BACK_FIX_POSITION);
			
			tempStrip.gameObject.name = "backstrip_top_"+i;
			
			stackPosition = tempStrip.transform.position.y - tempStrip.GetHeight() + gap;
			
			mainStrip.Add(tempStrip);
		}
	
		// add the bar that separates the top from bottom backs and position it
		tempStrip = (WallObject) Instantiate(borderBar, trans.position, Quaternion.identity);
		tempStrip.Init();
		// z 470 puts the bar in front of the strips at z 480.
		tempStrip.transform.position = new Vector3(0.0f, mainStrip[0].gameObject.transform.position.y - stripHeight - (tempStrip.GetHeight()/2.0f), 470);
		tempStrip.gameObject.name = "backstrip_top_bar"; // donno if you need different names - just thought this way we can trace easier in scene
		mainStrip.Add(tempStrip);

		// Lifts the whole stack so the bottom of the top strip never sits below the pile win mark.
		if ( (mainStrip[0].gameObject.transform.position.y - stripHeight) < CameraZoom.GameWinPileHeight() )
		{
			float adjust = CameraZoom.GameWinPileHeight() - (mainStrip[0].gameObject.transform.position.y - stripHeight);      
			
			// The cast assumes every entry in mainStrip is a WallpaperStrip; the deco item added
			// below is skipped only because it is added after this loop.
			foreach (WallpaperStrip strip in mainStrip)
			{
				strip.gameObject.transform.position += new Vector3(0, adjust, 0);
			}
		}
		
		// mainStrip[1] is the first strip of this level's background, whose deco is placed
		// relative to the top of the screen.
		AddFixDecoItemToWall(new Vector3(0, CameraZoom.GetScreenHeight(), BACK_FIX_POSITION), ((WallpaperStrip)mainStrip[1]).possibleDeco, mainStrip);
	}
}

/// <summary>
/// Builds the incoming backdrop the same way, places it directly above the current display stack,
/// and starts the scroll in Update.
/// </summary>
public void LayoutNextScreen(int gameLevel)
{
	int stripIndex = 0;
	int nextStripIndex = 0;
	float stripHeight = 0.0f ;
	float screenHeight = CameraZoom.GetScreenHeight();
	
	if (backStripHolder.Length > 1)  //  there are more than 1 strip to display
	{
		subStrip.Clear();
		
		stripIndex = gameLevel % (backStripHolder.Length);   // index of the background strip for this level
		
		if ( (stripIndex + 1) >= backStripHolder.Length)
		{
			nextStripIndex = 0; // loop back to the first background if current strip is the last
		} else {
			nextStripIndex = stripIndex + 1; // there are more background to go in the background list
		}
	
		WallObject  tempStrip = (WallObject) Instantiate(backStripHolder[nextStripIndex], trans.position, Quaternion.identity);
		tempStrip.Init();
		tempStrip.gameObject.name = "backstrip_back";
		
		subStrip.Add(tempStrip);
		
		
		stripHeight = tempStrip.GetHeight();	
		float gap = stripHeight / 200; // this is to make sure we don't have breaks when laying background tile down
		int totalPrefab =  Mathf.CeilToInt(screenHeight/ stripHeight );
		float stackPosition = screenHeight - stripHeight + gap;
		
		for (int i = 0; i < (totalPrefab); i++) // draw the rest in the strip
		{
			tempStrip = (WallObject) Instantiate(backStripHolder[stripIndex], trans.position, Quaternion.identity);
			tempStrip.Init();
			tempStrip.gameObject.name = "backstrip_back_"+i;
			tempStrip.transform.position = new Vector3(0.0f, stackPosition, BACK_FIX_POSITION);
			stackPosition = tempStrip.transform.position.y - tempStrip.GetHeight() + gap;			
			subStrip.Add(tempStrip);
		}
	
		// stack the sub strip on top of the main strip
		
		float tweek = mainStrip[0].gameObject.transform.position.y - subStrip[subStrip.Count-1].gameObject.transform.position.y + stripHeight;
		foreach (WallObject strip in subStrip)
		{
			// Each strip is shifted by the same amount so that the lowest new strip sits one strip
			// height above mainStrip[0].
			strip.gameObject.transform.position = new Vector3(0.0f, strip.transform.position.y + tweek, BACK_FIX_POSITION);
		}
		
		// add the bar that separates the top from bottom backs and position it
		tempStrip = (WallObject) Instantiate(borderBar, trans.position, Quaternion.identity);
		tempStrip.Init();
		tempStrip.transform.position = new Vector3(0.0f, subStrip[0].gameObject.transform.position.y - stripHeight - (tempStrip.GetHeight()/2.0f), 470);
		tempStrip.gameObject.name = "backstrip_back_bar";
		subStrip.Add(tempStrip);

		AddFixDecoItemToWall(new Vector3(0, subStrip[0].gameObject.transform.position.y, BACK_FIX_POSITION), ((WallpaperStrip)subStrip[1]).possibleDeco, subStrip);

		// Must come last: Update reads subStrip[0] and subStrip[1] as soon as scrolling is on.
		scrollOn = true;
	}
}
#endregion bg related
#endregion
}
