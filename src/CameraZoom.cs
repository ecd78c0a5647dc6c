/*
 * Works out the play area from the orthographic camera and stores the width, height and win line
 * in static fields that other classes read. It also stretches the named boundary colliders to fit.
 * The statics are 0 until Start has run. SetPileTop records the height of the pile reported by
 * other code and starts the next level once it reaches the win line. Every five seconds, Update
 * removes creatures that have left the boundaries.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraZoom : MonoBehaviour
{
	#region DEFINES
	private const float zonsterBoundaryCheckInterval = 5.0f;
	public const float WinMarginPileHeightPercentage = 0.85f;
	#endregion
	
	#region SELF_DATA
	/// <summary>
	/// Last pile height passed to SetPileTop, returned by GetPileTop.
	/// </summary>
	private static float currentPileTop;
	private static float screenWidth;
	private static float screenHeight;
	// Used for resizing bounds based on resolution
	private GameObject boundFloor;
	private GameObject boundRoof;
	private GameObject boundWallLeft;
	private GameObject boundWallRight;
	private GameObject boundWallBack;
	private GameObject boundWallFront;
	private GameObject boundWinMargin;
	private static float pileTopMarker;
	private float zonsterBoundaryCheckTime;
	#endregion
	
	void Start ()
	{
		// Find bounds
		boundFloor = GameObject.Find ("Bound_Floor");
		boundRoof = GameObject.Find ("Bound_Roof");
		boundWallLeft = GameObject.Find ("Bound_Wall_Left");
		boundWallRight = GameObject.Find ("Bound_Wall_Right");
		boundWallBack = GameObject.Find ("Bound_Wall_Back");
		boundWallFront = GameObject.Find ("Bound_Wall_Front");
		boundWinMargin = GameObject.Find ("Bound_Win_Margin");
		
		InitScreenBounds();
	}
	
	
	public static float GetScreenWidth(){
		return screenWidth;
	}
	
	
	public static float GetScreenHeight(){
		return screenHeight;
	}
	
	
	private void InitScreenBounds()
	{	
		// orthographicSize is half the visible height. With size 5 on a 1920×1080 screen, the
		// height is 10 and the width is 1920 × 10 / 1080 ≈ 17.78.
		screenHeight = GetComponent<Camera>().orthographicSize * 2.0f;
		screenWidth = Screen.width * GetComponent<Camera>().orthographicSize * 2.0f / Screen.height;

		// Centring the camera on half the width and height puts world (0,0) at the bottom-left
		// corner of the screen, which the other layout code relies on.
		GetComponent<Camera>().transform.position = new Vector3(screenWidth / 2, screenHeight / 2, GetComponent<Camera>().transform.position.z);
		
		// With a height of 10, the win line sits at 8.5.
		pileTopMarker = screenHeight * WinMarginPileHeightPercentage;
		
		
		ResizePlayArea();
	}
	
	
	public static float GameWinPileHeight()
	{
		return pileTopMarker;
	}


	/// <summary>
	/// Each collider spans twice the screen. The floor sits at −0.1 of the height, the roof at 1.5
	/// of the height, and the side walls half a screen width beyond each edge.
	/// </summary>
	private void ResizePlayArea (){
		BoxCollider col = (BoxCollider)boundFloor.GetComponent<Collider>();
		col.size = new Vector3(2 * GetScreenWidth(), col.size.y, col.size.z);
		boundFloor.transform.position = new Vector3(GetComponent<Camera>().transform.position.x, -0.1f * GetScreenHeight(), boundFloor.transform.position.z);
		
		col = (BoxCollider) boundRoof.GetComponent<Collider>();
		col.size = new Vector3(2 * GetScreenWidth(), col.size.y, col.size.z);
		boundRoof.transform.position = new Vector3(GetComponent<Camera>().transform.position.x, 1.5f * GetScreenHeight(), boundRoof.transform.position.z);
		
		col = (BoxCollider) boundWallLeft.GetComponent<Collider>();
		col.size = new Vector3(col.size.x, 2 * GetScreenHeight(), col.size.z);
		boundWallLeft.transform.position = new Vector3(-0.5f * GetScreenWidth(), GetComponent<Camera>().transform.position.y, boundWallLeft.transform.position.z);
		
		col = (BoxCollider) boundWallRight.GetComponent<Collider>();
		col.size = new Vector3(col.size.x, 2 * GetScreenHeight(), col.size.z);
		boundWallRight.transform.position = new Vector3(1.5f * GetScreenWidth(), GetComponent<Camera>().transform.position.y, boundWallRight.transform.position.z);
		
		col = (BoxCollider) boundWallBack.GetComponent<Collider>();
		col.size = new Vector3(2 * GetScreenWidth(),2 *  GetScreenHeight(), col.size.z);
		boundWallBack.transform.position = new Vector3(GetComponent<Camera>().transform.position.x, GetComponent<Camera>().transform.position.y, boundWallBack.transform.position.z);
		
		col = (BoxCollider) boundWallFront.GetComponent<Collider>();
		col.size = new Vector3(2 * GetScreenWidth(),2 *  GetScreenHeight(), col.size.z);
		boundWallFront.transform.position = new Vector3(GetComponent<Camera>().transform.position.x, GetComponent<Camera>().transform.position.y, boundWallFront.transform.position.z);
		
		col = (BoxCollider) boundWinMargin.GetComponent<Collider>();
		col.size = new Vector3(2 * GetScreenWidth(), col.size.y, col.size.z);
		// Raising the centre by half the collider's height puts its lower face exactly on the win
		// line. The z value is taken from the roof.
		boundWinMargin.transform.position = new Vector3(GetComponent<Camera>().transform.position.x, pileTopMarker + col.size.y/2, boundRoof.transform.position.z);
	}


	/// <summary>
	/// NextLevel is called on every report at or above the mark; only the first finishes the level.
	/// </summary>
	public static void SetPileTop(float newTop)
	{
		currentPileTop = newTop;
		
		if (currentPileTop >= pileTopMarker)
		{
			GameController.current.NextLevel();
		}
	}
	
	
	public static float GetPileTop()
	{
		return currentPileTop;
	}


	void Update()
	{	
		// The check time starts at 0, so the first check runs on the first frame the game is
		// running.
		if (zonsterBoundaryCheckTime < Time.time && GameStatusManager.current.IsGameRunning())
		{
			List<ZonsterPhysicsNode> allZones = GameController.current.GetGameZonsters();
			List<ZonsterPhysicsNode> removeZonesters = new List<ZonsterPhysicsNode>();
			
			foreach (ZonsterPhysicsNode node in allZones)
			{
				Vector3 zba = node.GetTrans().position;
				
				// dont bother with checking if connection possible
				if (node.isConnectionPossible){
					// Creatures that may still connect are never removed here, even when outside
					// the bounds.
					continue;
				}
				
				// These are strict comparisons against the centre positions of the wall, floor and
				// roof objects, not their collider faces.
				if ( (zba.x < boundWallLeft.transform.position.x) || (zba.x > boundWallRight.transform.position.x) || (zba.y < boundFloor.transform.position.y) || (zba.y > boundRoof.transform.position.y) ){
					removeZonesters.Add(node);
				}
			}
			
			// Matches are collected in a separate list and handed over in one call after the loop.
			// The call is made even when the list is empty.
			GameController.current.RemoveZonsterListFromScene(removeZonesters);
			zonsterBoundaryCheckTime = Time.time + zonsterBoundaryCheckInterval;
		}
	}
}
